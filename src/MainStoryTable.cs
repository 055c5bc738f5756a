using System;
using System.Collections.Generic;
using M_Defines;

/// <summary>
/// One story of the story graph. curFilename names its script under Resources "XML/".
/// ConnectTable lists the content tables the story opens ('|'-separated type names) and
/// ConnectTableKey their keys in the same order ('|' between tables, ',' between keys of one
/// table). NextKey lists the stories opened when it ends ('|'-separated; a "{a,b}" entry is a
/// group), NextTime delays them ("hh:mm:ss"), and Openkey lists stories opened as soon as it is
/// shown ('/'-separated).
/// </summary>
public class MainStoryTable : MTable
{
    public string Name = string.Empty;
    public string curFilename = string.Empty;
    public string ConnectTable = string.Empty;
    public string ConnectTableKey = string.Empty;
    public string NextKey = string.Empty;
    public string NextTime = string.Empty;
    public string Openkey = string.Empty;

    /// <summary>
    /// The story that opened this one; SetEndStory finishes it too.
    /// </summary>
    public string curStorykey = string.Empty;
    /// <summary>
    /// The story shown in place of this one (memory and special-talk bonus stories).
    /// </summary>
    public string continewStorykey = string.Empty;

    public string[] NextKeys;
    public TimeSpan NextTs;
    public List<string> TableNames;
    public Dictionary<string, List<string>> TableKeys;

    public MainStoryTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (string.IsNullOrEmpty(NextKey))
        {
            NextKeys = null;
        }
        else
        {
            NextKeys = NextKey.Split('|');
        }

        NextTs = M_Function.GetTimeSpan(NextTime);

        if (string.IsNullOrEmpty(ConnectTable))
        {
            TableNames = null;
            TableKeys = null;
            return;
        }

        TableNames = new List<string>();
        TableKeys = new Dictionary<string, List<string>>();
        string[] names = ConnectTable.Split('|');
        string[] keys = string.IsNullOrEmpty(ConnectTableKey) ? new string[0] : ConnectTableKey.Split('|');
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i].Trim();
            if (string.IsNullOrEmpty(name))
            {
                continue;
            }
            if (!TableKeys.ContainsKey(name))
            {
                TableNames.Add(name);
                TableKeys.Add(name, new List<string>());
            }
            if (i < keys.Length)
            {
                string[] list = keys[i].Split(',');
                for (int j = 0; j < list.Length; j++)
                {
                    if (!string.IsNullOrEmpty(list[j].Trim()))
                    {
                        TableKeys[name].Add(list[j].Trim());
                    }
                }
            }
        }
    }
}
