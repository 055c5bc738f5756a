// The host's part: starts the server stand-in, loads the first scene and runs the engine loop,
// taking one command a line from standard input (see the README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        GameServer.Start();
        SceneManager.LoadScene("LogoScene");
        Engine.Step();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            try
            {
                if (!Run(line))
                    break;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
            if (!Engine.HasQuit)
                Engine.Step();
        }
        GameServer.Stop();
        return 0;
    }

    static bool Run(string line)
    {
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (parts[0])
        {
            case "send":
                GameObject target = Find(parts[1]);
                string method = parts[2];
                string arg = null;
                int space = method.IndexOf(' ');
                if (space > 0)
                {
                    arg = method.Substring(space + 1).Trim();
                    method = method.Substring(0, space);
                }
                if (arg == null)
                    target.SendMessage(method);
                else
                    target.SendMessage(method, Argument(arg));
                break;
            case "type":
                Find(parts[1]).GetComponent<UIInput>().value = parts.Length > 2 ? parts[2] : string.Empty;
                break;
            case "wait":
                Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                StringBuilder sb = new StringBuilder();
                if (parts.Length > 1)
                    Show(Find(parts[1]).transform, 0, sb);
                else
                    foreach (GameObject root in Engine.RootObjects())
                        Show(root.transform, 0, sb);
                Console.Write(sb.ToString());
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                Console.Error.WriteLine("unknown command: " + parts[0]);
                break;
        }
        return true;
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
            throw new ArgumentException("no active object " + path);
        return go;
    }

    // An object path, a number or a word.
    static object Argument(string arg)
    {
        int number;
        if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            return number;
        float real;
        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
            return real;
        GameObject go = arg.Contains("/") ? GameObject.Find(arg) : null;
        if (go != null)
            return go;
        return arg;
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy)
            return;
        sb.Append(' ', depth * 2).Append(t.name);
        UILabel label;
        if (t.gameObject.TryGetComponent(out label) && !string.IsNullOrEmpty(label.text))
            sb.Append("  \"").Append(label.text.Replace("\n", "\\n")).Append('"');
        UISprite sprite;
        if (t.gameObject.TryGetComponent(out sprite) && !string.IsNullOrEmpty(sprite.spriteName))
            sb.Append("  [").Append(sprite.spriteName).Append(']');
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), depth + 1, sb);
    }
}
