using System.Collections.Generic;
using M_Defines;

/// <summary>
/// A character: "0" is the player (her points are her charm), "1" to "4" are the boys. MaxPoint is
/// the affection (or charm) that counts as full. totalPoint is the running sum that AddPoint
/// builds from story choices, item bonuses and saved points; dicEquipItem holds the worn item key
/// per part.
/// </summary>
public class CharacterTable : MTable
{
    public string Name = string.Empty;
    public string Age = string.Empty;
    public string Script = string.Empty;
    public string SmallProfileimg = string.Empty;
    public string BigProfileimg = string.Empty;
    public string OriginalImg = string.Empty;
    public string prefabfile = string.Empty;
    public string Hintkey = string.Empty;
    /// <summary>
    /// Character whose gallery this one's pictures join; "-1" for none.
    /// </summary>
    public string ConnectChar = "-1";
    public string BeforeEndingStory = string.Empty;
    public int MaxPoint = 100;

    public int point;
    public int totalPoint;
    public Dictionary<M_ITEMPARTS, string> dicEquipItem = new Dictionary<M_ITEMPARTS, string>();

    public CharacterTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (dicEquipItem == null)
        {
            dicEquipItem = new Dictionary<M_ITEMPARTS, string>();
        }
    }

    public void AddPoint(int value)
    {
        totalPoint += value;
    }

    /// <summary>
    /// totalPoint as a share of MaxPoint, from 0 to 1.
    /// </summary>
    public float GetPointPer()
    {
        if (MaxPoint <= 0)
        {
            return 0f;
        }
        float per = (float)totalPoint / MaxPoint;
        if (per < 0f)
        {
            per = 0f;
        }
        if (per > 1f)
        {
            per = 1f;
        }
        return per;
    }

    public void Reset()
    {
        point = 0;
        totalPoint = 0;
    }

    /// <summary>
    /// flag true wears itemkey on parts; false takes off whatever is worn there.
    /// </summary>
    public void EquipItem(bool flag, M_ITEMPARTS parts, string itemkey)
    {
        if (flag)
        {
            dicEquipItem[parts] = itemkey;
        }
        else
        {
            dicEquipItem.Remove(parts);
        }
    }

    /// <summary>
    /// The item key worn on parts, or an empty string.
    /// </summary>
    public string GetEpuipItem(M_ITEMPARTS parts)
    {
        string itemkey;
        if (dicEquipItem.TryGetValue(parts, out itemkey) && itemkey != null)
        {
            return itemkey;
        }
        return string.Empty;
    }

    public bool isEquipItem(string itemkey)
    {
        return dicEquipItem.ContainsValue(itemkey);
    }

    public void ClearParts()
    {
        dicEquipItem.Clear();
    }
}
