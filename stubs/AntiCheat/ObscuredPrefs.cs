// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes), written from this project's callers.
// Values are kept in UnityEngine.PlayerPrefs under the same key, unencrypted: ints and strings as they are,
// bools as the ints 0/1, Vector3 as the string "x,y,z" (invariant culture), byte arrays as a base64 string.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) { return PlayerPrefs.GetInt(key, defaultValue); }
        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

        public static string GetString(string key, string defaultValue = "") { return PlayerPrefs.GetString(key, defaultValue); }
        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

        public static bool GetBool(string key, bool defaultValue = false) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

        public static Vector3 GetVector3(string key) { return GetVector3(key, Vector3.zero); }
        public static Vector3 GetVector3(string key, Vector3 defaultValue)
        {
            string[] parts = PlayerPrefs.GetString(key, string.Empty).Split(',');
            if (parts.Length != 3) return defaultValue;
            float[] v = new float[3];
            for (int i = 0; i < 3; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return defaultValue;
            return new Vector3(v[0], v[1], v[2]);
        }
        public static void SetVector3(string key, Vector3 value)
        {
            PlayerPrefs.SetString(key, string.Join(",", value.x.ToString("R", CultureInfo.InvariantCulture),
                value.y.ToString("R", CultureInfo.InvariantCulture), value.z.ToString("R", CultureInfo.InvariantCulture)));
        }

        /// <summary>The stored bytes, or an empty array when the key is missing or not base64.</summary>
        public static byte[] GetByteArray(string key)
        {
            try { return Convert.FromBase64String(PlayerPrefs.GetString(key, string.Empty)); }
            catch (FormatException) { return new byte[0]; }
        }
        public static void SetByteArray(string key, byte[] value) { PlayerPrefs.SetString(key, Convert.ToBase64String(value ?? new byte[0])); }

        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        public static void Save() { PlayerPrefs.Save(); }
    }
}
