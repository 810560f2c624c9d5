// Engine stand-in: UnityEngine.PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Calls from any thread go through under this lock, whereas Unity allows PlayerPrefs only
        /// on the main thread.
        /// </summary>
        static readonly object Sync = new object();
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var item in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            var v = item.Value;
                            values[item.Name] = v.Type == JTokenType.Integer ? (object)v.Value<int>() : v.Type == JTokenType.Float ? (object)v.Value<float>() : v.Value<string>();
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            lock (Sync)
            {
                return Values.ContainsKey(key);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        /// <summary>
        /// Nothing reaches the file except through Save, unlike Unity, which also writes the prefs
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (Sync)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (Sync)
            {
                object value;
                return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            lock (Sync)
            {
                Values[key] = value;
            }
        }
    }
}
