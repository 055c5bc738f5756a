/*
 * Shows a seven-day attendance popup: a grid of reward slots filled from DailycheckTable, with
 * checks on days already claimed and an animated check on today's slot. The player's DayCount is
 * the index of today's reward. Claiming, either directly or through a rewarded video that pays
 * double, grants that reward. On day six the popup stays open and advances to the seventh slot; on
 * other days it records the next gift day, marks the check as done and closes. StartLayer runs
 * Init first, because SetUp and both claim paths read listCheckItem and datalist.
 */
using System.Collections.Generic;
using UnityEngine;

using M_Function = M_Defines.M_Function;
using CommonText = M_Defines.CommonText;
using Common = M_Defines.Common;

public class DailyCheckPopupScript : BCLayer 
{
    #region Variables

    int SelectCount;
    List<GameObject> listCheckItem = new List<GameObject>();
    List<M_Defines.MTable> datalist;

    #endregion

    #region Public Methods

    void Init()
    {
        GameObject goGrid = M_Function.FindChildObject(gameObject, "Grid");
        // Slot i shows the i-th entry in the table's value enumeration, and the claim handlers
        // index the same list with DayCount.
        datalist = new List<M_Defines.MTable>(DataManager.Instance.GetContentsData<DailycheckTable>().Values);

        // Expects child names in the form CheckItem_00, CheckItem_01 and so on ("d2" pads to two
        // digits), and at least as many table rows as there are grid children.
        for (int i = 0; i < goGrid.transform.childCount; i++)
        {
            GameObject goTmp = M_Function.FindChildObject(goGrid, "CheckItem_" + i.ToString("d2"));
            UILabel uiLabelDay = M_Function.FindChildComponent<UILabel>(goTmp, "Label_day");
            UILabel uiLabelText = M_Function.FindChildComponent<UILabel>(goTmp, "Label_text");
            UISprite uiSpriteIcon = M_Function.FindChildComponent<UISprite>(goTmp, "Sprite_icon");

            uiLabelDay.text = ((DailycheckTable)datalist[i]).Name;
            uiLabelText.text = ((DailycheckTable)datalist[i]).Script;
            uiSpriteIcon.spriteName = ((DailycheckTable)datalist[i]).Imagefile;
            listCheckItem.Add(goTmp);
        }

        SetUp();
    }

    #endregion 

    #region BaseLayer
    public override void StartLayer()
    {
        Init();
        AppManager.Instance.DefaultPopupAni(gameObject);
        AppManager.Instance.SetPopupBG(true, transform);
        AppManager.Instance.ShowFX(Common.GOBJ_FX_LEAF, Vector3.zero);

        base.StartLayer();
    }

    public override void EndLayer()
    {
        AppManager.Instance.CloseFx(Common.GOBJ_FX_LEAF);
        gameObject.SetActive(false);
        AppManager.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }
    #endregion

    #region Button Methods

