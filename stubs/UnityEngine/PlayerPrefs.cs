// Stand-in for the Unity engine: PlayerPrefs, kept as "key<TAB>value" lines in PlayerPrefs.txt in the working folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, string> prefs;

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key) => Prefs.TryGetValue(key, out var value) ? int.Parse(value) : 0;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        /// <summary>
        /// Gives the digits of a key set by SetInt, unlike Unity, which keeps ints and strings
        /// apart and returns the default.
        /// </summary>
        public static string GetString(string key, string defaultValue) => Prefs.GetValueOrDefault(key, defaultValue);
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void Save() => File.WriteAllLines(file, Prefs.Select(p => p.Key + "\t" + p.Value));
        public static void DeleteAll() => prefs = new Dictionary<string, string>();
    }
}
