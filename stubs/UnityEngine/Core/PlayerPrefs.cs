// Stand-in for Unity's PlayerPrefs: typed values kept in memory and in prefs.txt under Application.persistentDataPath (written on every change).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        public static int GetInt(string key, int defaultValue = 0) => Get(key) is int v ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) is string v ? v : defaultValue;
        public static bool HasKey(string key) => Get(key) != null;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            Get("");
            Directory.CreateDirectory(Application.persistentDataPath);
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values.OrderBy(kv => kv.Key, StringComparer.Ordinal))
                text.Append(kv.Value is int ? 'i' : 's').Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(Format(kv.Value))).Append('\n');
            File.WriteAllText(FilePath, text.ToString());
        }

        // For the host's "prefs" command: "key = value" lines, sorted by key.
        public static IEnumerable<string> Describe()
        {
            Get("");
            return values.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + " = " + Format(kv.Value)).ToArray();
        }

        // (Re)reads the file of the current save folder (Engine.Reset, or on first use after the folder changed).
        internal static void Load()
        {
            values.Clear();
            loadedFrom = Application.persistentDataPath;
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] part = line.Split('\t');
                if (part.Length != 3) continue;
                string key = Unescape(part[1]), value = Unescape(part[2]);
                values[key] = part[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        static object Get(string key)
        {
            if (loadedFrom != Application.persistentDataPath) Load();
            return values.TryGetValue(key, out object v) ? v : null;
        }

        static void Set(string key, object value)
        {
            Get(key);
            values[key] = value;
            Save();
        }

        static string Format(object v) => Convert.ToString(v, CultureInfo.InvariantCulture);
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }
    }
}
