// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs kept in PlayerPrefs.json in persistentDataPath.
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static JObject values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static JObject Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                    loadedFrom = path;
                }
                return values;
            }
        }

        private static void Set(string key, JToken value)
        {
            Values[key] = value;
            // Each change, and each DeleteKey, writes the file at once, whereas Unity keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        private static T Get<T>(string key, JTokenType type, T defaultValue)
        {
            JToken token = Values[key];
            return token != null && token.Type == type ? token.ToObject<T>() : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, new JValue(value));

        public static int GetInt(string key, int defaultValue = 0) => Get(key, JTokenType.Integer, defaultValue);

        public static void SetString(string key, string value) => Set(key, new JValue(value));

        public static string GetString(string key, string defaultValue = "") => Get(key, JTokenType.String, defaultValue);

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, Values.ToString());
    }
}
