using UnityEngine;
using System.Collections;
using M_Defines;

public class TodoItem : MonoBehaviour, IItemUI
{
    public bool isFinal;
    public string InstpectorKey;
	private UISprite uiIconBg;
	private UISprite uiIcon;
	private UILabel uiText;
	private UILabel uiCount;
    private UILabel uiMaxCount;
    private UISprite uiAccept;
    private UILabel uiBtntext;
	private UILabel uiReward;
	private UIProgressBar uiProgress;
	private GameObject goBtnGet;

    private TodolistTable data;

	private TodoList parent;
    public bool isAllReward = false;
    /// <summary>
    /// Cleared at the start of every Setup and set only by its "ready to claim" branches, so a
    /// click taken between refreshes acts on the most recent render.
    /// </summary>
    bool isRewardCheck = false;


    public string key { get; set; }

    void Awake()
    {
    }

	void OnEnable()
    {
		Init ();
	}

    public void Init()
    {
		uiIconBg = M_Function.FindChildComponent<UISprite> (gameObject, "Sprite_icon");
		uiIcon = M_Function.FindChildComponent<UISprite> (uiIconBg.gameObject, "Sprite");
		uiText = M_Function.FindChildComponent<UILabel> (gameObject, "Label_desc");
		uiCount = M_Function.FindChildComponent<UILabel> (gameObject, "Label_count");
		uiMaxCount = M_Function.FindChildComponent<UILabel>(gameObject, "Label_max");
		goBtnGet = M_Function.FindChildObject (gameObject, "Btn_get");
        uiAccept = M_Function.FindChildComponent<UISprite>(goBtnGet, "Btn_Sprite");
        uiBtntext = M_Function.FindChildComponent<UILabel>(goBtnGet, "Label");

		uiReward = M_Function.FindChildComponent<UILabel> (goBtnGet, "Sprite","Label");
		uiProgress = M_Function.FindChildComponent<UIProgressBar> (gameObject, "progress");
		parent = M_Function.FindParentComponet<TodoList> (gameObject, "TodoList");
		
        // Because Init runs on every OnEnable, the row is re-rendered from current player data
        // each time it becomes active.
        Setup();
    }

	public void Setup(){
		Setup (this.InstpectorKey);
	}

