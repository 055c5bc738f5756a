/*
 * Collects stateless helpers used across the UI. These cover starting or restarting tween
 * components on a GameObject, finding objects and components by name in the scene hierarchy, and
 * turning hex strings or 0–255 values into colors. They also parse and format time spans, load
 * keyed tables, and map reward types to labels, icon names and background names. The Find helpers
 * build on each other: FindGameObject resolves a root and hands the rest of the path to
 * FindChildObject. The component lookups combine these searches with FindComponent, which adds a
 * missing component instead of returning null. The only state is the static clipboard string.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace M_Defines
{
    public static class M_Function
    {
        /// <summary>
        /// Restarts whichever of the position, rotation, alpha and scale tweens already exist on
        /// go, enabling each one and rewinding it to its beginning. Types that are absent are not
        /// added, and color and width tweens are left untouched.
        /// </summary>
        public static void DefaultTweenReset(GameObject go)
        {
            if (go.GetComponent<TweenPosition>() != null)
            {
                TweenPosition tp = go.GetComponent<TweenPosition>();
                tp.enabled = true;
                tp.ResetToBeginning();
            }
            if (go.GetComponent<TweenRotation>() != null)
            {
                TweenRotation tp = go.GetComponent<TweenRotation>();
                tp.enabled = true;
                tp.ResetToBeginning();
            }
            if (go.GetComponent<TweenAlpha>() != null)
            {
                TweenAlpha tp = go.GetComponent<TweenAlpha>();
                tp.enabled = true;
                tp.ResetToBeginning();
            }
            if (go.GetComponent<TweenScale>() != null)
            {
                TweenScale tp = go.GetComponent<TweenScale>();
                tp.enabled = true;
                tp.ResetToBeginning();
            }
        }
        /// <summary>
        /// Configures and restarts a position tween on go. It reuses the existing TweenPosition, so
        /// repeated calls don't stack several on one object, and adds one only when none exists.
        /// The rotation, alpha, color, scale and width helpers below repeat the same get-or-add,
        /// assign, enable and reset pattern.
        /// </summary>
        public static void DefaultTweenPosition(GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenPosition tp = go.GetComponent<TweenPosition>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenPosition>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }
        public static void DefaultTweenRotation(GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenRotation tp = go.GetComponent<TweenRotation>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenRotation>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }
        /// <summary>
        /// Declared as an extension method, so it can also be called as go.DefaultTweenAlpha().
        /// With the defaults it fades from 0 to 1 over one second, played once.
        /// </summary>
        public static void DefaultTweenAlpha(this GameObject go, float from = 0.0f, float to = 1.0f, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenAlpha tp = go.GetComponent<TweenAlpha>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenAlpha>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }
        public static void DefaultTweenColor(GameObject go, Color from, Color to, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenColor tp = go.GetComponent<TweenColor>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenColor>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }
        public static void DefaultTweenScale(GameObject go, Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenScale tp = go.GetComponent<TweenScale>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenScale>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }

        /// <summary>
        /// Width tween that takes whole-number widths; the defaults tween from 0 to 1.
        /// </summary>
        public static void DefaultTweenWitdh(GameObject go, int from = 0, int to = 1, float duration = 1.0f, float delay = 0.0f, UITweener.Style style = UITweener.Style.Once)
        {
            TweenWidth tp = go.GetComponent<TweenWidth>();
            if (tp == null)
            {
                tp = go.AddComponent<TweenWidth>();
            }
            tp.from = from;
            tp.to = to;
            tp.duration = duration;
            tp.style = style;
            tp.delay = delay;
            tp.enabled = true;
            tp.ResetToBeginning();
        }

        /// <summary>
        /// Resolves a path of names. The first name is looked up scene-wide with GameObject.Find,
        /// and any further names are matched one level at a time beneath it through
        /// FindChildObject. For example ("Root", "Panel", "Button") finds Root, then its direct
        /// child Panel, then Panel's direct child Button. names needs at least one entry, and when
        /// more names follow, the first must be found, because FindChildObject reads the transform
        /// of the parent it is given.
        /// </summary>
        public static GameObject FindGameObject(params string[] names)
        {
            GameObject go = null;
            go = GameObject.Find(names[0]);
            if (names.Length > 1)
            {
                List<string> child = new List<string>();
                for (int i = 1; i < names.Length; i++) child.Add(names[i]);

                go = M_Function.FindChildObject(go, child.ToArray());
            }
            return go;
        }

        /// <summary>
        /// Descends one hierarchy level per name. Among parent's direct children it takes the first
        /// whose name equals the first entry and drops that entry. It then returns that child if no
        /// names remain, or recurses into it with the rest. The search commits to that first match,
        /// so a same-named sibling further along is not tried if the deeper names are missing under
        /// it. On failure it returns null and logs a warning once for each level that came back
        /// empty.
        /// </summary>
        public static GameObject FindChildObject(GameObject parent, params string[] childName)
        {
            GameObject obj = null;
            Transform trans = null;
            // The names are copied into a list so that RemoveAt can consume them without altering
            // the caller's array.
            List<string> child = new List<string>(childName);
            parent.transform.Find(child[0]);
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                trans = parent.transform.GetChild(i);
                if (trans.name.Equals(child[0]))
                {
                    child.RemoveAt(0);
                    if (child.Count == 0)
                    {
                        obj = trans.gameObject;
                    }
                    else
                    {
                        obj = M_Function.FindChildObject(trans.gameObject, child.ToArray());
                    }
                    break;
                }
            }
            if (obj == null)
            {
                // string.Concat joins the names with no separator, so ("A", "B") appears as AB.
                Debug.LogWarning(string.Format("FindChildObject Failed : {0},{1}", parent.name, string.Concat(childName)));
            }
            return obj;
        }

        /// <summary>
        /// Walks up from gObj's parent, not from gObj itself, and returns the nearest ancestor
        /// whose name matches exactly. It returns null once it passes the root without a match.
        /// </summary>
        public static GameObject FindParentObject(GameObject gObj, string parentName)
        {
            GameObject obj = null;

            Transform trans = null;
            if (gObj.transform.parent != null)
            {
                trans = gObj.transform.parent;
                if (trans.name.Equals(parentName))
                {
                    obj = trans.gameObject;
                }
                else
                {
                    obj = M_Function.FindParentObject(trans.gameObject, parentName);
                }
            }

            return obj;
        }

        /// <summary>
        /// Returns the T on gObj. When there is none it logs a warning and adds one, so callers get
        /// a fresh default component rather than null.
        /// </summary>
        public static T FindComponent<T>(GameObject gObj) where T : Component
        {
            T t = gObj.GetComponent<T>();
            if (t == null)
            {
                Debug.LogWarning(string.Format("FindComponent Failed : {0},{1}", gObj.name, typeof(T).ToString()));
                t = gObj.AddComponent<T>();
            }
            return t;
        }

        /// <summary>
        /// Returns null only when no ancestor is named parentName; if that ancestor lacks T,
        /// FindComponent adds one to it.
        /// </summary>
        public static T FindParentComponet<T>(GameObject gObj, string parentName) where T : Component
        {
            GameObject parent = FindParentObject(gObj, parentName);
            T t = null;
            if (parent != null)
            {
                t = M_Function.FindComponent<T>(parent);
            }
            return t;
        }
        /// <summary>
        /// Follows the childName path like FindChildObject and returns null if the path breaks.
        /// Otherwise it returns the child's T, adding one when missing.
        /// </summary>
        public static T FindChildComponent<T>(GameObject gObj, params string[] childName) where T : Component
        {
            GameObject child = M_Function.FindChildObject(gObj, childName);
            T t = null;
            if (child != null)
            {
                t = M_Function.FindComponent<T>(child);
            }
            return t;
        }
        /// <summary>
        /// Uses src's runtime type rather than T, so a subclass of T is matched or created on dest
        /// as that subclass; an existing component of that type on dest is returned as is. The
        /// !copy test relies on Unity's object truth check, which also treats a destroyed component
        /// as missing.
        /// </summary>
        public static T CopyComponent<T>(T src, GameObject dest) where T : Component
        {
            System.Type type = src.GetType();
            T copy = dest.GetComponent(type) as T;
            if (!copy)
            {
                copy = dest.AddComponent(type) as T;
            }
            return copy;
        }
        /// <summary>
        /// Goes from the last child to the first. Unity defers destruction until after the current
        /// update loop, so the children stay attached and childCount stays fixed while this loop
        /// runs.
        /// </summary>
        public static void DestoryChildObject(GameObject parent)
        {
            for (int i = parent.transform.childCount - 1; i >= 0; i--)
            {
                GameObject.DestroyObject(parent.transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// Parses a hex string two digits per channel, in the order red, green, blue, alpha, then
        /// scales each channel to 0–1. For example "FF8000" gives 255, 128, 0 and a default alpha
        /// of 255, that is (1, 0.502, 0, 1). The length must be even and at most eight digits, with
        /// no leading #, or the indexing or hex conversion throws. An empty string gives opaque
        /// white.
        /// </summary>
        public static Color GetColor(string value)
        {
            float[] colors = { 255, 255, 255, 255 };
            int count = 0;
            for (int i = 0; i < value.Length; i += 2)
            {
                colors[count] = Convert.ToInt32(value[i] + "" + value[i + 1], 16);
                count++;
            }
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = colors[i] / 255;
            }
            return new Color(colors[0], colors[1], colors[2], colors[3]);
        }
        /// <summary>
        /// Scales 0–255 integers to the 0–1 floats that Color expects; alpha defaults to fully
        /// opaque.
        /// </summary>
        public static Color GetColor(int red, int green, int blue, int alpha = 255)
        {
            float r = red / 255.0f;
            float g = green / 255.0f;
            float b = blue / 255.0f;
            float a = alpha / 255.0f;
            return new Color(r, g, b, a);
        }
        /// <summary>
        /// Parses h:m:s text with an optional part after a dot; null or empty input returns a zero
        /// span.
        /// </summary>
        public static TimeSpan GetTimeSpan(string data)
        {
            if (string.IsNullOrEmpty(data)) return default(TimeSpan);

            string[] chd = data.Split('.');
            bool milliFlag = false;
            if (chd.Length >= 2) milliFlag = true;

            // Parts fill from the right, so shorter input is read as minutes and seconds, or as
            // seconds alone. For example "05:07" gives st = 1 and clip {"00", "05", "07"}, which
            // is 5 minutes 7 seconds. With more than three parts, st is negative and the leading
            // extras are skipped.
            string[] clip = { "00", "00", "00" };
            string[] time = chd[0].Split(':');
            int st = clip.Length - time.Length;
            for (int i = 0; i < time.Length; i++)
            {
                if (i + st < 0) continue;
                clip[i + st] = time[i];
            }

            // Keeps only the characters '0' to '9' of each part, so "1h" reads as 1. A part with
            // no digits leaves null behind, and int.Parse then throws.
            string[] tmp = new string[clip.Length];
            for (int i = 0; i < clip.Length; i++)
            {
                string val = clip[i];
                for (int j = 0; j < val.Length; j++)
                {
                    if (val[j] >= 48 && val[j] <= 57) tmp[i] += val[j];
                }
                clip[i] = tmp[i];
            }

            int mili = 0;
            // The text after the first dot is parsed as a whole count of milliseconds, so
            // "1:02:03.250" gives 250 ms.
            if (milliFlag)
                mili = int.Parse(chd[1]);

            return new TimeSpan(0, int.Parse(clip[0]), int.Parse(clip[1]), int.Parse(clip[2]), mili);
        }
        /// <summary>
        /// Converts seconds to a span at 10,000,000 ticks per second, dropping any remainder below
        /// one tick; 1.5 becomes 15,000,000 ticks.
        /// </summary>
        public static TimeSpan GetTimeSpan(float data)
        {
            return new TimeSpan((Int64)(data * 10000000));
        }
        /// <summary>
        /// Returns end minus start, which is negative when tse is earlier than tss.
        /// </summary>
        public static TimeSpan GetTimeLength(TimeSpan tss, TimeSpan tse)
        {
            TimeSpan ts = tse - tss;
            return ts;
        }
        /// <summary>
        /// Adds the hour, minute, second and millisecond components as seconds; for example
        /// 1:02:03.250 gives 3723.25. Days are not counted, since Hours only holds 0 to 23.
        /// </summary>
        public static float GetTimeToFloat(TimeSpan ts)
        {
            float length = 0;
            int hour = (ts.Hours * 60) * 60;
            int minute = ts.Minutes * 60;
            int second = ts.Seconds;
            int milli = ts.Milliseconds;
            length = hour + minute + second + milli / 1000f;
            return length;
        }

        /// <summary>
        /// Formats as mm:ss, or as hh:mm:ss once at least one whole hour has passed. Hours come
        /// from TotalHours, so any days are folded into the hour count. For example 3723.25 seconds
        /// gives 01:02:03, or 01:02:03.250 with isMilliSecond, and 65 seconds gives 01:05.
        /// </summary>
        public static string GetTimeToString(TimeSpan ts, bool isMilliSecond = false)
        {
            int hour = (int)ts.TotalHours;
            int minute = ts.Minutes;
            int second = ts.Seconds;
            int milli = ts.Milliseconds;

            string data = string.Empty;
            if (hour > 0)
            {
                data = string.Format("{0}:{1}:{2}", hour.ToString("d2"), minute.ToString("d2"), second.ToString("d2"));
            }
            else
            {
                data = string.Format("{0}:{1}", minute.ToString("d2"), second.ToString("d2"));
            }
            if (isMilliSecond)
            {
                data += string.Format(".{0}", milli.ToString("d3"));
            }
            return data;
        }
        /// <summary>
        /// Enum.Parse is called without ignoring case, so it is case-sensitive and throws
        /// ArgumentException for an unknown name.
        /// </summary>
        public static T GetEnumParse<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }
        /// <summary>
        /// Loads rows of T from path through XmlParser, calls Setup on each, then indexes them by
        /// key; a repeated key makes Dictionary.Add throw. The ToT variant below does the same but
        /// keeps the concrete type as the value.
        /// </summary>
        public static Dictionary<string, MTable> GetDictionaryTable<T>(string path) where T : MTable, new()
        {
            List<T> table = XmlParser.Read<T>(path, false, false);

            Dictionary<string, MTable> temp = new Dictionary<string, MTable>();
            for (int i = 0; i < table.Count; i++)
            {
                T bT = table[i];
                bT.Setup();
                temp.Add(table[i].key, table[i]);
            }
            return temp;
        }
        public static Dictionary<string, T> GetDictionaryTableToT<T>(string path) where T : MTable, new()
        {
            List<T> table = XmlParser.Read<T>(path, false, false);

            Dictionary<string, T> temp = new Dictionary<string, T>();
            for (int i = 0; i < table.Count; i++)
            {
                T bT = table[i];
                bT.Setup();
                temp.Add(table[i].key, table[i]);
            }
            return temp;
        }

        /// <summary>
        /// Returns the unit word for a reward type; any other M_DATA value gives an empty string.
        /// </summary>
        public static string GetText(M_DATA type)
        {
            string src = string.Empty;
            switch (type)
            {
                case M_DATA.GOLD:
                    src = "골드";
                    break;
                case M_DATA.MESSAGE:
                    src = "톡";
                    break;
                case M_DATA.STAMINA:
                    src = "%";
                    break;
            }

            return src;
        }

        /// <summary>
        /// Builds a colored amount label; for example GOLD with 100 and color 353535 returns
        /// [353535]100골드[-]. For STAMINA the word comes before the number and a % follows it.
        /// </summary>
        public static string GetText(M_DATA type, int value, string color)
        {
            string text = string.Empty;
            switch (type)
            {
                case M_DATA.GOLD:
                    text = string.Format("[{0}]{1}골드[-]", color, value);
                    break;
                case M_DATA.MESSAGE:
                    text = string.Format("[{0}]{1}톡[-]", color, value);
                    break;
                case M_DATA.STAMINA:
                    text = string.Format("[{0}]배터리{1}%[-]", color, value);
                    break;
            }
            return text;
        }

        /// <summary>
        /// Maps a reward type to an icon sprite name; unlisted types give an empty string.
        /// </summary>
        public static string GetBoxRewardIcon(M_DATA type)
        {
            string icon = string.Empty;
            switch (type)
            {
                case M_DATA.GOLD:
                    icon = "9_2_gift_1";
                    break;
                case M_DATA.STAMINA:
                    icon = "9_2_gift_3";
                    break;
                case M_DATA.MESSAGE:
                    icon = "9_2_gift_2";
                    break;
            }
            return icon;
        }

        /// <summary>
        /// 채팅방 배경 texture를 얻는다.
        /// </summary>
        public static string GetTalkBackground(string key)
        {
            // Starts with the mint background, so any key not listed below, including null, falls
            // back to the same texture as "0_1".
            string texture = "4_bg_mint";
            switch (key)
            {
                case "0_1":
                    texture = "4_bg_mint";
                    break;
                case "0_2":
                    texture = "4_bg_pink";
                    break;
                case "1":
                    texture = "spinoff_bg1";
                    break;
                case "2":
                    texture = "spinoff_bg2";
                    break;
                case "3":
                    texture = "spinoff_bg3";
                    break;
                case "4":
                    texture = "spinoff_bg4";
                    break;
            }
            return texture;
        }

		/// <summary>
		/// Held only in this static field for the life of the process; the property reads and
		/// writes it with no other effect.
		/// </summary>
		static string _clipboard = string.Empty;

		public static string clipboard 
		{
			get { return _clipboard; }
			set { _clipboard = value; }
		}

    }
}
