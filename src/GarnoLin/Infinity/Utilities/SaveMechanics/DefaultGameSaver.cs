/*
 * Implements IGameSaver by passing each call straight to Unity's PlayerPrefs. Reads of a missing
 * key return PlayerPrefs' defaults, so HasKey is how a caller tells a stored zero from an absent
 * key.
 */
using UnityEngine;

namespace GarnoLin.Infinity.Utilities.SaveMechanics
{
        public class DefaultGameSaver : IGameSaver
        {
            public void DeleteKey( string key )
            {
                PlayerPrefs.DeleteKey(key);
            }

            public float GetFloat( string key )
            {
                return PlayerPrefs.GetFloat(key);
            }

            public void SetFloat( string key, float val )
            {
                PlayerPrefs.SetFloat(key, val);
            }

            public int GetInt( string key )
            {
                return PlayerPrefs.GetInt(key);
            }

            public void SetInt( string key, int val )
            {
                PlayerPrefs.SetInt(key, val);
            }

            public string GetString( string key )
            {
                return PlayerPrefs.GetString(key);
            }

            public void SetString( string key, string val )
            {
                PlayerPrefs.SetString(key, val);
            }

            public bool HasKey( string key )
            {
                return PlayerPrefs.HasKey(key);
            }

            /// <summary>
            /// Writes pending preferences to storage now instead of waiting for the application to
            /// quit.
            /// </summary>
            public void Save()
            {
                PlayerPrefs.Save();
            }
        }
}
