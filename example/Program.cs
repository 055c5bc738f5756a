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
        // The server remembers which coupons and events it has given, beside the game's data.
        if (string.IsNullOrEmpty(GameServer.StateFile))
            GameServer.StateFile = System.IO.Path.Combine(Application.persistentDataPath, "server-state.json");
        GameServer.Start();
        SceneManager.LoadScene("LogoScene");
        // One step runs before any command is read, so the first command comes after the load call
        // above has been through the engine once.
        Engine.Step();
        string line;
        // The loop ends on end of input, on Engine.HasQuit, or when Run returns false, which only
        // the quit command does.
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped without an engine step.
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            // An exception from one command goes to standard error and the loop carries on, still
            // stepping the engine.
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
        string rest = line;
        // The line is trimmed and not empty, so the command word is never null here.
        string command = Next(ref rest);
        switch (command)
        {
            case "send":
                GameObject target = Find(Next(ref rest));
                string method = Next(ref rest);
                string arg = Next(ref rest);
                // With no third word SendMessage gets no argument; for example, `send Root/Button
                // OnClick` calls OnClick().
                if (arg == null)
                    target.SendMessage(method);
                else
                    target.SendMessage(method, Argument(arg));
                break;
            case "type":
                // Everything after the path is taken as typed, inner spaces included; for example,
                // `type Root/Input hello world` sets "hello world".
                Find(Next(ref rest)).GetComponent<UIInput>().value = rest;
                break;
            case "keyboard":
                TouchScreenKeyboard.Current.text = rest;
                TouchScreenKeyboard.Current.active = false;
                break;
            case "wait":
                // A missing number makes float.Parse throw, and Main reports the exception.
                Engine.Run(float.Parse(Next(ref rest), CultureInfo.InvariantCulture));
                break;
            case "show":
                StringBuilder sb = new StringBuilder();
                string path = Next(ref rest);
                if (path != null)
                    Show(Find(path).transform, 0, sb);
                else
                    foreach (GameObject root in Engine.RootObjects())
                        Show(root.transform, 0, sb);
                Console.Write(sb.ToString());
                break;
            case "quit":
                Application.Quit();
                return false;
            default:
                Console.Error.WriteLine("unknown command: " + command);
                break;
        }
        return true;
    }

    // The next word of rest, or the text between double quotes for a path with spaces; null at the end.
    static string Next(ref string rest)
    {
        rest = rest.TrimStart();
        if (rest.Length == 0)
            return null;
        int end;
        string word;
        // A path in quotes needs its closing quote: `"A B" x` gives "A B" and leaves "x". Without
        // a closing quote, the text is split at the first space and the quote mark stays in the
        // word.
        if (rest[0] == '"' && (end = rest.IndexOf('"', 1)) > 0)
        {
            word = rest.Substring(1, end - 1);
            end++;
        }
        else
        {
            // Only a space ends a word, not a tab.
            end = rest.IndexOf(' ');
            if (end < 0)
                end = rest.Length;
            word = rest.Substring(0, end);
        }
        rest = rest.Substring(end).TrimStart();
        return word;
    }

    static GameObject Find(string path)
    {
        GameObject go = Lookup(path);
        if (go == null)
            throw new ArgumentException("no active object " + path);
        return go;
    }

    // GameObject.Find, or for a path ending in "#n" the n-th (from 0) active object of that name
    // under its parent: rows made from one prefab share a name.
    static GameObject Lookup(string path)
    {
        int hash = path.LastIndexOf('#');
        int slash = path.LastIndexOf('/');
        // A '#' that is not after the last '/', or a path with no '/', goes to GameObject.Find
        // unchanged. For example, "Root/List/Row#2" has slash 9 and hash 13, giving parent
        // "Root/List", name "Row" and n 2.
        if (hash <= slash || slash < 0)
            return GameObject.Find(path);
        GameObject parent = GameObject.Find(path.Substring(0, slash));
        string name = path.Substring(slash + 1, hash - slash - 1);
        // Text after '#' that is not an integer throws FormatException.
        int n = int.Parse(path.Substring(hash + 1), CultureInfo.InvariantCulture);
        for (int i = 0; parent != null && i < parent.transform.childCount; i++)
        {
            GameObject child = parent.transform.GetChild(i).gameObject;
            // Because of the short-circuit, n counts down only on active children with that name,
            // so hidden rows are not counted.
            if (child.name == name && child.activeInHierarchy && n-- == 0)
                return child;
        }
        return null;
    }

    // An object path, a number or a word.
    static object Argument(string arg)
    {
        int number;
        // Integers are tried first, so "3" is passed as an int and "1.5" as a float.
        if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            return number;
        float real;
        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out real))
            return real;
        // Only text with a '/' is looked up as an object. A word that finds nothing is passed as a
        // string.
        GameObject go = arg.Contains("/") ? Lookup(arg) : null;
        if (go != null)
            return go;
        return arg;
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        // An inactive object is not printed, and neither are its children.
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
