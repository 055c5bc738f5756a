using M_Defines;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Everything one player owns and has done: currencies, story progress, affection, items,
/// daily rewards, app contents and settings. DataManager keeps one in player and saves it with
/// JsonUtility, which writes public fields only. Dictionaries and DateTime values are not written,
/// so DataToJson and TimeToString copy them into the save lists and strings first, and
/// JsonToData and TimeParse copy them back after loading.
/// </summary>
[System.Serializable]
public class PlayerData
{
    #region Profile

    public string _lastName = string.Empty;
    public string _Name = string.Empty;

    /// <summary>
    /// Surname and given name written together, e.g. "김" and "민지" give "김민지". Stories replace
    /// "FullName" with it. Empty until SetName is called.
    /// </summary>
    public string FullName
    {
        get { return string.Concat(_lastName, _Name); }
    }

    /// <summary>
    /// The given name only. Stories replace "UserName" (and SNS comments "Name") with it.
    /// </summary>
    public string Name
    {
        get { return _Name ?? string.Empty; }
    }

    public M_LOGINTYPE LoginType = M_LOGINTYPE.NONE;
    public string CouponID = string.Empty;

    /// <summary>
    /// True until the first Login has set up the timers and opened the prologue.
    /// </summary>
    public bool isFirst = true;
    public bool isReview = false;

    #endregion

    #region Currency

    public int Gold = 0;
    public int Message = 0;

    /// <summary>
    /// Charge in percent. It refills by one every Common.BATTERY_CHARGE_TIME minutes up to
    /// Common.MAX_BATTERY_VALUE; bought charge may lift it above the maximum.
    /// </summary>
    public int Battery = Common.MAX_BATTERY_VALUE;

    #endregion

    #region Daily

    public int DayCount = 0;
    public bool isDailyCheck = false;
    public int GiftCount = 0;
    public int FreeADVideoCount = 0;
    public int ViewHeartADVideoCount = 0;

    #endregion

    #region Story

    /// <summary>
    /// 0 before the route branch, 1 for route A, 2 for route B.
    /// </summary>
    public int StorySplitType = 0;
    public string NextTalkKey = string.Empty;
    public string EndingChar = string.Empty;
    public bool isEndingSuccess = false;

    public List<string> OpenStorykeys = new List<string>();
    public List<string> listStorykeys = new List<string>();
    public List<string> listHistoryStory = new List<string>();
    public List<string> ChoiceStoryIndex = new List<string>();
    public List<string> ChoiceStoryIndexHistory = new List<string>();
    public List<string> BeforeEndingkey = new List<string>();
    public List<string> listEndingChar = new List<string>();
    public List<string> listSpecialTalk = new List<string>();
    public List<string> listEndSpecialTalk = new List<string>();
    public List<string> listTimeEndSpecialTalk = new List<string>();
    public List<string> listSaveSpecialTalk = new List<string>();
    public List<string> listReadNoticeIcon = new List<string>();
    public List<string> dicTalkListkey = new List<string>();
    public List<string> TelAddresslist = new List<string>();

    /// <summary>
    /// Affection per boy (characters 1 to 4): from choices on route A/none, from calls, and from
    /// choices on route B.
    /// </summary>
    public int[] CharPoints = new int[4];
    public int[] CharCallPoints = new int[4];
    public int[] CharVarPoints = new int[4];

    /// <summary>
    /// The loaded table rows of the open stories. They are rebuilt from OpenStorykeys on login
    /// and are not saved.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, MainStoryTable> curStorydatas = new Dictionary<string, MainStoryTable>();

    #endregion

    #region Contents

    public List<string> listItemkeys = new List<string>();
    public List<string> listEquipitemkeys = new List<string>();
    public List<string> listInappkeys = new List<string>();
    public List<string> listGallerykey = new List<string>();
    public List<string> listSNS = new List<string>();
    public List<string> listLikeSNS = new List<string>();
    public List<string> listRecommandSNS = new List<string>();
    public List<string> listOpenPush = new List<string>();
    public List<string> listReadPush = new List<string>();
    public List<string> listOpenPopup = new List<string>();
    public List<string> listReadPopup = new List<string>();
    public List<string> listTimeEvent = new List<string>();
    public List<int> listCheckTutorial = new List<int>();

    /// <summary>
    /// One flag per M_EVENT_TYPE: the share or follow reward was paid.
    /// </summary>
    public bool[] isEventCheckArray = new bool[(int)M_EVENT_TYPE.MAX];

    /// <summary>
    /// One flag per ShareGroupPopup.SHARE_TYPE (youtube, instagram, facebook, twitter).
    /// </summary>
    public bool[] arrShare = new bool[4];

