// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs: a key/value store kept in PlayerPrefs under a key prefix (unencrypted).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        /// <summary>
        /// The toolkit also encrypts the key, but here the plain key follows this prefix in
        /// PlayerPrefs.
        /// </summary>
        private const string Prefix = "ObscuredPrefs.";

        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(Prefix + key, value);

        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(Prefix + key, defaultValue);

        public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);

        public static bool GetBool(string key, bool defaultValue = false) => GetInt(key, defaultValue ? 1 : 0) != 0;

        public static void SetString(string key, string value) => PlayerPrefs.SetString(Prefix + key, value);

        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(Prefix + key, defaultValue);

        public static bool HasKey(string key) => PlayerPrefs.HasKey(Prefix + key);

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(Prefix + key);

        public static void Save() => PlayerPrefs.Save();
    }
}
