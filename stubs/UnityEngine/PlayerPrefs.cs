// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): kept in the file named by env GAME_PREFS, in memory otherwise.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Loaded lazily from GAME_PREFS (read at each use: a changed path reloads); every change is written through,
    /// one "type key value" line per entry with escaped key and value.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath { get { var p = Environment.GetEnvironmentVariable("GAME_PREFS"); return string.IsNullOrEmpty(p) ? null : Path.GetFullPath(p); } }

        static Dictionary<string, object> Values
        {
            get
            {
                var path = FilePath;
                if (values != null && path == loadedFrom) return values;
                values = new Dictionary<string, object>(); loadedFrom = path;
                if (path != null && File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var p = line.Split(' ');
                        if (p.Length != 3) continue;
                        var key = Uri.UnescapeDataString(p[1]); var v = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) values[key] = i;
                        else if (p[0] == "s") values[key] = v;
                    }
                return values;
            }
        }

        internal static void Forget() { lock (gate) { values = null; loadedFrom = null; } }

        /// <summary>
        /// Every Set rewrites the whole file at once while GAME_PREFS is set, whereas Unity keeps
        /// changes in memory until PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { lock (gate) { Values[key] = v; Write(); } }
        static T Get<T>(string key, T def) { lock (gate) return Values.TryGetValue(key, out var v) && v is T t ? t : def; }

        static void Write()
        {
            if (loadedFrom == null) return;
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : "s";
                sb.Append(type).Append(' ').Append(Uri.EscapeDataString(kv.Key)).Append(' ')
                  .Append(Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            var dir = Path.GetDirectoryName(loadedFrom);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var tmp = loadedFrom + ".tmp";
            File.WriteAllText(tmp, sb.ToString());
            File.Move(tmp, loadedFrom, true);
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
    }
}
