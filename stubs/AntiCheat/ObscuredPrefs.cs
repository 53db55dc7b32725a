// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: the same calls as PlayerPrefs, but each key
// and value is kept in PlayerPrefs in an obscured form (type-tagged, xored with a key of its own,
// base64) and read back from it; a value that is missing or of another type reads as the default.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This stub stores only int, float and string values, while the toolkit's ObscuredPrefs also
    /// has setters and getters for other types such as bool, long, double and vectors.
    /// </summary>
    public static class ObscuredPrefs
    {
        private const string CryptoKey = "e806f6";

        private static string Obscure(string text, string salt)
        {
            var key = CryptoKey + salt;
            var chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ key[i % key.Length]);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(chars));
        }

        private static string Reveal(string stored, string salt)
        {
            try
            {
                var chars = Encoding.UTF8.GetString(Convert.FromBase64String(stored)).ToCharArray();
                var key = CryptoKey + salt;
                for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ key[i % key.Length]);
                return new string(chars);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string PrefsKey(string key) { return Obscure(key, ""); }

        private static void Put(string key, char tag, string value)
        {
            PlayerPrefs.SetString(PrefsKey(key), Obscure(tag + value, key));
        }

        private static string Get(string key, char tag)
        {
            var prefsKey = PrefsKey(key);
            if (!PlayerPrefs.HasKey(prefsKey)) return null;
            var value = Reveal(PlayerPrefs.GetString(prefsKey), key);
            return value != null && value.Length > 0 && value[0] == tag ? value.Substring(1) : null;
        }

        public static void SetInt(string key, int value) { Put(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put(key, 's', value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key, 'i');
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key, 'f');
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(PrefsKey(key)); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(PrefsKey(key)); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
