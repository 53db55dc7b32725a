/*
 * Implements IGameSaver by passing each call to ObscuredPrefs from the Anti-Cheat Toolkit, so it
 * can replace DefaultGameSaver wherever an IGameSaver is taken.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace GarnoLin.Infinity.Utilities.SaveMechanics
{
    public class EncryptedGameSaver : IGameSaver
    {
        public void DeleteKey(string key)
        {
            ObscuredPrefs.DeleteKey(key);
        }

        public float GetFloat(string key)
        {
            return ObscuredPrefs.GetFloat(key);
        }

        public void SetFloat(string key, float val)
        {
            ObscuredPrefs.SetFloat(key, val);
        }

        public int GetInt(string key)
        {
            return ObscuredPrefs.GetInt(key);
        }

        public void SetInt(string key, int val)
        {
            ObscuredPrefs.SetInt(key, val);
        }

        public string GetString(string key)
        {
            return ObscuredPrefs.GetString(key);
        }

        public void SetString(string key, string val)
        {
            ObscuredPrefs.SetString(key, val);
        }

        public bool HasKey(string key)
        {
            return ObscuredPrefs.HasKey(key);
        }

        public void Save()
        {
            ObscuredPrefs.Save();
        }
    }
}