    [System.NonSerialized]
    public Dictionary<string, List<string>> dicOpenContent = new Dictionary<string, List<string>>();
    [System.NonSerialized]
    public Dictionary<string, int> dicReadStory = new Dictionary<string, int>();
    [System.NonSerialized]
    public Dictionary<string, int> dicContentUpdate = new Dictionary<string, int>();
    [System.NonSerialized]
    public Dictionary<string, string> dicDirectListkey = new Dictionary<string, string>();
    [System.NonSerialized]
    public Dictionary<string, string> dicTalkMemberKey = new Dictionary<string, string>();
    [System.NonSerialized]
    public Dictionary<string, string> dicMemoryConnectStory = new Dictionary<string, string>();
    [System.NonSerialized]
    public Dictionary<string, string> dicOpenCalllist = new Dictionary<string, string>();
    [System.NonSerialized]
    public Dictionary<string, int> CallTimelist = new Dictionary<string, int>();
    [System.NonSerialized]
    public Dictionary<string, int> DailyMissionValue = new Dictionary<string, int>();
    [System.NonSerialized]
    public Dictionary<string, bool> DailyMissionCheck = new Dictionary<string, bool>();
    [System.NonSerialized]
    public Dictionary<string, int> TodolistValue = new Dictionary<string, int>();
    [System.NonSerialized]
    public Dictionary<string, bool> TodolistCheck = new Dictionary<string, bool>();

    #endregion

    #region Setting

    public float BGMSound = 1.0f;
    public float EffectSound = 1.0f;
    public float VoiceSound = 1.0f;
    public bool isVibration = true;
    public bool isVoice = false;
    public int phonebell = 0;
    public bool CharacterEnable = true;
    public bool WaitRoomProfileEnable = true;
    public string MainBackground = "3_bg";
    public bool isFullScreenBg = false;
    public bool BaseBackground = false;

    #endregion

    #region Time

    [System.NonSerialized]
    public DateTime LoginTime;
    [System.NonSerialized]
    public DateTime NextTalkTime;
    [System.NonSerialized]
    public DateTime SpecialTalkLimitTime;
    [System.NonSerialized]
    public DateTime GiftDay;
    [System.NonSerialized]
    public DateTime GiftTime;
    [System.NonSerialized]
    public DateTime BatteryChargeTime;

    public string strLoginTime = string.Empty;
    public string strNextTalkTime = string.Empty;
    public string strSpecialTalkLimitTime = string.Empty;
    public string strGiftDay = string.Empty;
    public string strGiftTime = string.Empty;
    public string strBatteryChargeTime = string.Empty;

    #endregion

    #region Save lists

    // The dictionaries above as JsonUtility can write them: keys and values at the same index.
    public List<string> saveOpenContentType = new List<string>();
    public List<string> saveOpenContentKey = new List<string>();
    public List<string> saveReadStoryKey = new List<string>();
    public List<int> saveReadStoryValue = new List<int>();
    public List<string> saveContentUpdateKey = new List<string>();
    public List<int> saveContentUpdateValue = new List<int>();
    public List<string> saveDirectListKey = new List<string>();
    public List<string> saveDirectListValue = new List<string>();
    public List<string> saveTalkMemberKey = new List<string>();
    public List<string> saveTalkMemberValue = new List<string>();
    public List<string> saveMemoryConnectKey = new List<string>();
    public List<string> saveMemoryConnectValue = new List<string>();
    public List<string> saveOpenCallKey = new List<string>();
    public List<string> saveOpenCallValue = new List<string>();
    public List<string> saveCallTimeKey = new List<string>();
    public List<int> saveCallTimeValue = new List<int>();
    public List<string> saveDailyMissionKey = new List<string>();
    public List<int> saveDailyMissionValue = new List<int>();
    public List<string> saveDailyMissionCheckKey = new List<string>();
    public List<bool> saveDailyMissionCheckValue = new List<bool>();
    public List<string> saveTodolistKey = new List<string>();
    public List<int> saveTodolistValue = new List<int>();
    public List<string> saveTodolistCheckKey = new List<string>();
    public List<bool> saveTodolistCheckValue = new List<bool>();

    #endregion

    public PlayerData()
    {
    }

    #region Name

    public void SetName(string lastName, string name)
    {
        _lastName = lastName;
        _Name = name;
    }

    #endregion

    #region Value

