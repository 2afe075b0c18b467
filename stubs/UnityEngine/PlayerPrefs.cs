// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.PlayerPrefs, a real store kept in
// memory and in "PlayerPrefs.txt" under Application.persistentDataPath. One line a key:
// "<i|f|s>\t<key>\t<value>", with '\\', tab, newline and carriage return escaped as \\, \t, \n and \r.
// It is read on first use and again whenever persistentDataPath changes; every Set and DeleteAll writes the file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which keeps changes in memory until Save or quitting, each Set and DeleteAll
    /// here writes the whole file at once. A value read with the wrong type's getter gives the
    /// default, because each getter checks the stored value's type.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        public static int GetInt(string key, int defaultValue = 0) { return Load().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Load().TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Load().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { Load()[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Load()[key] = value; Save(); }
        public static void SetString(string key, string value) { Load()[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Load().Clear(); Save(); }

        public static void Save()
        {
            Load();
            var text = new StringBuilder();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(Path.Combine(loadedFrom, "PlayerPrefs.txt"), text.ToString());
        }

        static Dictionary<string, object> Load()
        {
            string folder = Application.persistentDataPath;
            if (folder == loadedFrom) return values;
            values.Clear();
            loadedFrom = folder;
            string file = Path.Combine(folder, "PlayerPrefs.txt");
            if (!File.Exists(file)) return values;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                else if (parts[0] == "s") values[key] = value;
            }
            return values;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    text.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else text.Append(c);
            }
            return text.ToString();
        }
    }
}
