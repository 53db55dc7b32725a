// Stand-in for the Google Analytics client: it prints the hits it is asked to send.
using System;

namespace GoogleAnalytics
{
    public static class Client
    {
        public static void SendEventHit(string category, string action, string label, int value, bool nonInteractive)
        {
            Console.WriteLine("[analytics] event " + category + " / " + action + " / " + label + " = " + value);
        }

        public static void SendScreenHit(string screenName)
        {
            Console.WriteLine("[analytics] screen " + screenName);
        }
    }
}
