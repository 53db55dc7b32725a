/*
 * Filters diagnostic text and forwards it to Unity's console. A message prints only if its level
 * reaches the shared static LogLevel threshold and its class name is in LogSources, or that list
 * is empty. The level then selects Debug.LogError, LogWarning or Log.
 */
using System.Collections.Generic; 

using UnityEngine;

namespace Assets.Utilities
{
    public static class Logger
    {
        public static List<string> LogSources = new List<string>()
        {
            "TouchControls"
        };

        public static Level LogLevel = Level.Verbose;

        public static void Log(string className, string methodName, string message, Level level = Level.Verbose)
        {
            // Relies on enum order: with LogLevel at Warning, Warning and Error pass but Verbose
            // does not, and None turns logging off.
            var includeInLog = LogLevel != Level.None && level >= LogLevel;
            if (includeInLog && (LogSources.Count == 0 || LogSources.Contains(className)))
            {
                var msg = string.Format("{0}: [{1}::{2}][{3}]: {4}", Time.unscaledTime, className, methodName, level, message);

                if (level == Level.Error)
                {
                    Debug.LogError(msg);
                }
                else if (level == Level.Warning)
                {
                    Debug.LogWarning(msg);
                }
                else
                {
                    Debug.Log(msg);
                }
            }
        }

        public enum Level
        {
            Verbose,
            Warning,
            Error,
            None
        }
    }

}