	public void Setup(string itemkey)
    {
        key = itemkey;
        isRewardCheck = false;
        data    = MonoSingleton<DataManager>.Instance.GetContentsData<TodolistTable>(key);

        // The SuccessDaily row does not write a number into uiCount. CheckTime uses that label for
        // the countdown instead, while the progress bar still shows curr against MaxCount.
        if(data.sType == M_TODOLISTSUBTYPE.SuccessDaily)
        {
            StopCoroutine(CheckTime());
            StartCoroutine(CheckTime());

            int curr = 0;

            // A key missing from DailyMissionValue means no progress yet, so curr stays 0.
            if (MonoSingleton<DataManager>.Instance.player.DailyMissionValue.ContainsKey(key))
            {
                curr = MonoSingleton<DataManager>.Instance.player.DailyMissionValue[key];
            }
            

            // 완료
            if (MonoSingleton<DataManager>.Instance.player.DailyMissionCheck.ContainsKey(key))
            {
                uiAccept.gameObject.SetActive(true);
                uiAccept.spriteName = "10_btn_a_clear";
                uiAccept.GetComponent<BoxCollider>().enabled = false;
                M_Function.FindChildComponent<UILabel>(uiAccept.gameObject, "Label").text = CommonText.GetText(1005);
            }
            else
            {
                // 확정
                if (curr >= data.MaxCount)
                {
                    uiAccept.gameObject.SetActive(true);
                    uiAccept.spriteName = "10_btn_a";
                    M_Function.FindChildComponent<UILabel>(uiAccept.gameObject, "Label").text = CommonText.GetText(1006);
                    isRewardCheck = true;
                }
                else // 진행중
                {
                    uiAccept.gameObject.SetActive(false);
                    uiBtntext.text = CommonText.GetText(1006);
				}

            }

			GameObject goGold = M_Function.FindChildObject(gameObject,"Label_max","Sprite_gold");
			GameObject goText = M_Function.FindChildObject(gameObject,"Label_max","Sprite_talk");

			// Each reward type is shown by activating its gold or message badge, and an entry with
			// any other type is skipped. Nothing here turns a badge off.
			for(int i=0;i<data.rType.Length;i++){
				if(data.rType[i] == M_DATA.GOLD)
				{
					goGold.SetActive(true);
					M_Function.FindChildComponent<UILabel>(goGold,"Label").text = data.rValue[i].ToString ("n0");
				}else if(data.rType[i] == M_DATA.MESSAGE)
				{
					goText.SetActive(true);
					M_Function.FindChildComponent<UILabel>(goText,"Label").text = data.rValue[i].ToString ("n0");		
				}

			}

			// Float division gives the fill fraction. For example, 3 out of a MaxCount of 5 gives
			// 0.6.
			uiProgress.value = curr / (float)data.MaxCount;

        }
        else
        {
            int curr = 0;

            if (data.mType == M_TODOLISTMAINTYPE.Daily)
            {
                if (MonoSingleton<DataManager>.Instance.player.DailyMissionValue.ContainsKey(key))
                {
                    curr = MonoSingleton<DataManager>.Instance.player.DailyMissionValue[key];
                }

                uiBtntext.text = CommonText.GetText(1006);

                if (MonoSingleton<DataManager>.Instance.player.DailyMissionCheck.ContainsKey(key))
                {
                    uiAccept.gameObject.SetActive(true);
                    uiAccept.spriteName = "10_btn_a_clear";
                    M_Function.FindChildComponent<UILabel>(uiAccept.gameObject, "Label").text = CommonText.GetText(1005);
                    uiIconBg.spriteName = "10_icon_box_clear1";
                    uiAccept.GetComponent<BoxCollider>().enabled = false;
                    // A claimed daily row is drawn as full no matter how high the stored value has
                    // gone.
                    curr = data.MaxCount;

                }
                else
                {
                    // 확정
                    if (curr >= data.MaxCount)
                    {
						UIButton button = goBtnGet.GetComponent<UIButton>();
						button.normalSprite = "10_btn_a";
						goBtnGet.GetComponent<UISprite>().spriteName = "10_btn_a";
						uiAccept.gameObject.SetActive(false);
						goBtnGet.GetComponent<BoxCollider>().enabled = true;

                        uiIconBg.spriteName = "10_icon_box_clear1";
                        isRewardCheck = true;
                        curr = data.MaxCount;
                    }
                    else // 진행중
                    {
						uiAccept.gameObject.SetActive(false);

                        uiIconBg.spriteName = "10_icon_box";

						UIButton button = goBtnGet.GetComponent<UIButton>();
						button.normalSprite = "10_btn_a_x";
						goBtnGet.GetComponent<UISprite>().spriteName = "10_btn_a_x";

						goBtnGet.GetComponent<BoxCollider>().enabled = false;
                    }

                }
            }
            else
            {
                // The row's entry is replaced by the one DataManager returns for the sub type.
                // Every later line, including data.key in the claim check and in DoOnClickGet,
                // uses this replaced entry.
                data = MonoSingleton<DataManager>.Instance.GetTodolist(data.SubType);
                if (MonoSingleton<DataManager>.Instance.player.TodolistValue.ContainsKey(data.SubType))
                {
                    curr = MonoSingleton<DataManager>.Instance.player.TodolistValue[data.SubType];
                }

                uiBtntext.text = CommonText.GetText(1006);

                if (MonoSingleton<DataManager>.Instance.player.TodolistCheck.ContainsKey(data.key))
                {
                    uiAccept.gameObject.SetActive(true);
                    uiAccept.spriteName = "10_btn_a_clear";
                    M_Function.FindChildComponent<UILabel>(uiAccept.gameObject, "Label").text = CommonText.GetText(1005);

                    uiIconBg.spriteName = "10_icon_box_clear2";
                    isRewardCheck = false;

                    M_Function.FindChildObject(gameObject, "Btn_get", "Sprite").SetActive(false);
                    uiAccept.GetComponent<BoxCollider>().enabled = false;

                    curr = data.MaxCount;

                }
                else
                {
                    // 확정
                    if (curr >= data.MaxCount)
                    {
                        uiIconBg.spriteName = "10_icon_box";
						UIButton button = goBtnGet.GetComponent<UIButton>();
						button.normalSprite = "10_btn_a";
						goBtnGet.GetComponent<UISprite>().spriteName = "10_btn_a";
						goBtnGet.GetComponent<BoxCollider>().enabled = true;

						uiAccept.gameObject.SetActive(false);

                        uiIconBg.spriteName = "10_icon_box_clear2";
                        isRewardCheck = true;

						// nextMaxValue starts as MaxCount and is passed by ref. curr is capped
						// only when isNextTodolist returns true and curr is above the value it
						// writes back; otherwise curr may stay above MaxCount, and the label and
						// bar then show more than one full bar.
						int nextMaxValue = data.MaxCount;
						
						if(DataManager.Instance.isNextTodolist(data,ref nextMaxValue) && curr > nextMaxValue){
							curr = nextMaxValue;
						}
                    }
                    else // 진행중
                    {
                        uiIconBg.spriteName = "10_icon_box";
						UIButton button = goBtnGet.GetComponent<UIButton>();
						button.normalSprite = "10_btn_a_x";
						goBtnGet.GetComponent<UISprite>().spriteName = "10_btn_a_x";

						goBtnGet.GetComponent<BoxCollider>().enabled = false;
                        uiAccept.gameObject.SetActive(false);
                        uiIconBg.spriteName = "10_icon_box";
                        isRewardCheck = false;
					}


                }
            }


			string rewardSprite = "gold_icon";

			// Only the first reward entry picks the icon, so rType must hold at least one entry.
			if(data.rType[0] == M_DATA.MESSAGE){
				rewardSprite = "talk_icon";
			}


			uiIcon.spriteName = GetIconName(data.sType);
			uiMaxCount.text = "/"+data.MaxCount;
			uiCount.text = string.Empty +curr;
			uiProgress.value = (curr / (float)data.MaxCount);

			M_Function.FindChildComponent<UISprite> (goBtnGet, "Sprite","Sprite").spriteName = rewardSprite;
			M_Function.FindChildComponent<UISprite> (goBtnGet, "Sprite","Sprite").MakePixelPerfect();
			// RewardValue is stored as text. int.Parse throws FormatException if it is not a whole
			// number.
			uiReward.text = int.Parse(data.RewardValue).ToString ("n0");
        }
        

        // Set after all branches, so it uses the replaced entry when the non-daily branch swapped
        // data.
        uiText.text = data.Script;
    }

