using M_Defines;

/// <summary>
/// A to-do row. Type is "Daily" (counted per row key, reset each day) or "Todolist" (counted per
/// SubType, an M_TODOLISTSUBTYPE name, with rows of rising MaxCount). RewardType and RewardValue
/// are the reward (M_DATA names and amounts, '|'-separated in the same order).
/// </summary>
public class TodolistTable : MTable
{
    public string Type = string.Empty;
    public string SubType = string.Empty;
    public string Script = string.Empty;
    public int MaxCount;
    public string RewardType = string.Empty;
    public string RewardValue = string.Empty;

    public M_TODOLISTMAINTYPE mType;
    public M_TODOLISTSUBTYPE sType;
    public M_DATA[] rType = new M_DATA[0];
    public int[] rValue = new int[0];

    public TodolistTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (!string.IsNullOrEmpty(Type))
        {
            mType = M_Function.GetEnumParse<M_TODOLISTMAINTYPE>(Type);
        }
        if (!string.IsNullOrEmpty(SubType))
        {
            sType = M_Function.GetEnumParse<M_TODOLISTSUBTYPE>(SubType);
        }

        string[] types = string.IsNullOrEmpty(RewardType) ? new string[0] : RewardType.Split('|');
        string[] values = string.IsNullOrEmpty(RewardValue) ? new string[0] : RewardValue.Split('|');
        rType = new M_DATA[types.Length];
        rValue = new int[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            rType[i] = M_Function.GetEnumParse<M_DATA>(types[i]);
            if (i < values.Length)
            {
                int.TryParse(values[i], out rValue[i]);
            }
        }
    }
}
