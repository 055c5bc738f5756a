// Stand-in for the Unity engine's asset types: TextAsset (text/bytes of a Resources file), Sprite,
// Texture, RenderTexture, Material, Shader, AudioClip and the TextureFormat enum. Art is not
// drawn: these are blank placeholders that keep what the code sets on them.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(string.Empty) { }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            m_Bytes = bytes ?? new byte[0];
            this.name = name;
        }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public class Sprite : Object
    {
        internal Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;

        public Texture2D texture { get { return m_Texture; } }
        public float pixelsPerUnit { get; private set; } = 100f;
        /// <summary>
        /// The bounds are centred on the origin whatever the pivot; in Unity the centre moves with
        /// the pivot. E.g. a 4x4 rect at 100 pixels per unit gives 0.04 by 0.04 here for any pivot.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / pixelsPerUnit, m_Rect.height / pixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = (object)texture != null ? texture.name : string.Empty;
            return s;
        }

        internal static Sprite Placeholder(string name)
        {
            Texture2D tex = new Texture2D(4, 4);
            tex.name = name;
            Sprite s = Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
    }

    public class RenderTexture : Texture
    {
        internal Color32[] m_Pixels;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public int depth { get; set; }

        public static RenderTexture active { get; set; }

        internal void Fill(Color32 c)
        {
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = (object)shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            foreach (KeyValuePair<string, object> kv in source.m_Properties) m_Properties[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        static string Key(int id) { return "#" + id; }

        public void SetFloat(int nameID, float value) { m_Properties[Key(nameID)] = value; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        Shader(string name) { this.name = name; }

        /// <summary>Every shader name resolves to a blank shader of that name.</summary>
        public static Shader Find(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new Shader(name);
        }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }
    }

    public sealed class AudioClip : Object
    {
        internal float m_Length;

        public float length { get { return m_Length; } }

        /// <summary>A blank clip; its length is 1 s so scheduled stops and waits on it pass.</summary>
        internal static AudioClip Placeholder(string name)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_Length = 1f;
            return c;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }
}