    /// <summary>
    /// Waits one frame, then reads the next-day time once. It rewrites uiCount every second as
    /// zero-padded hours, minutes and seconds, so 3h 5m 9s left shows "03:05:09", and it stops once
    /// TimeManager.Now passes that time.
    /// </summary>
    IEnumerator CheckTime()
    {
        yield return null;
        System.DateTime nextDay = MonoSingleton<TimeManager>.Instance.NextDay();

        while (true)
        {
            System.TimeSpan ts = nextDay - MonoSingleton<TimeManager>.Instance.Now;

            if(ts.Ticks < 0)
            {
                break;
            }

            uiCount.text = string.Format("{0}:{1}:{2}", ts.Hours.ToString("d2"), ts.Minutes.ToString("d2"), ts.Seconds.ToString("d2"));

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// A claim that succeeds on a Daily row other than SuccessDaily also adds a point to the
    /// SuccessDaily progress, using the enum's name as the key. The base-data update runs whether
    /// or not the claim succeeded.
    /// </summary>
    public void DoOnClickGet() {
        if (isRewardCheck == false)
        {
            return;
        }
        bool flag = DataManager.Instance.GetTodolistReward(data.key);
        // 데일리 클리어 추가.
        if (flag && data.mType == M_TODOLISTMAINTYPE.Daily && data.sType != M_TODOLISTSUBTYPE.SuccessDaily)
        {
            DataManager.Instance.AddTodolistPoint(M_TODOLISTSUBTYPE.SuccessDaily.ToString());
        }
        AppManager.Instance.UpdateBaseData();
    }

    /// <summary>
    /// Sub types that are not listed get an empty sprite name. GiftToMe and GiftToYou share one
    /// icon, and LetsDate and Ending share another.
    /// </summary>
    public string GetIconName(M_TODOLISTSUBTYPE type)
    {

        string getStr = string.Empty;

        switch (type)
        {
			case M_TODOLISTSUBTYPE.FreeCharge: getStr = "10_icon_1"; break;
			case M_TODOLISTSUBTYPE.SendTalk: getStr = "10_icon_2"; break;
			case M_TODOLISTSUBTYPE.SendTel: getStr = "10_icon_3"; break;
			case M_TODOLISTSUBTYPE.WatchVideo: getStr = "10_icon_4"; break;
			case M_TODOLISTSUBTYPE.OpenDiary: getStr = "10_icon_5"; break;
			case M_TODOLISTSUBTYPE.LetsDate: getStr = "10_icon_6"; break;
			case M_TODOLISTSUBTYPE.GiftToMe: getStr = "10_icon_7"; break;
			case M_TODOLISTSUBTYPE.GiftToYou: getStr = "10_icon_7"; break;
			case M_TODOLISTSUBTYPE.Ending: getStr = "10_icon_6"; break;
        }

        return getStr;
    }

    // test
    public void TestAddPoint()
    {
        // Setup() reloads the row from InstpectorKey, not from a key passed earlier to
        // Setup(string).
        DataManager.Instance.AddTodolistPoint(data.SubType);
        Setup();
    }


}
