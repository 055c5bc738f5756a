/*
 * A developer debug panel for the game. Its public handlers, wired to NGUI buttons and inputs,
 * edit player state held by the DataManager singleton and flip flags on the AppManager singleton.
 * While the object is active, a coroutine started on enable rebuilds a text dump of player data
 * once per second. Awake locates the open button and the container, and OpenPopup and ClosePopup
 * swap which of the two is active. A group of drag handlers makes the open button follow the
 * pointer until the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using M_Defines;
using System.Collections.Generic;
using System.Linq;

public class CheatManager : MonoBehaviour
{
	public GameObject goOpenBtn;
    public GameObject goContainer;

	public UILabel uiInfoText;
	public UILabel uiSkip;
    public UIInput uiStoryKeyInput;
	public UIInput uiGoldInput;
	public UIInput uiTalkInput;
	public UIInput uiBatteryInput;

	/// <summary>
	/// Shared by DoOnDragStart, DoOnDragEnd and the DragBtn loop; clearing it is what ends that
	/// loop.
	/// </summary>
	private bool isDrag = false;

	void Awake()
	{
		// These lookups replace any references assigned in the inspector with children found by
		// the names given.
		goOpenBtn	= M_Function.FindChildObject(gameObject, new string[]{"btn_popup"});
		goContainer	= M_Function.FindChildObject(gameObject, new string[]{"Container"});
    }			

	void Start ()
	{
		
	}
	
	void Update ()
	{	
	}

	void OnEnable()
	{
		// This starts on every enable. The loop never exits on its own, so it runs until Unity
		// stops the coroutine, for example when the GameObject is deactivated.
		StartCoroutine(StartInfo());
		// Shows the current skip state on open; DoOnClickSkipOnOff keeps the label in step
		// afterwards.
		uiSkip.text = string.Format("SKIP: {0}", MonoSingleton<AppManager>.Instance.isSkip?"On":"Off");
	}

	IEnumerator StartInfo()
	{
		string info = string.Empty;
		// This is a polling loop. While not logged in, the label keeps its last text, and the loop
		// still waits one second before checking again.
		while(true)
		{
			if(MonoSingleton<DataManager>.Instance.isLogin)
			{
				info  =  string.Format("PlayerData--------\n");
				info += string.Format("[현재 스토리 파일] : {0} - {1}\n", MonoSingleton<DataManager>.Instance.curStoryKey, MonoSingleton<DataManager>.Instance.curStoryIndex);
				info += string.Format("[현재 분기] : {0} \n", MonoSingleton<DataManager>.Instance.player.StorySplitType);
				info += string.Format("[NEXT STORY : {0},{1} ]\n", MonoSingleton<DataManager>.Instance.player.NextTalkKey, MonoSingleton<DataManager>.Instance.player.NextTalkTime);
				info += string.Format("[OpenStory]\n");
				for(int i = 0; i < MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Count; i ++)
				{
					info += string.Format("{0}, ", MonoSingleton<DataManager>.Instance.player.OpenStorykeys[i]);
				}

				info += "\n";
				if(MonoSingleton<DataManager>.Instance.isLogin)
				{
					// Character keys "0" to "4" are fixed. Key "0" is printed without a name, and
					// keys "1" to "4" with their Name.
					CharacterTable tabledata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("0");
					info += string.Format("[매력도] : {0}\n", tabledata.totalPoint);
					tabledata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("1");
					info += string.Format("[{0} 호감도] : {1}\n", tabledata.Name, tabledata.totalPoint);
					tabledata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("2");
					info += string.Format("[{0} 호감도] : {1}\n", tabledata.Name, tabledata.totalPoint);
					tabledata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("3");
					info += string.Format("[{0} 호감도] : {1}\n", tabledata.Name, tabledata.totalPoint);
					tabledata = MonoSingleton<DataManager>.Instance.GetCharacterInfo("4");
					info += string.Format("[{0} 호감도] : {1}\n", tabledata.Name, tabledata.totalPoint);
				}
				info += string.Format("[ItemList]\n");
				for(int i = 0; i < MonoSingleton<DataManager>.Instance.player.listItemkeys.Count; i ++)
				{
					info += string.Format("{0} / ", MonoSingleton<DataManager>.Instance.player.listItemkeys[i]);
				}
              
				info += "\n";
				info += string.Format("[HiStory]\n");
				for(int i = 0; i < MonoSingleton<DataManager>.Instance.player.listHistoryStory.Count; i ++)
				{
					info += string.Format("{0} / ", MonoSingleton<DataManager>.Instance.player.listHistoryStory[i]);
				}
                
				uiInfoText.text = info;
				// Resizes the label's collider to the bounds of the new text.
				NGUITools.UpdateWidgetCollider(uiInfoText.gameObject);
			}
			yield return new WaitForSeconds(1f);
		}

	}

    public void OpenPopup()
    {
        goOpenBtn.SetActive(false);
        goContainer.SetActive(true);
    }

    public void ClosePopup()
    {
        goOpenBtn.SetActive(true);
        goContainer.SetActive(false);
    }

    /// <summary>
    /// With an empty input, this sets the pending timer to the current time. That is the special
    /// talk limit when any special talk is queued, otherwise the next talk time. A non-empty key
    /// must exist in MainStoryTable. A key already in listStorykeys is replayed through ShowStory;
    /// any other key is opened.
    /// </summary>
    public void SetOpenStory()
    {
        if (string.IsNullOrEmpty(uiStoryKeyInput.value))
        {
            if (MonoSingleton<DataManager>.Instance.player.listSpecialTalk.Count > 0)
            {
                MonoSingleton<DataManager>.Instance.player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;
            }
            else {
                MonoSingleton<DataManager>.Instance.player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
            }
            return;
        }
        MainStoryTable data = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(uiStoryKeyInput.value);
        if (data == null)
            return;

        if (MonoSingleton<DataManager>.Instance.player.listStorykeys.Contains(uiStoryKeyInput.value))
        {
            ShowStory();
        } else
        {
            MonoSingleton<DataManager>.Instance.SetOpenStoryKey(uiStoryKeyInput.value, string.Empty);
        }
    }

    public void SetEndStory()
    {
        if (string.IsNullOrEmpty(uiStoryKeyInput.value))
        {//전체 엔드
            // An empty input ends every open key containing "talk_", "_specialtalk" or "_spinoff".
            IEnumerable<string> list = MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Where(temp => temp.Contains("talk_") || temp.Contains("_specialtalk") || temp.Contains("_spinoff"));
            // Copying the query into a list first means any change SetEndStory makes to
            // OpenStorykeys cannot disturb the enumeration.
            List<string> talklist = new List<string>(list);
            foreach(string key in talklist)
            {
                MonoSingleton<DataManager>.Instance.SetEndStory(key);
            }

        }else
        {
            MainStoryTable data = MonoSingleton<DataManager>.Instance.GetContentsData<MainStoryTable>(uiStoryKeyInput.value);
            if (data == null)
                return;

            // While special talks are pending, the typed key is only validated. Instead, the
            // special talk time is expired now and CheckSpecialTalkTime handles it.
            if (MonoSingleton<DataManager>.Instance.player.listSpecialTalk.Count > 0)
            {
                MonoSingleton<DataManager>.Instance.player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;
                MonoSingleton<DataManager>.Instance.CheckSpecialTalkTime();
            }else
                MonoSingleton<DataManager>.Instance.SetEndStory(uiStoryKeyInput.value);

        }
        
    }

    /// <summary>
    /// Does nothing while the key is open. Otherwise it resets the story index to 0 and shows the
    /// story in replay mode.
    /// </summary>
    public void ShowStory()
    {
        if (MonoSingleton<DataManager>.Instance.player.OpenStorykeys.Contains(uiStoryKeyInput.value))
            return;
        MonoSingleton<DataManager>.Instance.SetStoryIndex(uiStoryKeyInput.value, 0);
        MonoSingleton<AppManager>.Instance.isReplay = true;
        MonoSingleton<AppManager>.Instance.ShowStory(uiStoryKeyInput.value);
       
    }

	public void DoOnClickAddGold()
	{
		// An empty field is ignored. Any other text goes through int.Parse, so it must be an
		// integer string.
		if (string.IsNullOrEmpty(uiGoldInput.value))
			return;

		MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.GOLD, int.Parse(uiGoldInput.value));
		MonoSingleton<AppManager>.Instance.UpdateBaseData();
	}

	public void DoOnClickAddTalk()
	{
		if (string.IsNullOrEmpty(uiTalkInput.value))
			return;

		MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.MESSAGE, int.Parse(uiTalkInput.value));
		MonoSingleton<AppManager>.Instance.UpdateBaseData();
	}

	public void DoOnClickAddBattery()
	{
		if (string.IsNullOrEmpty(uiBatteryInput.value))
			return;

		MonoSingleton<DataManager>.Instance.UpdatePlayerData(M_DATA.STAMINA, int.Parse(uiBatteryInput.value));
		MonoSingleton<AppManager>.Instance.UpdateBaseData();
	}

    /// <summary>
    /// Each of the four handlers calls AddChoicePoint with the same first argument of 1 and an
    /// amount of 15; only the character key "1" to "4" differs.
    /// </summary>
    public void DoOnClickCharAddPoint_1()
    {
        MonoSingleton<DataManager>.Instance.AddChoicePoint(1, "1", 15);
    }

    public void DoOnClickCharAddPoint_2()
    {
        MonoSingleton<DataManager>.Instance.AddChoicePoint(1, "2", 15);
    }

    public void DoOnClickCharAddPoint_3()
    {
        MonoSingleton<DataManager>.Instance.AddChoicePoint(1, "3", 15);
    }

    public void DoOnClickCharAddPoint_4()
    {
        MonoSingleton<DataManager>.Instance.AddChoicePoint(1, "4", 15);
    }

	public void DoOnClickSkipOnOff()
	{
		MonoSingleton<AppManager>.Instance.isSkip = !MonoSingleton<AppManager>.Instance.isSkip;
		uiSkip.text = string.Format("SKIP: {0}", MonoSingleton<AppManager>.Instance.isSkip?"On":"Off");
	}
		
	public void DoOnClickOpen()
	{
        OpenPopup();
	}

	public void DoOnClickClose()
	{
        ClosePopup();
	}

	/// <summary>
	/// Clears the login flag, every PlayerPrefs entry and the talk data, then quits the
	/// application.
	/// </summary>
	public void DoOnClickDeletePlayerprefs()
	{
		MonoSingleton<DataManager>.Instance.isLogin = false;
		PlayerPrefs.DeleteAll();
		MonoSingleton<DataManager>.Instance.DeleteTalkData();
		Application.Quit();
	}

	public void DoOnClickCleanCache()
	{
		// Caching.ClearCache empties Unity's downloaded asset bundle cache before quitting.
		Caching.ClearCache();
		Application.Quit();
	}

    public void DoOnClickDeleteItem()
    {
        MonoSingleton<DataManager>.Instance.DeleteItem();
    }

    /// <summary>
    /// Advancing the day also clears isDailyCheck.
    /// </summary>
    public void DoOnClickAddDay()
    {
        MonoSingleton<DataManager>.Instance.player.DayCount++;
        MonoSingleton<DataManager>.Instance.player.isDailyCheck = false;
    }

    /// <summary>
    /// Any non-empty text closes the panel, even if it matches no command. Both sides are
    /// upper-cased, so matching ignores case. The three checks are independent ifs, but at most one
    /// can match a given text.
    /// </summary>
    public void DoSubmitcheat(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;

        DoOnClickClose();
        if(text.ToUpper().Equals("OneThoundPackPopup".ToUpper()))
        {
            MonoSingleton<AppManager>.Instance.AddWaitPopup(M_Defines.Common.GOBJ_ONETHOUNDPACK_POPUP, string.Empty);
        }
        if (text.ToUpper().Equals("UpdateShopPopup".ToUpper()))
        {
            MonoSingleton<AppManager>.Instance.AddWaitPopup(M_Defines.Common.GOBJ_UPDATESHOP_POPUP, string.Empty);
        }
        if (text.ToUpper().Equals("AllTelOpen".ToUpper()))
        {
            TelItemScript.isCheat = true;
        }

    }

	#region DRAG
	/// <summary>
	/// The coroutine is started by name so that DoOnDragEnd can stop it by the same name.
	/// </summary>
	public void DoOnDragStart ()
	{
		Debug.Log("DragStart()");
		isDrag= true;
		// Snaps the button to the pointer at once, converting the screen position through the
		// popup camera.
		goOpenBtn.transform.position = MonoSingleton<AppManager>.Instance.GetCamera(M_CAMERA.POPUP).ScreenToWorldPoint(Input.mousePosition);			
		StartCoroutine("DragBtn");
	}

	public void DoOnDrag ()
	{

	}

	public void DoOnDragEnd ()
	{
		Debug.Log("DoOnDragEnd()");
		// A final snap puts the button where the pointer was released, since the loop may not have
		// run in the last frame.
		goOpenBtn.transform.position = MonoSingleton<AppManager>.Instance.GetCamera(M_CAMERA.POPUP).ScreenToWorldPoint(Input.mousePosition);
		isDrag = false;
		StopCoroutine("DragBtn");
	}

	/// <summary>
	/// Each frame, moves the button to the pointer for as long as isDrag stays true.
	/// </summary>
	IEnumerator DragBtn ()
	{
		while(isDrag)
		{
			goOpenBtn.transform.position = MonoSingleton<AppManager>.Instance.GetCamera(M_CAMERA.POPUP).ScreenToWorldPoint(Input.mousePosition);	
			yield return null;
		}
	}
	#endregion


}
