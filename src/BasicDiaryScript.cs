/*
 * Shows one diary entry and starts its story when tapped. Setup(string) looks up the DiaryTable
 * row, then fills in the title, text and image. The lock sprite stays visible until the player's
 * story key list holds the row's story. A tap does nothing without a story key. For memory
 * entries, it first gives DataManager a point award (only for unseen stories) and a character
 * target. The story's extra key/value pair is then passed to AppManager before the story is shown.
 */
using UnityEngine;
using M_Defines;

public class BasicDiaryScript : MonoBehaviour ,IItemUI
{
    private UI2DSprite uibg;
    private UILabel uiTitle;
    private UILabel uiDesc;
    private GameObject goLock;

	private DiaryTable data;

	public string key { get; set; }

	void Awake ()
	{
		Init();
	}
	
	public void Init ()
	{
		uibg = gameObject.GetComponent< UI2DSprite >();
		uiTitle = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_title");
		uiDesc = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label_desc");
        goLock = M_Function.FindChildObject(this.gameObject, "Sprite_lock");
	}

	/// <summary>
	/// Reads data, so on a fresh item call Setup(string) rather than this overload.
	/// </summary>
	public void Setup ()
	{

		uiTitle.text = data.name;
		uiDesc.text = data.Script;
		uibg.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(data.imagefile);

        if (MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(data.StoryTable))
        {
            goLock.SetActive(false);
        }
        else
        {
            goLock.SetActive(true);
        }

	}

	public void Setup( string itemkey )
	{
		key = itemkey;
		data = MonoSingleton<DataManager>.Instance.GetContentsData< DiaryTable >(itemkey);
		Setup();
	}

	public void DoOnClick()
	{
        if (string.IsNullOrEmpty(data.StoryTable))
            return;

        if (data.type == M_DIARYTYPE.MEMORY)
        {
            if (!MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(data.StoryTable))
                MonoSingleton<DataManager>.Instance.StoryAddPoint = Common.DEFAULT_STORY_MEMORY_POINT;

            MonoSingleton<DataManager>.Instance.StoryCharTarget = GetCharTarget();
        }

		var maindata = MonoSingleton<DataManager>.Instance.GetContentsData< MainStoryTable >(data.StoryTable);
		MonoSingleton<AppManager>.Instance.AddData(maindata.otherkey , maindata.othervalue);

        MonoSingleton<AppManager>.Instance.ShowStory(data.StoryTable);

	}

    /// <summary>
    /// Checks key substrings in order, so a key holding both "ti" and "jh" yields "2". A key
    /// matching none yields an empty string.
    /// </summary>
    string GetCharTarget()
    {
        if (data.key.Contains("ti"))
        {
            return "2";
        }
        else if (data.key.Contains("jh"))
        {
            return "1";
        }
        else if (data.key.Contains("hs"))
        {
            return "3";
        }
        else if (data.key.Contains("hy"))
        {
            return "4";
        }

       return string.Empty;
    }
}
