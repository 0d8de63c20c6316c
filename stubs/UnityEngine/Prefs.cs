// Stands in for UnityEngine.PlayerPrefs and Application: preferences kept in memory and written
// through to playerprefs.txt in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage { English, Russian, Unknown }

    public static class Application
    {
        // The folder named by PERSISTENT_DATA_PATH, else one in the user's local application data.
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName switch { "en" => SystemLanguage.English, "ru" => SystemLanguage.Russian, _ => SystemLanguage.Unknown };
        public static string identifier => "local.standin.game";
        /// <summary>
        /// Setting it has no effect in this stub; Unity uses it to cap the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string file;

        // Read once per file: the file is reread when persistentDataPath names another folder.
        static Dictionary<string, object> Values
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "playerprefs.txt");
                if (f == file) return values;
                file = f;
                values = new Dictionary<string, object>();
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unescape(p[1]), v = Unescape(p[2]);
                        values[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return values;
            }
        }

        static void Write()
        {
            File.WriteAllLines(file, Values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
                Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
                else b.Append(s[i]);
            return b.ToString();
        }

        /// <summary>
        /// Every Set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Write(); }
        static T Get<T>(string key, T def) => Values.TryGetValue(key, out var v) && v is T t ? t : def;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }
}
