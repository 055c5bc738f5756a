using System;
using M_Defines;

/// <summary>
/// A comment on the SNS post SNSKey. Table rows are keyed "instaRe" + a number; saved comments are
/// rebuilt by DataManager.LoadRecommand with that key in otherkey and the save time in time,
/// which Setup reads into saveTime.
/// </summary>
public class SNSRecommandTable : MTable
{
    public string SNSKey = string.Empty;
    public string name = string.Empty;
    public string Script = string.Empty;
    public string time = string.Empty;

    public DateTime saveTime;
    public string StoryTable = string.Empty;
    public bool isOpen;

    public SNSRecommandTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        DateTime parsed;
        if (!string.IsNullOrEmpty(time) && DateTime.TryParse(time, out parsed))
        {
            saveTime = parsed;
        }
    }
}
