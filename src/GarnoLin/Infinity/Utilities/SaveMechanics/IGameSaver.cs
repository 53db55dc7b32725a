/*
 * Declares a key-value store of floats, ints and strings, shaped like Unity's PlayerPrefs, with
 * key checks, deletion and an explicit Save call.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace GarnoLin.Infinity.Utilities.SaveMechanics
{
    /// <summary>
    /// Interface for the game's saving mechanism.
    /// </summary>
    internal interface IGameSaver
    {
        void DeleteKey(string key);

        float GetFloat(string key);

        void SetFloat(string key, float val);

        int GetInt(string key);

        void SetInt(string key, int val);

        string GetString(string key);

        void SetString(string key, string val);

        bool HasKey(string key);

        void Save();
    }
}