    /// <summary>
    /// Adds value (negative to spend) to GOLD, MESSAGE or STAMINA; other kinds are not held here.
    /// Nothing goes below zero. Spending a full battery starts its charge timer now.
    /// </summary>
    public void UpdateValue(M_DATA type, int value)
    {
        switch (type)
        {
            case M_DATA.GOLD:
                Gold = Math.Max(0, Gold + value);
                break;
            case M_DATA.MESSAGE:
                Message = Math.Max(0, Message + value);
                break;
            case M_DATA.STAMINA:
                // Charge earned so far is counted before the change, so it is not lost or doubled.
                bool isCharging = CheckBatteryCharge();
                Battery = Math.Max(0, Battery + value);
                if (!isCharging && Battery < Common.MAX_BATTERY_VALUE)
                {
                    BatteryChargeTime = MonoSingleton<TimeManager>.Instance.Now;
                }
                break;
        }
    }

    public void AddViewADVideoCount()
    {
        FreeADVideoCount = Math.Min(FreeADVideoCount + 1, Common.MAX_DAILY_SHOW_AD);
    }

    public void AddViewHeartADVideoCount()
    {
        ViewHeartADVideoCount = Math.Min(ViewHeartADVideoCount + 1, Common.MAX_VIEW_HEART_VIDEO_AD);
    }

    #endregion

    #region Battery

    TimeSpan BatteryChargeSpan
    {
        get { return TimeSpan.FromMinutes(Common.BATTERY_CHARGE_TIME); }
    }

