/*
 * Runs a two-option route choice popup. Opening it plays the popup animation, shows the shared
 * popup background, marks the app as being in a story state and finds the option markers, accept
 * buttons and sub-labels. Setidx or Setup(int) store the chosen option and refresh which marker is
 * lit, while the player's StorySplitType decides which accept button, sub-label and tip text are
 * shown. Accepting either stores a first choice at no cost or, when a route is already stored,
 * spends gold and resets story progress before storing the new route. Either way it then closes
 * any active setup popup and shows the wait room.
 */
using System;
using UnityEngine;

public class CharacterSelectPopupScript : BCLayer, M_Defines.IPopupUI, M_Defines.IBase
{
    GameObject[] goTargets;
    GameObject[] goAccept;
    GameObject[] goSubdesc;

    UILabel uiTip;

    /// <summary>
    /// Option number, 1-based for goTargets: 1 lights Point_1, 2 lights Point_2, and the default 0
    /// lights neither. The same value indexes Analytics_Root and becomes the new StorySplitType on
    /// accept.
    /// </summary>
    int selectidx = 0;
    /// <summary>
    /// Stays false until Init has found the child objects, and Setup returns early before that. An
    /// index stored by Setidx before the popup opens is therefore applied only when Init runs.
    /// </summary>
    bool isInit = false;

    public event EventHandler<System.EventArgs> OnClose;

    void Awake()
    {
    }

    public override void StartLayer()
    {
		M_Defines.MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
		M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        // Set for as long as the popup is open and cleared again in EndLayer.
        M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = true;
        Init();
    }

    public override void EndLayer()
    {
        M_Defines.MonoSingleton<AppManager>.Instance.isStoryState = false;
        gameObject.SetActive(false);
        M_Defines.MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }

    public void Init()
    {
        goTargets = new GameObject[] { M_Defines.M_Function.FindChildObject(gameObject, "Point_1"), M_Defines.M_Function.FindChildObject(gameObject, "Point_2") };
        goAccept = new GameObject[] { M_Defines.M_Function.FindChildObject(gameObject, "Btn_accept"), M_Defines.M_Function.FindChildObject(gameObject, "Btn_accept2") };
        goSubdesc = new GameObject[] { M_Defines.M_Function.FindChildObject(gameObject, "Label_sub"), M_Defines.M_Function.FindChildObject(gameObject, "Label_sub2") };

        // Looked up by the same child name as goSubdesc[0], so the tip text is written onto that
        // first sub-label.
        uiTip = M_Defines.M_Function.FindChildComponent<UILabel>(gameObject, "Label_sub");
        isInit = true;

        this.Setup();
    }

    public void Setidx(int idx)
    {
        this.selectidx = idx;
        Setup();
    }

	public void Setup(int idx)
	{
		this.selectidx = idx;
		Setup();
	}

    public void Setup()
    {
        if (!isInit)
            return;

        // Example: selectidx 2 matches i == 1, so Point_2 is shown and Point_1 is hidden.
        for(int i=0; i< goTargets.Length; i++)
        {
            if(i == selectidx - 1)
            {
                goTargets[i].SetActive(true);
            }
            else
            {
                goTargets[i].SetActive(false);
            }
        }

        // StorySplitType 0 selects button and sub-label 0; any other value selects index 1.
        int idx = (M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType == 0) ? 0 : 1;
        for (int i = 0; i < goAccept.Length; i++)
        {
            if(i == idx)
            {
                goAccept[i].SetActive(true);
                goSubdesc[i].SetActive(true);
            }
            else
            {
                goAccept[i].SetActive(false);
                goSubdesc[i].SetActive(false);
            }
        }

        if(M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType == 0)
        {
            uiTip.text = M_Defines.CommonText.SetTextColor(string.Format("※{0}", M_Defines.CommonText.GetText(31)), "353535");
        }
        else
        {
            uiTip.text = M_Defines.CommonText.SetTextColor(string.Format("※{0}", M_Defines.CommonText.GetText(32)), "353535");
        }
        
    }

    /// <summary>
    /// With no route stored yet (StorySplitType 0), the turning point popup is readied on the popup
    /// camera before this one closes; otherwise closing only ends the layer.
    /// </summary>
    public override void DoOnClickClose()
    {
        if (M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType == 0)
        {
            M_Defines.MonoSingleton<AppManager>.Instance.ReadyGameItem(M_Defines.Common.GOBJ_TURNINGPOINT_POPUP, M_Defines.M_CAMERA.POPUP);
        }

        this.EndLayer();
    }

    public void DoOnClickAccept() {

        // A nonzero StorySplitType means a route is already stored, so switching charges
        // CHANGE_ROOT_COST gold and resets story data. A first choice skips both the charge and
        // the reset.
        if (M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType != 0)
        {
            if (M_Defines.MonoSingleton<AppManager>.Instance.UseData(M_Defines.M_DATA.GOLD, M_Defines.Common.CHANGE_ROOT_COST))
            {
                M_Defines.MonoSingleton<AppManager>.Instance.SetAnalytics(M_Defines.RETENTION_TYPE.ROOT_SELECT, M_Defines.Common.Analytics_Root[0]);
                M_Defines.MonoSingleton<DataManager>.Instance.DeleteContents();
                M_Defines.MonoSingleton<DataManager>.Instance.DeleteToastInfo();
                M_Defines.MonoSingleton<DataManager>.Instance.ResetBranchPoint();

                M_Defines.MonoSingleton<DataManager>.Instance.DeleteChildStory("Branch");
                M_Defines.MonoSingleton<DataManager>.Instance.ResetCurStory("Prologue", "Branch");
                M_Defines.MonoSingleton<DataManager>.Instance.LoadRecommand();
                // This runs before StorySplitType is reassigned below, so it receives the previous
                // route value.
                M_Defines.MonoSingleton<DataManager>.Instance.ReSetLocalTalkData(M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType);

                M_Defines.MonoSingleton<DataManager>.Instance.SetOpenStoryKey("Branch", string.Empty);
            }
            else
            {
                // Leaves the popup open and the stored route unchanged when the gold could not be
                // spent.
                return; //change root fail
            }
        }
        
        M_Defines.MonoSingleton<AppManager>.Instance.SetAnalytics(M_Defines.RETENTION_TYPE.ROOT_SELECT, M_Defines.Common.Analytics_Root[selectidx]);
        // After this, a nonzero selectidx counts as a stored route, so the next accept will take
        // the paid path.
        M_Defines.MonoSingleton<DataManager>.Instance.player.StorySplitType = selectidx;

        M_Defines.MonoSingleton<DataManager>.Instance.SetEndStory("Branch");
        
        if (M_Defines.MonoSingleton<AppManager>.Instance._waitroom != null && M_Defines.MonoSingleton<AppManager>.Instance._waitroom.activeSelf)
        {
            M_Defines.MonoSingleton<AppManager>.Instance._waitroom.transform.parent.GetComponent<WaitRoom>().SuccessLoad();
        }

        if (M_Defines.MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_SETUP_POPUP).activeSelf)
        {
            M_Defines.MonoSingleton<AppManager>.Instance.GetGameItem(M_Defines.Common.GOBJ_SETUP_POPUP).GetComponent<BCLayer>().EndLayer();
        }


        M_Defines.MonoSingleton<AppManager>.Instance.ShowWaitRoom();
        this.EndLayer();
    }
}