    public void SetUp()
    {
        SelectCount = DataManager.Instance.player.DayCount;

        // Wraps a count above seven back into the week and stores it; for example, 9 becomes 2.
        if (SelectCount > 7)
        {
            SelectCount -= 7;
            DataManager.Instance.player.DayCount = SelectCount;
        }

        int i = 0;

        // With SelectCount 3, slots 0 to 2 are checked, slot 3 gets the animated check for today,
        // and the slots from 4 up to MAX_DAILYCHECK_COUNT are cleared.
        for (i = 0; i < SelectCount; i++)
        {
            UISprite sprite = M_Function.FindChildComponent<UISprite>(listCheckItem[i], "Sprite_check");
            sprite.gameObject.SetActive(true);
        }

        UISprite iAnimSprite = M_Function.FindChildComponent<UISprite>(listCheckItem[i], "Sprite_check");
        iAnimSprite.gameObject.SetActive(true);
        M_Function.DefaultTweenScale(iAnimSprite.gameObject, Vector3.one, iAnimSprite.transform.localScale, 0.33f, 0.5f);
        i++;

        for (; i < Common.MAX_DAILYCHECK_COUNT; i++)
        {
            UISprite sprite = M_Function.FindChildComponent<UISprite>(listCheckItem[i], "Sprite_check");
            sprite.gameObject.SetActive(false);
        }

        // On the seventh day the video button and tip are hidden and the receive button is
        // centered at x 0. On other days the receive and video buttons sit at x -122 and x 122.
        if (SelectCount == 7)
        {
            M_Function.FindChildObject(gameObject, "Btn_video").SetActive(false);
            M_Function.FindChildObject(gameObject, "Sprite_tip").SetActive(false);
            Transform iBtnPos = M_Function.FindChildObject(gameObject, "Btn_recv").transform;
            Vector3 pos2 = iBtnPos.localPosition;
            pos2.x = 0;
            iBtnPos.localPosition = pos2;
        }
        else
        {
            M_Function.FindChildObject(gameObject, "Btn_video").SetActive(true);
            M_Function.FindChildObject(gameObject, "Sprite_tip").SetActive(true);

            Transform iBtnPos = M_Function.FindChildObject(gameObject, "Btn_recv").transform;
            Vector3 pos2 = iBtnPos.localPosition;
            pos2.x = -122;
            iBtnPos.localPosition = pos2;

            iBtnPos = M_Function.FindChildObject(gameObject, "Btn_video").transform;
            pos2 = iBtnPos.localPosition;
            pos2.x = 122;
            iBtnPos.localPosition = pos2;
        }
    }

    public void DoOnClickRecv()
    {
        // The reward for DayCount n is row n of datalist.
        DailycheckTable data = (DailycheckTable)datalist[DataManager.Instance.player.DayCount];
        DataManager.Instance.UpdatePlayerData(data.Rtype, data.RewardValue);
        AppManager.Instance.UpdateBaseData();

        // Claiming on day six moves the count to seven and redraws with the single-button layout,
        // leaving the popup open for the seventh claim.
        if (DataManager.Instance.player.DayCount == 6)
        {
            DataManager.Instance.player.DayCount++;
            SetUp();
        }
        else
        {
            // A count above seven resets to zero. The next gift day is set and the day flagged as
            // checked before the popup closes.
            if (DataManager.Instance.player.DayCount > 7) DataManager.Instance.player.DayCount = 0;
            DataManager.Instance.player.GiftDay = TimeManager.Instance.NextDay();
            DataManager.Instance.player.isDailyCheck = true;
            EndLayer();
        }
    }

    public void DoOnClickVideo()
    {
        AppManager.Instance.ShowAdVideo(VideoCallback);
    }

    /// <summary>
    /// Runs after the ad finishes. It grants twice the row's RewardValue, closes the loading
    /// effect, and counts the view for the to-do list and analytics.
    /// </summary>
    public void VideoCallback()
    {
        DailycheckTable data = (DailycheckTable)datalist[DataManager.Instance.player.DayCount];
        DataManager.Instance.UpdatePlayerData(data.Rtype, data.RewardValue * 2);
        AppManager.Instance.UpdateBaseData();
        AppManager.Instance.CloseFxLoading();

        DataManager.Instance.AddTodolistPoint(M_Defines.M_TODOLISTSUBTYPE.WatchVideo); // 투두리스트 (광고 보기)
        AppManager.Instance.SetAnalytics(M_Defines.RETENTION_TYPE.VIEW_VIDEO, Common.Analytics_DailyRewardVideo);

        if (DataManager.Instance.player.DayCount == 6)
        {
            DataManager.Instance.player.DayCount++;
            SetUp();
        }
        else
        {
            // Here a count of seven or more resets to zero, so the cycle starts over after the
            // seventh claim, and the player data is also saved locally.
            if (DataManager.Instance.player.DayCount >= 7 ) DataManager.Instance.player.DayCount = 0;
            DataManager.Instance.player.GiftDay = TimeManager.Instance.NextDay();
            DataManager.Instance.player.isDailyCheck = true;
            DataManager.Instance.LocalSaveData();
            EndLayer();
        }
    }
    #endregion
}
