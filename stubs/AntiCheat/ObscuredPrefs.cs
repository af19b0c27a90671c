// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes), written from this project's callers.
// Values are kept in UnityEngine.PlayerPrefs under the same key, unencrypted: ints and strings as they are,
// Vector3 as the string "x,y,z" (invariant culture).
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

        public static void SetVector3(string key, Vector3 value)
        {
            PlayerPrefs.SetString(key, string.Join(",", value.x.ToString("R", CultureInfo.InvariantCulture),
                value.y.ToString("R", CultureInfo.InvariantCulture), value.z.ToString("R", CultureInfo.InvariantCulture)));
        }
    }
}
