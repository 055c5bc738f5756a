using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads and writes lists of table rows in one plain XML form:
/// <code>
/// &lt;rows&gt;
///   &lt;row&gt;&lt;key&gt;1&lt;/key&gt;&lt;Name&gt;...&lt;/Name&gt;&lt;/row&gt;
/// &lt;/rows&gt;
/// </code>
/// Each child of the root element is a row, whatever its name, and each child of a row sets the
/// field of T with the same name (public or not; unknown names are skipped). Values convert to
/// string, int, bool, enum names, and to string[] / int[] / List&lt;string&gt; split on '|'.
/// A missing element leaves the field at its initial value.
/// </summary>
public static class XmlParser
{
    public const char SEPARATOR = '|';

    private static readonly Dictionary<Type, Dictionary<string, FieldInfo>> fieldCache = new Dictionary<Type, Dictionary<string, FieldInfo>>();

    /// <summary>
    /// A rooted path, or any path with isFile, is read from the file system; any other path is a
    /// Resources path without extension ("XML/Contents/ItemTable"). The callers pass isEncrypted
    /// false: no table is stored encrypted, and the flag changes nothing here. Returns null when
    /// there is no such file or resource.
    /// </summary>
    public static List<T> Read<T>(string path, bool isFile = false, bool isEncrypted = false) where T : new()
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        string text = null;
        if (isFile || Path.IsPathRooted(path))
        {
            if (!File.Exists(path))
            {
                Debug.LogWarning("XmlParser.Read : no file " + path);
                return null;
            }
            text = File.ReadAllText(path, Encoding.UTF8);
        }
        else
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogWarning("XmlParser.Read : no resource " + path);
                return null;
            }
            text = asset.text;
        }
        return Parse<T>(text);
    }

    /// <summary>
    /// Downloads url with WWW and passes the rows to callback. On a failed download or bad XML the
    /// callback still gets an empty list, so callers that pair each request with a key stay in step.
    /// </summary>
    public static IEnumerator ReadFromUrl<T>(string url, Action<List<T>> callback) where T : new()
    {
        WWW www = new WWW(url);
        yield return www;

        List<T> list = null;
        if (string.IsNullOrEmpty(www.error))
        {
            try
            {
                list = Parse<T>(www.text);
            }
            catch (Exception ex)
            {
                Debug.LogError("XmlParser.ReadFromUrl : " + url + " " + ex.Message);
            }
        }
        else
        {
            Debug.LogError("XmlParser.ReadFromUrl : " + url + " " + www.error);
        }

        if (list == null)
        {
            list = new List<T>();
        }
        if (callback != null)
        {
            callback(list);
        }
    }

    /// <summary>
    /// Writes the rows to the file at path, over any file already there. The callers pass a full
    /// file path with isFile and isOverwrite true and isEncrypted false; the flags change nothing
    /// here. Only fields of the value types Read converts (strings, ints, bools, enums) are
    /// written; arrays that Setup builds from them are left out. Null fields are left out.
    /// </summary>
    public static void Write<T>(List<T> list, string path, bool isFile = true, bool isOverwrite = true, bool isEncrypted = false)
    {
        WriteText(path, ToXml(list));
    }

    /// <summary>
    /// Write as a coroutine: the XML text is taken at once, so later changes to the list are not
    /// written, and the file is written on the next frame.
    /// </summary>
    public static IEnumerator IEWrite<T>(List<T> list, string path, bool isFile = true, bool isOverwrite = true, bool isEncrypted = false)
    {
        string text = ToXml(list);
        yield return null;
        WriteText(path, text);
    }

    public static List<T> Parse<T>(string text) where T : new()
    {
        List<T> list = new List<T>();
        if (string.IsNullOrEmpty(text))
        {
            return list;
        }

        XmlDocument doc = new XmlDocument();
        doc.LoadXml(text);
        if (doc.DocumentElement == null)
        {
            return list;
        }

        Dictionary<string, FieldInfo> fields = GetFields(typeof(T));
        foreach (XmlNode rowNode in doc.DocumentElement.ChildNodes)
        {
            if (rowNode.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            // Rows are boxed once so that struct rows are filled too.
            object row = new T();
            foreach (XmlNode col in rowNode.ChildNodes)
            {
                if (col.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                FieldInfo field;
                if (!fields.TryGetValue(col.Name, out field))
                {
                    continue;
                }

                object value;
                if (TryConvert(col.InnerText, field.FieldType, out value))
                {
                    field.SetValue(row, value);
                }
                else
                {
                    Debug.LogWarning(string.Format("XmlParser : {0}.{1} cannot take \"{2}\"", typeof(T).Name, col.Name, col.InnerText));
                }
            }
            list.Add((T)row);
        }
        return list;
    }

    public static string ToXml<T>(List<T> list)
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.OmitXmlDeclaration = false;
        settings.Encoding = new UTF8Encoding(false);

        MemoryStream ms = new MemoryStream();
        using (XmlWriter w = XmlWriter.Create(ms, settings))
        {
            w.WriteStartElement("rows");
            if (list != null)
            {
                FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
                for (int i = 0; i < list.Count; i++)
                {
                    object row = list[i];
                    if (row == null)
                    {
                        continue;
                    }
                    w.WriteStartElement("row");
                    for (int j = 0; j < fields.Length; j++)
                    {
                        if (!IsScalar(fields[j].FieldType))
                        {
                            continue;
                        }
                        object value = fields[j].GetValue(row);
                        if (value == null)
                        {
                            continue;
                        }
                        w.WriteElementString(fields[j].Name, ToText(value));
                    }
                    w.WriteEndElement();
                }
            }
            w.WriteEndElement();
        }
        return Encoding.UTF8.GetString(ms.ToArray());
    }

    private static void WriteText(string fullpath, string text)
    {
        string dir = Path.GetDirectoryName(fullpath);
        if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(fullpath, text, new UTF8Encoding(false));
    }

    private static Dictionary<string, FieldInfo> GetFields(Type type)
    {
        Dictionary<string, FieldInfo> fields;
        if (fieldCache.TryGetValue(type, out fields))
        {
            return fields;
        }

        fields = new Dictionary<string, FieldInfo>();
        // Walks up the base types so private fields declared on them are found as well; a name
        // declared lower down wins.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            FieldInfo[] list = t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].IsInitOnly || list[i].IsLiteral || list[i].Name.Contains("<"))
                {
                    continue;
                }
                if (!fields.ContainsKey(list[i].Name))
                {
                    fields.Add(list[i].Name, list[i]);
                }
            }
        }
        fieldCache[type] = fields;
        return fields;
    }

    private static bool IsScalar(Type type)
    {
        return type == typeof(string) || type == typeof(int) || type == typeof(bool) || type.IsEnum;
    }

    private static string ToText(object value)
    {
        if (value is bool)
        {
            return ((bool)value) ? "true" : "false";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    private static bool TryConvert(string text, Type type, out object value)
    {
        value = null;
        if (type == typeof(string))
        {
            value = text;
            return true;
        }

        string s = text == null ? string.Empty : text.Trim();
        if (type.IsEnum)
        {
            if (s.Length == 0)
            {
                value = Activator.CreateInstance(type);
                return true;
            }
            try
            {
                value = Enum.Parse(type, s, true);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
        if (type == typeof(int))
        {
            int v = 0;
            bool ok = s.Length == 0 || int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
            value = v;
            return ok;
        }
        if (type == typeof(bool))
        {
            if (s.Length == 0 || s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase))
            {
                value = false;
                return true;
            }
            if (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                value = true;
                return true;
            }
            return false;
        }
        if (type == typeof(string[]))
        {
            value = s.Length == 0 ? new string[0] : s.Split(SEPARATOR);
            return true;
        }
        if (type == typeof(List<string>))
        {
            value = s.Length == 0 ? new List<string>() : new List<string>(s.Split(SEPARATOR));
            return true;
        }
        if (type == typeof(int[]))
        {
            if (s.Length == 0)
            {
                value = new int[0];
                return true;
            }
            string[] parts = s.Split(SEPARATOR);
            int[] arr = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out arr[i]))
                {
                    return false;
                }
            }
            value = arr;
            return true;
        }
        return false;
    }
}
