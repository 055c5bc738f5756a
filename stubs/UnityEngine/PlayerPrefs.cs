// Stand-in for the Unity engine's PlayerPrefs: int/float/string values by key, kept in memory and
// written to "playerprefs.json" in Application.persistentDataPath by Save() and at Application.Quit.
// The file is read on first use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every value boxed in one dictionary, which the Values property fills from the file on
    /// first access and DropCache empties so that the next access reads the file again; a file that
    /// cannot be parsed logs a warning and leaves the store empty. The getters return the default
    /// when a key is missing or holds another type, and Save writes each entry as an object with a
    /// type tag "t" and a value "v".
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) s_Values = Load();
                return s_Values;
            }
        }

        internal static void DropCache() { lock (s_Lock) s_Values = null; }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return values;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        string type = p.Value.GetProperty("t").GetString();
                        JsonElement v = p.Value.GetProperty("v");
                        if (type == "i") values[p.Name] = v.GetInt32();
                        else if (type == "f") values[p.Name] = v.GetSingle();
                        else values[p.Name] = v.GetString();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
            return values;
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                using (MemoryStream ms = new MemoryStream())
                {
                    using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
                    {
                        w.WriteStartObject();
                        foreach (KeyValuePair<string, object> kv in s_Values)
                        {
                            w.WriteStartObject(kv.Key);
                            if (kv.Value is int i) { w.WriteString("t", "i"); w.WriteNumber("v", i); }
                            else if (kv.Value is float f) { w.WriteString("t", "f"); w.WriteNumber("v", f); }
                            else { w.WriteString("t", "s"); w.WriteString("v", (string)kv.Value); }
                            w.WriteEndObject();
                        }
                        w.WriteEndObject();
                    }
                    File.WriteAllBytes(FilePath, ms.ToArray());
                }
            }
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock) Values[key] = value;
        }

        static object Get(string key)
        {
            if (key == null) return null;
            lock (s_Lock)
            {
                object v;
                return Values.TryGetValue(key, out v) ? v : null;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key) is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key) is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key) is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Get(key) != null; }

        public static void DeleteKey(string key)
        {
            if (key == null) return;
            lock (s_Lock) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock) Values.Clear();
        }
    }
}