    /// <summary>
    /// Adds the charge earned since BatteryChargeTime, one per BATTERY_CHARGE_TIME minutes, and
    /// moves BatteryChargeTime on by the whole steps used. Returns true while the battery is still
    /// below MAX_BATTERY_VALUE (charging), false once it is full.
    /// </summary>
    public bool CheckBatteryCharge()
    {
        DateTime now = MonoSingleton<TimeManager>.Instance.Now;
        if (Battery >= Common.MAX_BATTERY_VALUE)
        {
            BatteryChargeTime = now;
            return false;
        }

        // A charge time ahead of now (the clock was moved back) restarts the step from now.
        if (BatteryChargeTime > now)
        {
            BatteryChargeTime = now;
        }

        long steps = (now - BatteryChargeTime).Ticks / BatteryChargeSpan.Ticks;
        if (steps > 0)
        {
            long charged = Math.Min((long)Battery + steps, Common.MAX_BATTERY_VALUE);
            Battery = (int)charged;
            BatteryChargeTime = BatteryChargeTime.AddTicks(steps * BatteryChargeSpan.Ticks);
        }

        if (Battery >= Common.MAX_BATTERY_VALUE)
        {
            BatteryChargeTime = now;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Time left until the next point of charge as "mm:ss" ("00:00" when full).
    /// </summary>
    public string GetBatteryChageTimeToString()
    {
        TimeSpan remain = TimeSpan.Zero;
        if (Battery < Common.MAX_BATTERY_VALUE)
        {
            remain = BatteryChargeTime + BatteryChargeSpan - MonoSingleton<TimeManager>.Instance.Now;
            if (remain.Ticks < 0)
            {
                remain = TimeSpan.Zero;
            }
            else if (remain > BatteryChargeSpan)
            {
                remain = BatteryChargeSpan;
            }
        }
        return M_Function.GetTimeToString(remain);
    }

    #endregion

    #region Contents

    /// <summary>
    /// Records key as opened under its table type name (typeof(T).ToString()), once.
    /// </summary>
    public void OpenContent(string type, string key)
    {
        if (!dicOpenContent.ContainsKey(type))
        {
            dicOpenContent.Add(type, new List<string>());
        }
        if (!dicOpenContent[type].Contains(key))
        {
            dicOpenContent[type].Add(key);
        }
    }

    #endregion

    #region Save

    /// <summary>
    /// Copies the dictionaries into the save lists. Call before JsonUtility.ToJson.
    /// </summary>
    public void DataToJson()
    {
        saveOpenContentType.Clear();
        saveOpenContentKey.Clear();
        if (dicOpenContent != null)
        {
            foreach (KeyValuePair<string, List<string>> item in dicOpenContent)
            {
                if (item.Value == null)
                {
                    continue;
                }
                for (int i = 0; i < item.Value.Count; i++)
                {
                    saveOpenContentType.Add(item.Key);
                    saveOpenContentKey.Add(item.Value[i]);
                }
            }
        }

        ToList(dicReadStory, saveReadStoryKey, saveReadStoryValue);
        ToList(dicContentUpdate, saveContentUpdateKey, saveContentUpdateValue);
        ToList(dicDirectListkey, saveDirectListKey, saveDirectListValue);
        ToList(dicTalkMemberKey, saveTalkMemberKey, saveTalkMemberValue);
        ToList(dicMemoryConnectStory, saveMemoryConnectKey, saveMemoryConnectValue);
        ToList(dicOpenCalllist, saveOpenCallKey, saveOpenCallValue);
        ToList(CallTimelist, saveCallTimeKey, saveCallTimeValue);
        ToList(DailyMissionValue, saveDailyMissionKey, saveDailyMissionValue);
        ToList(TodolistValue, saveTodolistKey, saveTodolistValue);
        ToList(DailyMissionCheck, saveDailyMissionCheckKey, saveDailyMissionCheckValue);
        ToList(TodolistCheck, saveTodolistCheckKey, saveTodolistCheckValue);
    }

    /// <summary>
    /// Rebuilds the dictionaries from the save lists. Call after JsonUtility.FromJson.
    /// </summary>
    public void JsonToData()
    {
        dicOpenContent = new Dictionary<string, List<string>>();
        if (saveOpenContentType != null && saveOpenContentKey != null)
        {
            for (int i = 0; i < saveOpenContentType.Count && i < saveOpenContentKey.Count; i++)
            {
                OpenContent(saveOpenContentType[i], saveOpenContentKey[i]);
            }
        }

        dicReadStory = ToDictionary(saveReadStoryKey, saveReadStoryValue);
        dicContentUpdate = ToDictionary(saveContentUpdateKey, saveContentUpdateValue);
        dicDirectListkey = ToDictionary(saveDirectListKey, saveDirectListValue);
        dicTalkMemberKey = ToDictionary(saveTalkMemberKey, saveTalkMemberValue);
        dicMemoryConnectStory = ToDictionary(saveMemoryConnectKey, saveMemoryConnectValue);
        dicOpenCalllist = ToDictionary(saveOpenCallKey, saveOpenCallValue);
        CallTimelist = ToDictionary(saveCallTimeKey, saveCallTimeValue);
        DailyMissionValue = ToDictionary(saveDailyMissionKey, saveDailyMissionValue);
        TodolistValue = ToDictionary(saveTodolistKey, saveTodolistValue);

        DailyMissionCheck = ToDictionary(saveDailyMissionCheckKey, saveDailyMissionCheckValue);
        TodolistCheck = ToDictionary(saveTodolistCheckKey, saveTodolistCheckValue);

        if (curStorydatas == null)
        {
            curStorydatas = new Dictionary<string, MainStoryTable>();
        }
    }

    /// <summary>
    /// Writes the DateTime values into their strings. Call before JsonUtility.ToJson.
    /// </summary>
    public void TimeToString()
    {
        strLoginTime = ToTimeString(LoginTime);
        strNextTalkTime = ToTimeString(NextTalkTime);
        strSpecialTalkLimitTime = ToTimeString(SpecialTalkLimitTime);
        strGiftDay = ToTimeString(GiftDay);
        strGiftTime = ToTimeString(GiftTime);
        strBatteryChargeTime = ToTimeString(BatteryChargeTime);
    }

    /// <summary>
    /// Reads the DateTime values back from their strings. An empty string (a new player) leaves
    /// the value as it is.
    /// </summary>
    public void TimeParse()
    {
        LoginTime = ParseTime(strLoginTime, LoginTime);
        NextTalkTime = ParseTime(strNextTalkTime, NextTalkTime);
        SpecialTalkLimitTime = ParseTime(strSpecialTalkLimitTime, SpecialTalkLimitTime);
        GiftDay = ParseTime(strGiftDay, GiftDay);
        GiftTime = ParseTime(strGiftTime, GiftTime);
        BatteryChargeTime = ParseTime(strBatteryChargeTime, BatteryChargeTime);
    }

    static string ToTimeString(DateTime dt)
    {
        return dt.ToString("o", CultureInfo.InvariantCulture);
    }

    static DateTime ParseTime(string data, DateTime defaultValue)
    {
        if (string.IsNullOrEmpty(data))
        {
            return defaultValue;
        }
        DateTime dt;
        if (DateTime.TryParse(data, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt))
        {
            return dt;
        }
        return defaultValue;
    }

    static void ToList<T>(Dictionary<string, T> dic, List<string> keys, List<T> values)
    {
        keys.Clear();
        values.Clear();
        if (dic == null)
        {
            return;
        }
        foreach (KeyValuePair<string, T> item in dic)
        {
            keys.Add(item.Key);
            values.Add(item.Value);
        }
    }

    static Dictionary<string, T> ToDictionary<T>(List<string> keys, List<T> values)
    {
        Dictionary<string, T> dic = new Dictionary<string, T>();
        if (keys == null || values == null)
        {
            return dic;
        }
        for (int i = 0; i < keys.Count && i < values.Count; i++)
        {
            dic[keys[i]] = values[i];
        }
        return dic;
    }

    #endregion
}
