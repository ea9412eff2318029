// Stand-in for Unity's PlayerPrefs: int, float and string keys, kept in the file PlayerPrefs.txt in
// the working directory, read at first use and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FileName))
                    {
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] p = line.Split('\t');
                            if (p[0] == "int") prefs[p[1]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                            else if (p[0] == "float") prefs[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                            else prefs[p[1]] = p[2];
                        }
                    }
                }
                return prefs;
            }
        }

        // A key of another type reads as the default, as in Unity.
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Prefs[key] = value; }
        public static void SetFloat(string key, float value) { Prefs[key] = value; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteAll() { Prefs.Clear(); }

        /// <summary>
        /// Unity also writes prefs by itself when the application quits, but this stub writes the
        /// file only when Save is called.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in Prefs)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                lines.Add(type + "\t" + p.Key + "\t" + (p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : p.Value.ToString()));
            }
            File.WriteAllLines(FileName, lines);
        }
    }
}
