// Stand-in for the Unity engine's JsonUtility: ToJson/FromJson over the fields Unity
// serializes (public and [SerializeField], not [NonSerialized]/static/readonly): primitives, enums
// (as numbers), strings, [Serializable] classes and structs, engine structs (Vector3, Color...),
// arrays and List<T> of those. No dictionaries, no properties, no nested arrays. Null strings are
// written as "" and null serializable objects as empty ones, as Unity does. Built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(w, obj, obj.GetType(), 0);
                }
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            object obj = Cloner.CreateInstance(type);
            // Malformed JSON throws System.Text.Json's JsonException here, unlike Unity, which
            // throws ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
                obj = ReadObject(doc.RootElement, obj, type, 0);
            return obj;
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
            {
                foreach (FieldInfo f in Cloner.SerializedFields(type))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)value ?? string.Empty); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (t == typeof(float)) { WriteFloat(w, (float)value); return; }
            if (t == typeof(double)) { w.WriteRawValue(((double)value).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)value); return; }
            if (t == typeof(ulong)) { w.WriteNumberValue((ulong)value); return; }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToInt64(value)); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", Object.IsAlive(value as Object) ? ((Object)value).GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (t.IsArray || IsList(t))
            {
                Type et = ElementType(t);
                w.WriteStartArray();
                if (value != null)
                    foreach (object o in (IEnumerable)value) WriteValue(w, o, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            if (value == null) value = Cloner.CreateInstance(t);
            WriteObject(w, value, t, depth + 1);
        }

        static void WriteFloat(Utf8JsonWriter w, float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) { w.WriteNumberValue(0); return; }
            w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
        }

        static object ReadObject(JsonElement e, object obj, Type type, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object || depth > 10) return obj;
            foreach (FieldInfo f in Cloner.SerializedFields(type))
            {
                JsonElement v;
                if (!e.TryGetProperty(f.Name, out v)) continue;
                try
                {
                    f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj), depth));
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException)
                {
                    // A value of the wrong kind leaves the field as it was, as in Unity.
                }
            }
            return obj;
        }

        static object ReadValue(JsonElement v, Type t, object current, int depth)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? current : v.GetRawText();
            if (t == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True) return true;
                if (v.ValueKind == JsonValueKind.False) return false;
                if (v.ValueKind == JsonValueKind.Number) return v.GetDouble() != 0;
                return current;
            }
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
                if (v.ValueKind == JsonValueKind.String) return Enum.Parse(t, v.GetString(), true);
                return current;
            }
            if (t.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number) return current;
                if (t == typeof(float)) return (float)v.GetDouble();
                if (t == typeof(double)) return v.GetDouble();
                if (t == typeof(char)) return (char)v.GetInt32();
                if (t == typeof(ulong)) return v.GetUInt64();
                double d = v.GetDouble();
                return Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t)) return current;
            if (t.IsArray || IsList(t))
            {
                if (v.ValueKind != JsonValueKind.Array) return current;
                Type et = ElementType(t);
                List<object> items = new List<object>();
                foreach (JsonElement item in v.EnumerateArray())
                    items.Add(ReadValue(item, et, DefaultOf(et), depth + 1));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (v.ValueKind != JsonValueKind.Object) return current;
            object target = current ?? Cloner.CreateInstance(t);
            return ReadObject(v, target, t, depth + 1);
        }

        static object DefaultOf(Type t)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t)) return null;
            return Cloner.CreateInstance(t);
        }
    }
}
