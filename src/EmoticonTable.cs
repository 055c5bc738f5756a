using System.Collections.Generic;
using M_Defines;

/// <summary>
/// One emoticon. Type is its pack: "Free", or the ItemTable key of a paid pack ("Emo_0" + the
/// character key).
/// </summary>
public class EmoticonTable : MTable
{
    public string Type = string.Empty;
    public string Imgfile = string.Empty;

    public EmoticonTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }

    /// <summary>
    /// The emoticons of pack type, in table order.
    /// </summary>
    public static List<MTable> GetListToType(string type, Dictionary<string, MTable> table)
    {
        List<MTable> list = new List<MTable>();
        if (table == null)
        {
            return list;
        }
        foreach (MTable item in table.Values)
        {
            EmoticonTable emoticon = item as EmoticonTable;
            if (emoticon != null && emoticon.Type == type)
            {
                list.Add(emoticon);
            }
        }
        return list;
    }
}
