using M_Defines;

/// <summary>
/// One line of a story script (Resources "XML/&lt;MainStoryTable.curFilename&gt;"). Several
/// columns hold '|'-separated lists: Script holds the line, or one text per option on a choice
/// line; CurStoryObjType holds the effects (M_STORYEFFECT names) and FilePath one value per
/// effect; LikePoint holds one affection point per option for the character LikeTarget.
/// Setup splits them into the arr* fields.
/// </summary>
public class StoryTable : MTable
{
    /// <summary>
    /// M_STORY_TYPE name (TALK, CALL, TEXT, DIRECT, NONESTORY, BASIC). Empty keeps the type of
    /// the lines before.
    /// </summary>
    public string StoryType = string.Empty;
    /// <summary>
    /// Speaker character key ("0" is the player); call lines may list several with '|'.
    /// </summary>
    public string CharacterType = string.Empty;
    public string Name = string.Empty;
    /// <summary>
    /// Chat side: "R" received (left), "S" sent (right), "C" centre notice.
    /// </summary>
    public string ZoomChar = string.Empty;
    public string Script = string.Empty;
    public string CurStoryObjType = string.Empty;
    public string FilePath = string.Empty;
    public string LikeTarget = string.Empty;
    public string LikePoint = string.Empty;
    public string EmotionType = string.Empty;
    public string LookStyle = string.Empty;
    public string BGFileName = string.Empty;
    public string BGMFileName = string.Empty;
    public string VoiceStart = string.Empty;
    public string VoiceEnd = string.Empty;
    /// <summary>
    /// Route a saved chat line belongs to (0 common, 1 A, 2 B); set by DataManager.SaveTalkData.
    /// </summary>
    public int branchType;

    public M_STORY_TYPE type_story = M_STORY_TYPE.NONE;
    public string[] arrScript;
    public string[] arrStoryEffects;
    public string[] arrFilePath;
    public string[] arrCharacter;
    public int[] arrLikePt;

    public StoryTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (StoryType == null) StoryType = string.Empty;
        if (Script == null) Script = string.Empty;
        if (CurStoryObjType == null) CurStoryObjType = string.Empty;
        if (FilePath == null) FilePath = string.Empty;
        if (CharacterType == null) CharacterType = string.Empty;

        if (!string.IsNullOrEmpty(StoryType))
        {
            type_story = M_Function.GetEnumParse<M_STORY_TYPE>(StoryType);
        }
        else
        {
            type_story = M_STORY_TYPE.NONE;
        }

        arrScript = Script.Split('|');
        arrCharacter = CharacterType.Split('|');

        if (string.IsNullOrEmpty(CurStoryObjType))
        {
            arrStoryEffects = new string[0];
        }
        else
        {
            arrStoryEffects = CurStoryObjType.Split('|');
        }

        // One value per effect; missing values are empty.
        string[] values = string.IsNullOrEmpty(FilePath) ? new string[0] : FilePath.Split('|');
        int count = values.Length > arrStoryEffects.Length ? values.Length : arrStoryEffects.Length;
        arrFilePath = new string[count];
        for (int i = 0; i < count; i++)
        {
            arrFilePath[i] = i < values.Length ? values[i] : string.Empty;
        }

        if (string.IsNullOrEmpty(LikePoint))
        {
            arrLikePt = new int[0];
        }
        else
        {
            string[] points = LikePoint.Split('|');
            arrLikePt = new int[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                int.TryParse(points[i], out arrLikePt[i]);
            }
        }
    }

    /// <summary>
    /// A line has data when it shows text, runs an effect, or sets a story type or background.
    /// </summary>
    public bool isData()
    {
        return !string.IsNullOrEmpty(Script)
            || !string.IsNullOrEmpty(CurStoryObjType)
            || !string.IsNullOrEmpty(StoryType)
            || !string.IsNullOrEmpty(BGFileName)
            || !string.IsNullOrEmpty(BGMFileName);
    }
}
