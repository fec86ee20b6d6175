// Stand-in for UnityEngine (Unity's engine API): PlayerPrefs, the settings kept on the device between runs. Here they
// are kept in the file PlayerPrefs.json under persistentDataPath, written at each Set (as Unity writes them at the end).
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Values by key, kept on the device across runs.</summary>
    public sealed class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue)
        {
            JToken value = Load()[key];
            return value == null ? defaultValue : (int)value;
        }

        public static void SetInt(string key, int value)
        {
            Store(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            JToken value = Load()[key];
            // A key set as an int comes back as its text here; Unity returns defaultValue.
            return value == null ? defaultValue : (string)value;
        }

        public static void SetString(string key, string value)
        {
            Store(key, value);
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static JObject Load()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }

        static void Store(string key, JToken value)
        {
            JObject prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath, prefs.ToString());
        }
    }
}
