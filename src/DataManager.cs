/*
 * Central store for game tables and the player's saved progress, shared through the MonoSingleton
 * base. Tables are read into dictionaries keyed by type name, then looked up by row key through
 * GetContentsData. Story flow runs through three methods: SetOpenStoryKey registers a story as
 * open; UpdateStoryData unlocks the SNS, talk, diary, call and alarm rows tied to it and queues or
 * silently reads their pushes; SetEndStory marks it finished, awards pending points and opens its
 * NextKeys, either at once or after a talk timer. Saving turns the player into JSON, encodes it
 * with AESEncrypt256 and stores it in PlayerPrefs, and LateUpdate later uploads queued snapshots
 * to the cloud. The isFirstLosd and isForceOpen fields are shared flags that the restore and
 * forced-open paths set around calls to UpdateStoryData, so they must be reset once that work is
 * done.
 */
using M_Defines;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Being a MonoBehaviour-based singleton lets this class run coroutines and LateUpdate, and other
/// code reaches it through DataManager.Instance or MonoSingleton&lt;DataManager&gt;.Instance.
/// </summary>
public class DataManager : MonoSingleton<DataManager>
{
    #region Init
    /// <summary>
    /// Read once when the class is first used. It is the folder for the LocalTalk_ log files and
    /// for background.png.
    /// </summary>
    private static readonly string storypath = Application.persistentDataPath;

    /// <summary>
    /// Stored in PlayerPrefs as the enum member name. A missing key reads as NONE, and a stored
    /// string that is not a member name makes Enum.Parse throw.
    /// </summary>
    public M_LOGINTYPE LoginType
    {
        get
        {
            if (!PlayerPrefs.HasKey("LoginType"))
            {
                return M_LOGINTYPE.NONE;
            }
            return (M_LOGINTYPE)Enum.Parse(typeof(M_LOGINTYPE), PlayerPrefs.GetString("LoginType"));
        }
        set { PlayerPrefs.SetString("LoginType", value.ToString()); }
    }

    /// <summary>
    /// Stored in PlayerPrefs as 0 or 1. A missing key reads as 0 through PlayerPrefs.GetInt, so it
    /// starts as false.
    /// </summary>
    public bool isPrivacy
    {
        get
        {
            return PlayerPrefs.GetInt("isPrivacy") == 0 ? false : true;
        }
        set { PlayerPrefs.SetInt("isPrivacy", value == false ? 0 : 1); }
    }

    /// <summary>
    /// The whole saved state. It stays null until LocalLoadData or CloudLoadData assigns it, and
    /// most methods below use it without a null check, so they must not run before a load.
    /// </summary>
    public PlayerData player;
    /// <summary>
    /// Maps a story key to its rows. Rows come from LoadStoryTable when the XML can be read
    /// locally, or from IELoadXml after a queued download finishes.
    /// </summary>
    public Dictionary<string, List<StoryTable>> dicStory = new Dictionary<string, List<StoryTable>>();
    /// <summary>
    /// Keyed by CharacterTable.key. The code below looks characters up by the keys "0" to "4", and
    /// AcceptCharterPoint maps saved point index i to key i+1.
    /// </summary>
    public Dictionary<string, MTable> dicChar = new Dictionary<string, MTable>();
    public Dictionary<string, MTable> dicCharPos = new Dictionary<string, MTable>();
    /// <summary>
    /// Maps typeof(T).ToString() to a row dictionary keyed by row key. Both LoadContents and
    /// LoadStoryContents fill this dictionary.
    /// </summary>
    public Dictionary<string, Dictionary<string, MTable>> dicContents = new Dictionary<string, Dictionary<string, MTable>>();
    /// <summary>
    /// GetContentsData falls back to this dictionary when dicContents has no entry for a type name.
    /// LoadStoryContents clears it.
    /// </summary>
    public Dictionary<string, Dictionary<string, MTable>> dicStoryContents = new Dictionary<string, Dictionary<string, MTable>>();
    /// <summary>
    /// In-memory recommendation feed. LoadRecommand rebuilds it from the saved strings in
    /// player.listRecommandSNS, and UpdateStoryData appends new rows that pass its duplicate check.
    /// </summary>
    public List<SNSRecommandTable> listSNSRecommandList = new List<SNSRecommandTable>();
    /// <summary>
    /// Queue of encoded save snapshots waiting for upload. LateUpdate sends only the last one and
    /// then drops them all.
    /// </summary>
    public List<string> listCloudData = new List<string>();

    /// <summary>
    /// Reading cursor used by GetCurStory. curStoryIndex is the next row to return, not the row
    /// last shown.
    /// </summary>
    public string curStoryKey = string.Empty;
    public int curStoryIndex;
    /// <summary>
    /// Set to STEP_1_UPDATE or STEP_2_UPDATE by UpdateStoryData when EndStory or EndStory_2 is
    /// opened.
    /// </summary>
    public M_ENDINGTYPE Endingtype;

    /// <summary>
    /// True while saved progress is being replayed (AcceptCharterPoint, LoadOpenStory,
    /// ResetCurStory). While it is set, UpdateStoryData marks pushes read instead of opening them
    /// and skips loading story XML, and AddCharPoint still adds points after EndStory has finished.
    /// </summary>
    private bool isFirstLosd = false;
    /// <summary>
    /// True only while ForceOpenStory runs. UpdateStoryData then opens no pushes or popups, and
    /// call-list rows finish their own story at once.
    /// </summary>
    private bool isForceOpen = false;

    /// <summary>
    /// LocalSaveData does nothing while this is false. Initalize clears it and Login sets it.
    /// </summary>
    public bool isLogin { get; set; }

    /// <summary>
    /// StoryAddPoint, StoryAddPointSkip and StoryCharTarget together hold a pending point award.
    /// SetEndStory applies it only when the points are positive, the target is set and the skip
    /// flag is true, and then clears the points and the target.
    /// </summary>
    public int StoryAddPoint;
    public bool StoryAddPointSkip;
    /// <summary>
    /// Set to true after SetEndStory has shown the point-award effect.
    /// </summary>
    public bool isEndStoryEffect;
    public bool isGalleryUpdate = false;
    /// <summary>
    /// Seconds gathered by LateUpdate while a snapshot waits for upload.
    /// </summary>
    public float CloudDataSave = 0;
    /// <summary>
    /// Set to true when CheckSpecialTalkTime ends a special talk because its time ran out.
    /// </summary>
    public bool isTimeEndSpecialTalk = false;
    public string StoryCharTarget = string.Empty;

    /// <summary>
    /// Makes sure only one IELoadStory loop drains the download queue at a time.
    /// </summary>
    private bool isStoryLoading = false;
    /// <summary>
    /// listLoadStory (URLs) and listLoadStorykey (story keys) are parallel FIFO queues. Entry 0 of
    /// each belongs to the same download, because IELoadXml removes the key at the head when a
    /// download completes and IELoadStory then removes the URL at the head.
    /// </summary>
    public List<string> listLoadStory = new List<string>();
    public List<string> listLoadStorykey = new List<string>();
    /// <summary>
    /// Decides whether an SNS recommendation opens a push. SetOpenStoryKey and LoadOpenStory set it
    /// to true. UpdateStoryData clears it once it opens an SNS post push, so a recommendation
    /// handled later in the same pass is marked read instead.
    /// </summary>
    private bool isSNSRecommandPush = false;
    /// <summary>
    /// Time of the last save. It starts at construction time, so a non-forced LocalSaveData within
    /// 5 seconds of that is skipped as well.
    /// </summary>
    private DateTime SaveTime = DateTime.Now;

    /// <summary>
    /// Waits until the cloud service reports a login and about 1.5 seconds have gathered, then
    /// uploads only the newest snapshot and clears the queue. For example, three saves queued in
    /// quick succession produce a single upload of the third.
    /// </summary>
    private void LateUpdate()
    {
        if (listCloudData.Count > 0)
        {
            // The timer does not advance while the cloud is logged out, so queued snapshots wait
            // rather than being dropped.
            if (!VelmeFen.Singleton<CloudSaveManager>.Instance.IsLogin())
            {
                return;
            }

            CloudDataSave += Time.smoothDeltaTime;
            if (CloudDataSave > 1.5f)
            {
                VelmeFen.Singleton<CloudSaveManager>.Instance.Save(listCloudData[listCloudData.Count - 1]);
                listCloudData.Clear();
                CloudDataSave = 0;
            }
        }
    }

    #endregion

    #region LoadFunction

    /// <summary>
    /// The order matters. LoadContents clears dicContents, which LoadStoryContents also fills, and
    /// LoadStoryContents builds the phone lookups from the CallListTable and TelAddressTable it has
    /// just added.
    /// </summary>
    public void LoadXMLFiles()
    {
        LoadCharInfo();
        LoadContents();
        LoadStoryContents();
    }

    /// <summary>
    /// Runs only while IsInit is false. It logs the player out before loading the tables and then
    /// lets the base class finish initialising.
    /// </summary>
    public override void Initalize()
    {
        if (IsInit)
        {
            return;
        }
        isLogin = false;
        LoadXMLFiles();
        base.Initalize();
    }

    /// <summary>
    /// Starts an asynchronous download through XmlParser.ReadFromUrl. The callback receives
    /// List&lt;T&gt;, which resolves to the generic IELoadXml overload, and that overload merges
    /// the rows into the matching dictionary.
    /// </summary>
    void LoadXmlFile<T>(string filepath) where T : MTable,new()
    {
        StartCoroutine(XmlParser.ReadFromUrl<T>(filepath, (List<T> data) => IELoadXml(data)));
    }

    /// <summary>
    /// The filepath argument is not used here. The caller must already have appended the URL and
    /// key to listLoadStory and listLoadStorykey, and this call only starts draining those queues.
    /// </summary>
    void LoadXmlFile(string filepath)
    {
        StartCoroutine(IELoadStory());
    }


    /// <summary>
    /// Drains the download queue one URL at a time, waiting for each download before starting the
    /// next, with the loading effect shown. A second call made while a loop is running returns at
    /// once, and the running loop still picks up URLs appended later because it checks Count on
    /// every pass.
    /// </summary>
    IEnumerator IELoadStory()
    {
        if (isStoryLoading)
        {
            yield break;
        }

        AppManager.Instance.ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0);
        isStoryLoading = true;
        while (listLoadStory.Count > 0)
        {
            // The URL is removed only after its download finishes, so LoadStoryTable sees it as
            // pending and does not queue it a second time.
            yield return StartCoroutine(XmlParser.ReadFromUrl<StoryTable>(listLoadStory[0], (List<StoryTable> data) => IELoadXml(data)));
            listLoadStory.RemoveAt(0);
        }
        isStoryLoading = false;
        AppManager.Instance.CloseFxLoading();
    }

    /// <summary>
    /// Stores downloaded rows under the key at the head of listLoadStorykey and replaces any rows
    /// already held. The queue must not be empty when this runs.
    /// </summary>
    public void IELoadXml(List<StoryTable> datas)
    {
        string key = listLoadStorykey[0];
        if (dicStory.ContainsKey(key))
        {
            dicStory[key] = datas;
        }
        else
        {
            dicStory.Add(key, datas);
        }
        listLoadStorykey.RemoveAt(0);
    }

    /// <summary>
    /// Calls Setup on each row and stores it by key: character rows go to dicChar, position rows to
    /// dicCharPos, and every other type to the dictionary GetContentsData&lt;T&gt;() returns, which
    /// must already exist. A repeated key replaces the earlier row, so the last row with a given
    /// key wins.
    /// </summary>
    public void IELoadXml<T>(List<T> datas) where T : MTable
    {
        if (typeof(T) == typeof(CharacterTable))
        {
            for (var i = 0; i < datas.Count; i++)
            {
                datas[i].Setup();

                if (!dicChar.ContainsKey(datas[i].key))
                {
                    dicChar.Add(datas[i].key, datas[i]);
                }
                else
                {
                    dicChar[datas[i].key] = datas[i];
                }
            }
            return;
        }
        

        if (typeof(T) == typeof(CharacterPostion))
        {
            for (var i = 0; i < datas.Count; i++)
            {
                datas[i].Setup();

                if (!dicCharPos.ContainsKey(datas[i].key))
                {
                    dicCharPos.Add(datas[i].key, datas[i]);
                }
                else
                {
                    dicCharPos[datas[i].key] = datas[i];
                }
            }
            return;
        }

        Dictionary<string, MTable> tmpDataload = GetContentsData<T>();
        for (var i = 0; i < datas.Count; i++)
        {
            datas[i].Setup();
            if (!tmpDataload.ContainsKey(datas[i].key))
            {
                tmpDataload.Add(datas[i].key, datas[i]);
            }
            else
            {
                tmpDataload[datas[i].key] = datas[i];
            }
        }
    }

    /// <summary>
    /// dicChar is cleared first but replaced only when the new table has rows, so an empty table
    /// leaves it empty. dicCharPos is not cleared, so it keeps its old rows when the new position
    /// table is empty.
    /// </summary>
    public void LoadCharInfo()
    {
        dicChar.Clear();
        Dictionary<string, MTable> tempDatas = M_Function.GetDictionaryTable<CharacterTable>(Common.TABLE_CHARACTER);
        if (tempDatas.Count > 0)
        {
            dicChar = tempDatas;
        }
        tempDatas = M_Function.GetDictionaryTable<CharacterPostion>(Common.TABLE_CHARACTER_POS);
        if (tempDatas.Count > 0)
        {
            dicCharPos = tempDatas;
        }
    }

    public void LoadContents()
    {
        // Clearing the inner dictionaries also empties them for any caller still holding a
        // reference to one.
        foreach (KeyValuePair<string, Dictionary<string, MTable>> dic in dicContents)
        {
            dic.Value.Clear();
        }
        dicContents.Clear();

        // Each table is registered only when it has rows. An empty table leaves its type name
        // absent, and GetContentsData<T>() then returns null for it.
        Dictionary<string, MTable> table = M_Function.GetDictionaryTable<DailyGiftTable>(Common.TABLE_DAILYGIFT);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(DailyGiftTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<ItemTable>(Common.TABLE_ITEM);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(ItemTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<InappTable>(Common.TABLE_INAPP);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(InappTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<TodolistTable>(Common.TABLE_TODOLIST);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(TodolistTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<DailycheckTable>(Common.TABLE_DAILYCHECK);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(DailycheckTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<AlramTable>(Common.TABLE_ALRAM);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(AlramTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<PushTable>(Common.TABLE_PUSH);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(PushTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<ItemSetTable>(Common.TABLE_ITEMSET);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(ItemSetTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<OtherItemTable>(Common.TABLE_ITEMOTHER);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(OtherItemTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<LovemeterTable>(Common.TABLE_LOVEMETER);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(LovemeterTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<EmoticonTable>(Common.TABLE_EMOTICON);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(EmoticonTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<CouponTable>(Common.TABLE_COUPON);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(CouponTable).ToString(), table);
        }
    }

    /// <summary>
    /// Clears dicStoryContents but registers its tables in dicContents. Dictionary.Add throws on a
    /// type name that is already present, so this method relies on LoadContents having cleared
    /// dicContents just before, as LoadXMLFiles does.
    /// </summary>
    public void LoadStoryContents()
    {
        foreach (KeyValuePair<string, Dictionary<string, MTable>> dic in dicStoryContents)
        {
            dic.Value.Clear();
        }
        dicStoryContents.Clear();

        Dictionary<string, MTable> table = M_Function.GetDictionaryTable<MainStoryTable>(Common.TABLE_MAINSTORY);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(MainStoryTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<TalkTable>(Common.TABLE_TALK);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(TalkTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<TalkMemberTable>(Common.TABLE_TALKMEMBER);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(TalkMemberTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<SNSTable>(Common.TABLE_SNS);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(SNSTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<SNSRecommandTable>(Common.TABLE_SNSRECOMMAND);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(SNSRecommandTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<DiaryTable>(Common.TABLE_DIARY);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(DiaryTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<CoverTable>(Common.TABLE_COVER);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(CoverTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<CallListTable>(Common.TABLE_CALLLIST);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(CallListTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<MissedCallTable>(Common.TABLE_MISSEDCALLLIST);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(MissedCallTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<TelAddressTable>(Common.TABLE_TELADDRESS);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(TelAddressTable).ToString(), table);
        }
        table = M_Function.GetDictionaryTable<GalleryTable>(Common.TABLE_GALLERY);
        if (table.Count > 0)
        {
            dicContents.Add(typeof(GalleryTable).ToString(), table);
        }

        // Builds dicCallkey and dicPhoneNum from the call and address tables added above.
        // isTelNumber, GetTelStory and GetTelTimeStory need both dictionaries.
        SetCallShortList();
        SetPhoneNum();
    }

    /// <summary>
    /// The list follows dicChar's enumeration order. A row that is not a CharacterTable becomes a
    /// null entry through the as cast.
    /// </summary>
    public List<CharacterTable> GetCharacterlist()
    {
        List<CharacterTable> list = new List<CharacterTable>();
        foreach (MTable item in dicChar.Values)
        {
            list.Add(item as CharacterTable);
        }

        return list;
    }

    /// <summary>
    /// Returns null in two cases: an empty key only logs a warning, and an unknown key is reported
    /// through AppManager.Error. Callers such as GetCharacterProfileimg and AddCharPoint use the
    /// result without a null check.
    /// </summary>
    public CharacterTable GetCharacterInfo(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            Debug.LogWarning("캐릭터 정보가 없습니다. : " + key);
            return null;
        }

        if (dicChar.ContainsKey(key))
        {
            return dicChar[key] as CharacterTable;
        }

        AppManager.Instance.Error("캐릭터 정보가 없습니다. : " + key);
        return null;
    }

    /// <summary>
    /// Unlike GetCharacterInfo, an empty key here is reported through AppManager.Error as well.
    /// </summary>
    public CharacterPostion GetCharacterPos(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            AppManager.Instance.Error("캐릭터 위치정보가 없습니다. : " + key);
            return null;
        }

        if (dicCharPos.ContainsKey(key))
        {
            return dicCharPos[key] as CharacterPostion;
        }

        AppManager.Instance.Error("캐릭터 위치정보가 없습니다. : " + key);
        return null;
    }

    /// <summary>
    /// For character "0" while player.CharacterEnable is false, "_0" is appended to SmallProfileimg
    /// to pick an alternate image. Every other case returns SmallProfileimg unchanged.
    /// </summary>
    public string GetCharacterProfileimg(string key)
    {
        CharacterTable character = GetCharacterInfo(key);
        if (!player.CharacterEnable && character.key.Equals("0"))
        {
            return character.SmallProfileimg + "_0";
        }
        return character.SmallProfileimg;
    }

    /// <summary>
    /// Under the same condition as GetCharacterProfileimg, an empty string means no prefab is
    /// shown.
    /// </summary>
    public string GetCharacterPrefabs(string key)
    {
        CharacterTable character = GetCharacterInfo(key);
        if (!player.CharacterEnable && character.key.Equals("0"))
        {
            return string.Empty;
        }
        return character.prefabfile;
    }

    /// <summary>
    /// Builds the list of stories that must finish before the final ending. It adds the route's own
    /// entry for split 1 or 2, and when ishappy is set it adds each character's BeforeEndingStory
    /// whose GetPointPer() is at least 1. For example, split 2 with two characters at full points
    /// gives three keys. The same list object is stored in the player and returned.
    /// </summary>
    public List<string> GetBeforeEndingStory(bool ishappy = true)
    {
        List<string> tmp = new List<string>();
        if (player.StorySplitType == 1)
        {
            tmp.Add("A_endbefore_sera");
        }
        else if (player.StorySplitType == 2)
        {
            tmp.Add("B_endbefore_sera");
        }

        if (ishappy)
        {
            List<CharacterTable> listChar = GetCharacterlist();
            for (int i = 0; i < listChar.Count; i++)
            {
                if (!string.IsNullOrEmpty(listChar[i].BeforeEndingStory))
                {
                    float per = listChar[i].GetPointPer();
                    if (per >= 1)
                    {
                        tmp.Add(listChar[i].BeforeEndingStory);
                    }
                }
            }
        }
        SetBeforeEndStory(tmp);
        return tmp;
    }

    public void SetBeforeEndStory(List<string> list)
    {
        player.BeforeEndingkey = list;
    }

    /// <summary>
    /// Called by SetEndStory for every finished key. It removes the key and opens EndStory_2 once
    /// the list becomes empty. For example, with two keys left, finishing the first returns false
    /// and finishing the second opens EndStory_2 and returns true. A key not in the list changes
    /// nothing and returns false.
    /// </summary>
    public bool isNextEndingStory(string Removekey)
    {
        if (player.BeforeEndingkey.Count > 0)
        {
            player.BeforeEndingkey.Remove(Removekey);
            if (player.BeforeEndingkey.Count > 0)
            {
                return false;
            }
            SetOpenStoryKey("EndStory_2");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds each character's live points from the three saved arrays, with isFirstLosd set so
    /// AddCharPoint works even after EndStory. Array index i maps to character key i+1, so index 0
    /// feeds character "1".
    /// </summary>
    private void AcceptCharterPoint()
    {
        isFirstLosd = true;
        for (int i = 0; i < player.CharPoints.Length; i++)
        {
            string key = (i + 1).ToString();
            AddCharPoint(key, player.CharPoints[i] + player.CharVarPoints[i] + player.CharCallPoints[i]);
        }
        isFirstLosd = false;
    }

    /// <summary>
    /// key must parse as a 1-based character number; a non-numeric key logs and changes nothing.
    /// type 0 adds to CharPoints, 999 to CharCallPoints, and any other value to CharVarPoints. For
    /// example, type 2, key "3" and 5 points gives CharVarPoints[2] += 5. SetEndStory passes the
    /// split type here, so route points land in CharVarPoints, which ResetBranchPoint and
    /// ClearPoint(false) clear.
    /// </summary>
    public void AddChoicePoint(int type, string key, int point)
    {
        int target = 0;
        if (!int.TryParse(key, out target))
        {
            Debug.LogError("호감도 타겟이 없다");
            return;
        }

        if (type == 0)
        {
            player.CharPoints[target - 1] += point;
        }
        else if (type == 999)
        {
            player.CharCallPoints[target - 1] += point;
        }
        else
        {
            player.CharVarPoints[target - 1] += point;
        }
        AddCharPoint(key, point);
        AudioManager.Instance.CreateFX("lovepointup");
    }

    public void AddChoiceIndex(string id, int selectindex)
    {
        // Writes "id/selectindex" to both lists. The lookups below expect id to be built as "{row
        // index}_{story key}". ChoiceStoryIndex is cleared by EndingDataReset, but the history
        // list is not.
        player.ChoiceStoryIndex.Add(string.Format("{0}/{1}", id, selectindex));
        player.ChoiceStoryIndexHistory.Add(string.Format("{0}/{1}", id, selectindex));
    }

    public bool isChoiceIndex(string key, int id)
    {
        // Only selections 0, 1 and 2 are checked, so a stored higher selection index is not found.
        if (player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/0", id, key)))
        {
            return true;
        }
        else if (player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/1", id, key)))
        {
            return true;
        }
        else if (player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/2", id, key)))
        {
            return true;
        }
        return false;
    }

    public bool isChoiceIndexHistory(string key, int id)
    {
        // The same check against the history list, which survives an ending reset.
        if (player.ChoiceStoryIndexHistory.Contains(string.Format("{0}_{1}/0", id, key)))
        {
            return true;
        }
        else if (player.ChoiceStoryIndexHistory.Contains(string.Format("{0}_{1}/1", id, key)))
        {
            return true;
        }
        else if (player.ChoiceStoryIndexHistory.Contains(string.Format("{0}_{1}/2", id, key)))
        {
            return true;
        }
        return false;
    }

    public int GetChoiceIndex(string key, int id)
    {
        // Returns the number after the slash of the matching entry. Both a missing entry and an
        // unparsable one give 0, which looks the same as selection 0. For example, "5_E_02/2"
        // gives 2.
        if (player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/0", id, key)) ||
            player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/1", id, key)) ||
            player.ChoiceStoryIndex.Contains(string.Format("{0}_{1}/2", id, key)))
        {
            // FindLast takes the newest entry that starts with "{index}_{storyKey}/".
            string tmp = player.ChoiceStoryIndex.FindLast(item => item.StartsWith(string.Format("{0}_{1}/", id, key)));
            // Removing the "{index}_{key}/" prefix leaves only the selection digits for
            // int.TryParse.
            tmp = tmp.Replace(string.Format("{0}_{1}/", id, key), string.Empty);
            int point = 0;
            if (!int.TryParse(tmp, out point))
            {
                Debug.Log("NotFound ChoiceIndex : " + string.Format("{0}_{1}", id, key));
            }
            return point;
        }
        return 0;
    }

    public void DeleteChoiceIndex(string key)
    {
        // Removes only the first entry whose text contains key. Because this is a substring match,
        // a short key can also match entries of other stories whose keys contain it. FindIndex
        // returns -1 when nothing matches, which the range check below filters out.
        int tmpIndex = player.ChoiceStoryIndex.FindIndex(item => item.Contains(key));
        if (player.ChoiceStoryIndex.Count > tmpIndex && tmpIndex >= 0)
        {
            player.ChoiceStoryIndex.RemoveAt(tmpIndex);
        }
    }

    public void AddCharPoint(string key, int point)
    {
        // Once EndStory is finished, live points stop changing, except during the replay that
        // AcceptCharterPoint runs with isFirstLosd set.
        if (player.listStorykeys.Contains("EndStory") && !isFirstLosd)
        {
            return;
        }

        CharacterTable tmp = GetCharacterInfo(key);
        tmp.AddPoint(point);
    }

    public void LoadCharPoint()
    {
        List<CharacterTable> listChar = GetCharacterlist();
        // Saved index i is assigned to list position i+1, which skips dicChar's first enumerated
        // entry. Unlike AcceptCharterPoint, this overwrites the point instead of adding to it.
        for (int i = 0; i < player.CharPoints.Length; i++)
        {
            listChar[i + 1].point = (player.CharPoints[i] + player.CharVarPoints[i] + player.CharCallPoints[i]);
        }
    }

    /// <summary>
    /// CharVarPoints is always cleared, CharPoints only when isAll is true, and CharCallPoints is
    /// left as it is.
    /// </summary>
    public void ClearPoint(bool isAll)
    {
        for (int i = 0; i < player.CharPoints.Length; i++)
        {
            if (isAll)
            {
                player.CharPoints[i] = 0;
            }

            player.CharVarPoints[i] = 0;
        }
    }

    /// <summary>
    /// Restores the open flag and the owning story on call-list rows recorded in
    /// player.dicOpenCalllist, one row per frame. Keys with no table row are skipped after
    /// GetContentsData logs them.
    /// </summary>
    IEnumerator LoadContent()
    {
        if (player.dicOpenCalllist.Count > 0)
        {
            foreach (KeyValuePair<string, string> tmp in player.dicOpenCalllist)
            {
                CallListTable item = GetContentsData<CallListTable>(tmp.Key);
                if (item == null)
                {
                    continue;
                }
                item.isOpen = true;
                item.StoryTable = tmp.Value;
                yield return null;
            }
        }
    }

    IEnumerator LoadOpenStory()
    {
        // Finished stories are replayed with isFirstLosd set, so their content unlocks again
        // without pushes or XML loads, one story per frame.
        isFirstLosd = true;
        isSNSRecommandPush = true;
        if (player.listStorykeys.Count > 0)
        {
            for (int i = 0; i < player.listStorykeys.Count; i++)
            {
                UpdateStoryData(GetContentsData<MainStoryTable>(player.listStorykeys[i]));
                yield return null;
            }
        }
        isFirstLosd = false;

        // Open stories are re-registered and replayed with isFirstLosd cleared. Any push they
        // produce that was already read stays suppressed by OpenPush's check of listReadPush.
        if (player.OpenStorykeys.Count > 0)
        {
            for (int i = 0; i < player.OpenStorykeys.Count; i++)
            {
                if (string.IsNullOrEmpty(player.OpenStorykeys[i]))
                {
                    continue;
                }

                if (!player.curStorydatas.ContainsKey(player.OpenStorykeys[i]))
                {
                    player.curStorydatas.Add(player.OpenStorykeys[i], GetContentsData<MainStoryTable>(player.OpenStorykeys[i]));
                }
                UpdateStoryData(GetContentsData<MainStoryTable>(player.OpenStorykeys[i]));
            }
        }

        // Runs after the replay, so a talk timer or special-talk limit that expired while the app
        // was closed is handled now.
        CheckNextStory();
    }

    public void SetOpenStoryKey(string key, string curKey = "")
    {
        // Finished stories are never reopened. Otherwise the story is processed only when it is
        // missing from curStorydatas or from OpenStorykeys.
        if (player.listStorykeys.Contains(key))
        {
            return;
        }

        if (!player.curStorydatas.ContainsKey(key) || !player.OpenStorykeys.Contains(key))
        {
            isSNSRecommandPush = true;
            if (!player.curStorydatas.ContainsKey(key))
            {
                player.curStorydatas.Add(key, GetContentsData<MainStoryTable>(key));
            }

            // A key first registered while its row could not be found is looked up again here.
            if (player.curStorydatas[key] == null)
            {
                player.curStorydatas[key] = GetContentsData<MainStoryTable>(key);
            }

            if (!player.OpenStorykeys.Contains(key))
            {
                player.OpenStorykeys.Add(key);
            }

            // curKey records which story opened this one. UpdateStoryData reads it for the
            // Prologue and Success rules, and SetEndStory finishes that story as well when this
            // one finishes.
            player.curStorydatas[key].curStorykey = curKey;
            UpdateStoryData(player.curStorydatas[key]);
        }
    }

    /// <summary>
    /// Returns the open story keys whose MainStoryTable lists typeof(T).ToString() in TableNames.
    /// Empty keys, missing rows and rows without TableNames are skipped.
    /// </summary>
    public List<string> GetOpenStorykey<T>() where T : MTable
    {
        List<string> tmplist = new List<string>();
        for (int i = 0; i < player.OpenStorykeys.Count; i++)
        {
            if (string.IsNullOrEmpty(player.OpenStorykeys[i]))
            {
                continue;
            }

            MainStoryTable td = GetContentsData<MainStoryTable>(player.OpenStorykeys[i]);
            if (td == null)
            {
                continue;
            }
            if (td.TableNames == null)
            {
                continue;
            }
            if (td.TableNames.Contains(typeof(T).ToString()))
            {
                tmplist.Add(td.key);
            }
        }

        return tmplist;
    }

    public bool isOpenStorykey(string key)
    {
        if (player.OpenStorykeys.Contains(key))
        {
            return true;
        }
        return false;
    }

    void UpdateStoryData(MainStoryTable data)
    {
        // Keys with no row arrive here as null and are only logged.
        if (data == null)
        {
            Debug.LogError("UpdateStoryData is Null : ");
            return;
        }

        // Success ends the story: it finishes the route's normal ending and picks EndingChar from
        // the suffix of the story that opened it. Later checks win, so a curStorykey containing
        // both "_hs" and "_jh" gives "1".
        if (data.key == "Success")
        {
            if (player.StorySplitType == 1)
            {
                SetEndStory("A_ending_normal");
            }
            else if (player.StorySplitType == 2)
            {
                SetEndStory("B_ending_normal");
            }
            if (data.curStorykey.Contains("_hs"))
            {
                player.EndingChar = "3";
            }
            if (data.curStorykey.Contains("_jh"))
            {
                player.EndingChar = "1";
            }
            if (data.curStorykey.Contains("_ti"))
            {
                player.EndingChar = "2";
            }
            if (data.curStorykey.Contains("_hy"))
            {
                player.EndingChar = "4";
            }
            player.isEndingSuccess = true;
            return;
        }
        else if (data.key == "Branch" && !isFirstLosd && !isForceOpen)
        {
            // Branch unlocks no content. In live play, before a split is chosen, it queues the
            // turning-point popup.
            if (player.StorySplitType == StorySplitType.NONE)
            {
                AppManager.Instance.AddWaitPopup(Common.GOBJ_TURNINGPOINT_POPUP);
            }
            return;
        }
        else if (data.key == "EndStory")
        {
            // EndStory and EndStory_2 only set the ending step and unlock no tables.
            Endingtype = M_ENDINGTYPE.STEP_1_UPDATE;
            return;
        }
        else if (data.key == "EndStory_2")
        {
            Endingtype = M_ENDINGTYPE.STEP_2_UPDATE;
            return;
        }

        // Live openings fetch the story rows now, locally or through the download queue. During
        // replay the rows are loaded later on demand.
        if (!string.IsNullOrEmpty(data.curFilename) && !isFirstLosd)
        {
            LoadStoryTable(data.key, "XML/" + data.curFilename);
        }

        if (data.TableNames == null)
        {
            return;
        }

        // Each table name picks a handler for the row keys TableKeys lists under that name. Push
        // keys have the form "rowkey|PUSH_TYPE|…", and SortPush reads segment 1 as the PushTable
        // key.
        for (int i = 0; i < data.TableNames.Count; i++)
        {
            string tablename = data.TableNames[i];

            //SNS
            if (tablename.Equals(typeof(SNSTable).ToString()))
            {
                // Each SNS post is flagged new and opened. In live play, outside Prologue and
                // outside a forced open, its push is queued and isSNSRecommandPush is cleared.
                // Every other case marks the push read so it cannot appear later.
                foreach (string key in data.TableKeys[tablename])
                {
                    SNSTable tmpData = GetContentsData<SNSTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isNew = true;
                    OpenContents(tablename, key);
                    if (!isFirstLosd && !data.curStorykey.Equals("Prologue") && !isForceOpen)
                    {
                        OpenPush(tmpData.key + "|PUSH_SNS");
                        isSNSRecommandPush = false;
                    }
                    else if (data.curStorykey.Equals("Prologue"))
                    {
                        ReadPush(tmpData.key + "|PUSH_SNS");
                    }
                    else
                    {
                        ReadPush(tmpData.key + "|PUSH_SNS");
                    }
                }
            }
            else if (tablename.Equals(typeof(SNSRecommandTable).ToString()))
            {
                // During replay the recommendation is only marked read, since LoadRecommand has
                // already rebuilt the feed from saved strings.
                foreach (string key in data.TableKeys[tablename])
                {
                    SNSRecommandTable tmpData = GetContentsData<SNSRecommandTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isOpen = true;

                    if (!isFirstLosd)
                    {
                        // A recommendation counts as a duplicate when an existing Script contains
                        // this Script as a substring. Only non-duplicates are added to the feed
                        // and saved.
                        bool isDuplicate = false;
                        for (int j = 0; j < listSNSRecommandList.Count; j++)
                        {
                            if (listSNSRecommandList[j].Script.Contains(tmpData.Script))
                            {
                                isDuplicate = true;
                            }
                        }

                        if (!isDuplicate)
                        {
                            listSNSRecommandList.Add(tmpData);
                            SaveRecommand(tmpData.key, tmpData.SNSKey, tmpData.name, tmpData.Script);
                        }

                        // A push is opened only outside Prologue and forced opens, when the target
                        // SNS post is already open and its own "|PUSH_SNS" push is not pending,
                        // and no SNS post push was opened earlier in this pass. Otherwise it is
                        // marked read.
                        if (!data.curStorykey.Equals("Prologue"))
                        {
                            if (isOpenContents<SNSTable>(tmpData.SNSKey) && !player.listOpenPush.Contains(tmpData.SNSKey + "|PUSH_SNS") && !isForceOpen)
                            {
                                if (isSNSRecommandPush)
                                {
                                    OpenPush(tmpData.key + "|PUSH_SNSRE");
                                }
                                else
                                {
                                    ReadPush(tmpData.key + "|PUSH_SNSRE");
                                }
                            }
                            else
                            {
                                ReadPush(tmpData.key + "|PUSH_SNSRE");
                            }
                        }
                        else
                        {
                            ReadPush(tmpData.key + "|PUSH_SNSRE");
                        }
                    }
                    else
                    {
                        ReadPush(tmpData.key + "|PUSH_SNSRE");
                    }
                }
            }
            else if (tablename.Equals(typeof(TalkTable).ToString()))
            {
                // TALK rows go to the talk list, and any other ConnectApp value is handled as a
                // direct message further down.
                foreach (string key in data.TableKeys[tablename])
                {
                    TalkTable tmpData = GetContentsData<TalkTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isOpen = true;

                    if (tmpData.ConnectApp.Equals("TALK"))
                    {
                        if (!tmpData.type.Equals("Normal"))
                        {
                            // A non-Normal talk becomes the active special talk only when its
                            // story is open and the key is not already active, finished or timed
                            // out. listSaveSpecialTalk keeps each key once.
                            if (!player.listSpecialTalk.Contains(data.key) && player.OpenStorykeys.Contains(data.key))
                            {
                                if (!player.listSpecialTalk.Contains(data.key) && !player.listEndSpecialTalk.Contains(data.key) && !player.listTimeEndSpecialTalk.Contains(data.key))
                                {

                                    // The deadline counts from the next talk time, not from now.
                                    // For example, NextTalkTime 10:00 and a LimitTime span of 2
                                    // hours give a 12:00 limit.
                                    player.SpecialTalkLimitTime = player.NextTalkTime + M_Function.GetTimeSpan(tmpData.LimitTime);
                                    player.listSpecialTalk.Add(data.key);
                                    if (!player.listSaveSpecialTalk.Contains(data.key))
                                    {
                                        player.listSaveSpecialTalk.Add(data.key);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Removing and adding again moves the key to the end, so the latest
                            // unlocked Normal talk sits last.
                            if (player.dicTalkListkey.Contains(tmpData.key))
                            {
                                player.dicTalkListkey.Remove(tmpData.key);
                            }

                            player.dicTalkListkey.Add(tmpData.key);
                        }

                        // The push type follows talkType. Special and SpinOff pushes carry the
                        // story key, and ordinary talk pushes also carry the target character key.
                        if (!isFirstLosd && !isForceOpen)
                        {
                            if (tmpData.talkType == M_TALKTYPE.Special)
                            {
                                OpenPush(tmpData.key + "|PUSH_TALKSPECIAL|" + tmpData.StoryTable);
                            }
                            else if (tmpData.talkType == M_TALKTYPE.SpinOff)
                            {
                                OpenPush(tmpData.key + "|PUSH_TALKSPINOFF|" + tmpData.StoryTable);
                            }
                            else
                            {
                                OpenPush(tmpData.key + "|PUSH_TALK|" + tmpData.TagetKey + "|" + tmpData.StoryTable);
                            }
                        }
                        else
                        {
                            if (tmpData.talkType == M_TALKTYPE.Special)
                            {
                                ReadPush(tmpData.key + "|PUSH_TALKSPECIAL|" + tmpData.StoryTable);
                            }
                            else if (tmpData.talkType == M_TALKTYPE.SpinOff)
                            {
                                ReadPush(tmpData.key + "|PUSH_TALKSPINOFF|" + tmpData.StoryTable);
                            }
                            else
                            {
                                ReadPush(tmpData.key + "|PUSH_TALK|" + tmpData.TagetKey + "|" + tmpData.StoryTable);
                            }
                        }
                    }
                    else
                    {
                        // Direct messages are re-added so the entry is fresh. Their push carries
                        // the target and the story key.
                        if (player.dicDirectListkey.ContainsKey(tmpData.key))
                        {
                            player.dicDirectListkey.Remove(tmpData.key);
                        }
                        player.dicDirectListkey.Add(tmpData.key, tmpData.key);
                        if (!isFirstLosd && !isForceOpen)
                        {
                            OpenPush(tmpData.key + "|PUSH_SNSDR|" + tmpData.TagetKey + "|" + tmpData.StoryTable);
                        }
                        else
                        {
                            ReadPush(tmpData.key + "|PUSH_SNSDR|" + tmpData.TagetKey + "|" + tmpData.StoryTable);
                        }
                    }
                }
            }
            else if (tablename.Equals(typeof(TalkMemberTable).ToString()))
            {
                // Tracks the current member row per target character. isUpdate is set only in live
                // play after the first session, outside forced opens, when a different row
                // replaces the stored one.
                foreach (string key in data.TableKeys[tablename])
                {
                    TalkMemberTable tmpData = GetContentsData<TalkMemberTable>(key);
                    tmpData.isUpdate = false;
                    if (player.dicTalkMemberKey.ContainsKey(tmpData.TagetKey))
                    {
                        if (!isFirstLosd && !player.isFirst && player.dicTalkMemberKey[tmpData.TagetKey] != tmpData.key && !isForceOpen)
                        {
                            tmpData.isUpdate = true;
                        }
                        player.dicTalkMemberKey[tmpData.TagetKey] = tmpData.key;
                    }
                    else
                    {
                        player.dicTalkMemberKey.Add(tmpData.TagetKey, tmpData.key);
                    }

                    // A profile push is opened only for a changed row with a target other than "0"
                    // outside Prologue. In live play with no change nothing is queued, and in
                    // other cases the push is marked read.
                    if (!isFirstLosd && tmpData.TagetKey != "0" && !data.curStorykey.Equals("Prologue") && !isForceOpen)
                    {
                        if (tmpData.isUpdate)
                        {
                            OpenPush(tmpData.key + "|PUSH_TALKPROFILE|" + tmpData.TagetKey);
                        }
                    }
                    else
                    {
                        ReadPush(tmpData.key + "|PUSH_TALKPROFILE|" + tmpData.TagetKey);
                    }
                }
            }
            else if (tablename.Equals(typeof(DiaryTable).ToString()))
            {
                foreach (string key in data.TableKeys[tablename])
                {
                    DiaryTable tmpData = GetContentsData<DiaryTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isOpen = true;

                    OpenContents(tablename, key);
                    // In live play a diary popup is queued, except for diaries whose owning story
                    // key contains "specialdate", which get neither a popup nor a read mark.
                    // Replay, Prologue and forced opens mark the popup read.
                    if (!isFirstLosd && !data.curStorykey.Equals("Prologue") && !isForceOpen)
                    {
                        if (tmpData.StoryTable.Contains("specialdate"))
                        {
                            continue;
                        }
                        AppManager.Instance.AddWaitDiaryPopup(tmpData.key);
                    }
                    else
                    {
                        ReadPopup(tmpData.key);
                    }
                }
            }
            else if (tablename.Equals(typeof(TelAddressTable).ToString()))
            {
                foreach (string key in data.TableKeys[tablename])
                {
                    OpenContents(tablename, key);
                    // Each address key is kept once in the player's address list.
                    if (!player.TelAddresslist.Contains(key))
                    {
                        player.TelAddresslist.Add(key);
                    }
                }
            }
            else if (tablename.Equals(typeof(CallListTable).ToString()))
            {
                foreach (string key in data.TableKeys[tablename])
                {
                    CallListTable tmpData = GetContentsData<CallListTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isOpen = true;

                    // A row with no fixed hour is bound to the hour it unlocked, with midnight
                    // stored as 24. For example, opening at 00:30 stores 24. SaveCallTime persists
                    // this so it survives a reload.
                    if (tmpData.time == 0)
                    {
                        SaveCallTime(tmpData.key, MonoSingleton<TimeManager>.Instance.Now.Hour == 0 ? 24 : MonoSingleton<TimeManager>.Instance.Now.Hour);
                    }
                    else if (!isFirstLosd && !string.IsNullOrEmpty(tmpData.type))
                    {
                        // In live play, a typed call queues one telephone popup per story through
                        // OpenPopup, and skips it when the call is already in the open call list.
                        CharacterTable tmpCharData = GetCharacterInfo(tmpData.CharTarget);
                        string Script = CommonText.GetText(107, tmpCharData.Name);

                        if (OpenPopup(data.key) && !player.dicOpenCalllist.ContainsKey(key))
                        {
                            AppManager.Instance.AddWaitPopup(Common.GOBJ_TEL_POPUP, Common.POPUP_ICON_TEL, Common.TEXT_APP_TEL, Script, null);
                        }
                    }

                    // During a forced open, reaching a call row finishes its owning story.
                    if (isForceOpen)
                    {
                        SetEndStory(tmpData.StoryTable);
                    }

                    OpenContents(tablename, key);
                    // Rows with dir CALL_DIRECTION.S are also recorded in dicOpenCalllist under
                    // this story.
                    if (tmpData.dir == CALL_DIRECTION.S)
                    {
                        OpenCallist(key, data.key);
                    }
                }
            }
            else if (tablename.Equals(typeof(AlramTable).ToString()))
            {
                foreach (string key in data.TableKeys[tablename])
                {
                    // Once any ending has been reached, alarms alarm38 to alarm40 finish their
                    // story instead of unlocking.
                    if (player.listEndingChar.Count > 0)
                    {
                        if (key.Equals("alarm38") || key.Equals("alarm39") || key.Equals("alarm40"))
                        {
                            SetEndStory(data.key);
                            continue;
                        }
                    }
                    AlramTable tmpData = GetContentsData<AlramTable>(key);
                    tmpData.StoryTable = data.key;
                    tmpData.isNew = false;
                    OpenContents(tablename, key);

                    // isNew is set only for live unlocks, which also queue a push. Replay and
                    // forced opens mark the push read.
                    if (!isFirstLosd && !isForceOpen)
                    {
                        tmpData.isNew = true;
                        OpenPush(tmpData.key + "|PUSH_ALRAM");
                    }
                    else
                    {
                        ReadPush(tmpData.key + "|PUSH_ALRAM");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Links a story to its continuation in both the saved map and the live table row.
    /// LoadContinueStory rebuilds the row side after a reload.
    /// </summary>
    public void SetContinueStory(string cur, string con)
    {
        if (!player.dicMemoryConnectStory.ContainsKey(cur))
        {
            player.dicMemoryConnectStory.Add(cur, con);
        }
        else
        {
            player.dicMemoryConnectStory[cur] = con;
        }
        MainStoryTable tmpdata = GetContentsData<MainStoryTable>(cur);
        tmpdata.continewStorykey = con;
    }

    /// <summary>
    /// Drops the saved link and blanks the row's continuation key.
    /// </summary>
    public void RemoveContinueStory(string cur)
    {
        if (player.dicMemoryConnectStory.ContainsKey(cur))
        {
            player.dicMemoryConnectStory.Remove(cur);
        }

        MainStoryTable tmpdata = GetContentsData<MainStoryTable>(cur);
        tmpdata.continewStorykey = string.Empty;
    }

    public void LoadContinueStory()
    {
        // Each saved pair is applied in both directions: the first story points to its
        // continuation, and the continuation's curStorykey points back.
        foreach (KeyValuePair<string, string> item in player.dicMemoryConnectStory)
        {
            MainStoryTable tmpdata = GetContentsData<MainStoryTable>(item.Key);
            tmpdata.Setup();
            tmpdata.continewStorykey = item.Value;
            tmpdata = GetContentsData<MainStoryTable>(item.Value);
            tmpdata.Setup();
            tmpdata.curStorykey = item.Key;
        }
    }

    public void GetNextStory(string key)
    {
        // Each NextKeys entry is passed to SetOpenStoryKey as it stands, without removing braces
        // or splitting at commas as SetEndStory does.
        for (int i = 0; i < player.curStorydatas[key].NextKeys.Length; i++)
        {
            SetOpenStoryKey(player.curStorydatas[key].NextKeys[i]);
        }
    }

    public void SetEndStory(params string[] key)
    {
        // Finishes the keys in the order given, each through the single-key overload.
        for (int i = 0; i < key.Length; i++)
        {
            SetEndStory(key[i]);
        }
    }

    public void SetEndStory(string key)
    {
        // Replay mode never records progress.
        if (MonoSingleton<AppManager>.Instance.isReplay)
        {
            return;
        }

        // Runs before the duplicate check, so a story that is already finished still counts toward
        // the pre-ending list.
        isNextEndingStory(key);
        if (!player.curStorydatas.ContainsKey(key))
        {
            Debug.Log("SetEndStory() curStorydatas error :" + key);
            player.curStorydatas.Add(key, GetContentsData<MainStoryTable>(key));
        }

        // A story already finished returns here, so its rewards and next stories are not granted
        // again.
        if (player.listStorykeys.Contains(key))
        {
            Debug.Log("SetEndStory() listStorykeys error :" + key);
            return;
        }

        // Read before it may be cleared below. CheckSpecialTalkTime sets this value before it
        // calls this method.
        string Talk_type = Convert.ToString(AppManager.Instance.GetData("Talk_type"));
        player.listStorykeys.Add(key);
        if (!player.listHistoryStory.Contains(key))
        {
            player.listHistoryStory.Add(key);
        }
        player.OpenStorykeys.Remove(key);
        // Applies the pending award once. If "DefaultPoint" data is set the points go to
        // CharPoints (type 0); otherwise the split type selects the array. The effect shows the
        // target's profile and the amount, and the pending values are then cleared.
        if (StoryAddPoint > 0 && !string.IsNullOrEmpty(StoryCharTarget) && StoryAddPointSkip)
        {
            if (AppManager.Instance.GetData("DefaultPoint") == null)
            {
                AddChoicePoint(player.StorySplitType, StoryCharTarget, StoryAddPoint);
            }
            else
            {
                AddChoicePoint(0, StoryCharTarget, StoryAddPoint);
            }
            AppManager.Instance.ShowFX(Common.GOBJ_FX_CHOICE_SELECTBOX, new Vector3(0, 0, 0), 1.5f);
            AppManager.Instance.GetGameItem(Common.GOBJ_FX_CHOICE_SELECTBOX).GetComponent<SelectBoxEffect>().Setup(
                MonoSingleton<ResourceManager>.Instance.GetSprite(GetCharacterProfileimg(StoryCharTarget)), StoryAddPoint.ToString(), true);
            StoryAddPoint = 0;
            StoryCharTarget = string.Empty;
            AppManager.Instance.RemoveData("DefaultPoint");
            isEndStoryEffect = true;
        }

        // When another story opened this one, its link is dropped and that story is finished too.
        // Talk_type is blanked so no special-talk popup follows for this key.
        MainStoryTable data = player.curStorydatas[key];
        if (!string.IsNullOrEmpty(data.curStorykey))
        {
            RemoveContinueStory(data.curStorykey);
            SetEndStory(data.curStorykey);
            AppManager.Instance.RemoveData("Talk_type");
            Talk_type = string.Empty;
        }

        // Finishing a special talk or spinoff resets the limit to now and moves the key from
        // active to ended. The popup appears only for a "Special" talk that did not time out.
        if (key.Contains("_specialtalk") || key.Contains("spinoff"))
        {
            MainStoryTable tmpdata = GetContentsData<MainStoryTable>(key);
            if (!string.IsNullOrEmpty(tmpdata.key))
            {
                player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;
                player.listSpecialTalk.Remove(tmpdata.key);
                player.listEndSpecialTalk.Add(tmpdata.key);
                if (Talk_type.Equals("Special") && !player.listTimeEndSpecialTalk.Contains(tmpdata.key))
                {
                    AppManager.Instance.AddWaitPopup(Common.GOBJ_DEFAULT_POPUP, Common.POPUP_ICON_TALK, Common.TEXT_APP_TALK, CommonText.GetText(20), null);
                }
                AppManager.Instance.RemoveData("Talk_type");
            }
        }

        // To-do counters follow key substrings. For example, "specialdate_hs_1" counts as a date
        // and "specialdate_hs_1_call" does not. Memory and episode stories count as diaries unless
        // they are gold or free variants.
        if (key.Contains("talk_"))
        {
            AddTodolistPoint(M_TODOLISTSUBTYPE.SendTalk);
        }
        if (key.Contains("specialdate_") && !key.Contains("_call"))
        {
            AddTodolistPoint(M_TODOLISTSUBTYPE.LetsDate);
        }
        if (key.Contains("_episode") || key.Contains("_memory"))
        {
            if (!key.Contains("_gold") && !key.Contains("_free"))
            {
                AddTodolistPoint(M_TODOLISTSUBTYPE.OpenDiary);
            }
        }

        // A story can ask for a popup through otherkey "ShowPopup". Review and package popups are
        // skipped once the review is done or the pack is owned.
        if (!string.IsNullOrEmpty(data.otherkey))
        {
            if (!isForceOpen && data.otherkey.Equals("ShowPopup"))
            {
                if (data.othervalue.Equals("Shopping"))
                {
                    AppManager.Instance.AddWaitPopup(Common.GOBJ_UPDATESHOP_POPUP);
                }
                else if (data.othervalue.Equals("Review") && !player.isReview)
                {
                    AppManager.Instance.AddWaitPopup(Common.GOBJ_REVIEW_POPUP);
                }
                else if (data.othervalue.Equals("package1000") && !isInappkey("memorytalk_goldpack"))
                {
                    AppManager.Instance.AddWaitPopup(Common.GOBJ_ONETHOUNDPACK_POPUP);
                }
                else if (data.othervalue.Equals("FreeCharge"))
                {
                    AppManager.Instance.AddWaitPopup(Common.GOBJ_FORCECHARGE_POPUP);
                }
            }
        }

        // A story with no next keys only refreshes badges and saves.
        if (player.curStorydatas[key].NextKeys == null)
        {
            UpdateContentCount();
            LocalSaveData(false);
            return;
        }

        string[] tmpNextKey = null;
        // For Branch, NextKeys is narrowed to the chosen route's group (entry 0 for split 1, entry
        // 1 for split 2) while the keys are opened. The full array is restored below through data,
        // which is the same row object. With no split chosen, all groups open.
        if (key == "Branch")
        {
            string[] values = player.curStorydatas[key].NextKeys;
            tmpNextKey = new string[player.curStorydatas[key].NextKeys.Length];
            player.curStorydatas[key].NextKeys.CopyTo(tmpNextKey, 0);
            if (player.StorySplitType == 1)
            {
                player.curStorydatas[key].NextKeys = new string[] { values[0] };
            }
            else if (player.StorySplitType == 2)
            {
                player.curStorydatas[key].NextKeys = new string[] { values[1] };
            }
        }

        // With a positive NextTs the next talk waits. The first name of the first group becomes
        // NextTalkKey for CheckNextStory; for example, "{talk_a,E_05}" gives "talk_a". Non-talk
        // names in every group open at once, while talk, special-talk and spinoff names are
        // skipped here.
        if (player.curStorydatas[key].NextTs.Ticks > 0)
        {
            SetNextTalkTime(MonoSingleton<TimeManager>.Instance.Now + player.curStorydatas[key].NextTs);

            player.NextTalkKey = player.curStorydatas[key].NextKeys[0].Replace("}", string.Empty).Replace("{", string.Empty).Split(',')[0];
            for (int i = 0; i < player.curStorydatas[key].NextKeys.Length; i++)
            {
                // Entries may be brace groups. "{E_03_A,insta_3}" becomes two keys, each opened
                // with this story as its parent, and empty parts are skipped.
                string[] values = player.curStorydatas[key].NextKeys[i].Replace("}", string.Empty).Replace("{", string.Empty).Split(',');
                if (values.Length > 0)
                {
                    for (int j = 0; j < values.Length; j++)
                    {
                        if (string.IsNullOrEmpty(values[j]))
                        {
                            continue;
                        }
                        if (values[j].Contains("talk_"))
                        {
                            continue;
                        }
                        if (values[j].Contains("_specialtalk"))
                        {
                            continue;
                        }
                        if (values[j].Contains("_spinoff"))
                        {
                            continue;
                        }
                        SetOpenStoryKey(values[j], key);
                    }
                }
            }
            AppManager.Instance.StartTimer();
        }
        else if (player.curStorydatas[key].NextKeys.Length > 0)
        {
            // Without a delay, every name in every group opens now.
            for (int i = 0; i < player.curStorydatas[key].NextKeys.Length; i++)
            {
                string[] values = player.curStorydatas[key].NextKeys[i].Replace("}", string.Empty).Replace("{", string.Empty).Split(',');
                for (int j = 0; j < values.Length; j++)
                {
                    if (string.IsNullOrEmpty(values[j]))
                    {
                        continue;
                    }
                    SetOpenStoryKey(values[j], key);
                }
            }
        }

        if (tmpNextKey != null)
        {
            data.NextKeys = tmpNextKey;
        }

        // The save is not forced, so it is skipped when the last save was under 5 seconds ago.
        UpdateContentCount();
        LocalSaveData(false);
    }

    public void SetNextTalkTime(DateTime dt)
    {
        player.NextTalkTime = dt;
    }

    public void OpenContents(string name, string key)
    {
        player.OpenContent(name, key);
    }

    public void OpenCallist(string key, string story)
    {
        // The first story recorded for a call key is kept, and later ones are ignored.
        if (player.dicOpenCalllist.ContainsKey(key))
        {
            return;
        }
        player.dicOpenCalllist.Add(key, story);
    }

    /// <summary>
    /// True only when the player has opened key under typeof(T).ToString().
    /// </summary>
    public bool isOpenContents<T>(string key) where T : MTable
    {
        string type = typeof(T).ToString();
        if (!player.dicOpenContent.ContainsKey(type))
        {
            return false;
        }
        if (!player.dicOpenContent[type].Contains(key))
        {
            return false;
        }
        return true;
    }

    public int GetOpenContentsCount<T>() where T : MTable
    {
        string type = typeof(T).ToString();
        if (!player.dicOpenContent.ContainsKey(type))
        {
            return 0;
        }

        return player.dicOpenContent[type].Count;
    }

    /// <summary>
    /// Keys are resolved against the table found by type name. A saved key missing from that table
    /// makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public List<T> GetOpenContents<T>() where T : MTable
    {
        string type = typeof(T).ToString();
        if (!player.dicOpenContent.ContainsKey(type))
        {
            return new List<T>();
        }

        List<string> templist = player.dicOpenContent[type];
        List<T> re = new List<T>();
        for (int i = 0; i < templist.Count; i++)
        {
            re.Add(GetContentsData(type)[templist[i]] as T);
        }

        return re;
    }

    /// <summary>
    /// Looks in dicContents first and then in dicStoryContents. Returns null when neither holds the
    /// type.
    /// </summary>
    public Dictionary<string, MTable> GetContentsData<T>() where T : MTable
    {
        if (dicContents.ContainsKey(typeof(T).ToString()))
        {
            return dicContents[typeof(T).ToString()];
        }
        else if (dicStoryContents.ContainsKey(typeof(T).ToString()))
        {
            return dicStoryContents[typeof(T).ToString()];
        }

        return null;
    }

    public T GetContentsData<T>(string key) where T : MTable
    {
        Dictionary<string, MTable> TargetData = GetContentsData<T>();
        // Newline characters are removed, so a key with an embedded "\n" still matches. Setup runs
        // on every successful lookup. An unknown key logs an error and returns null.
        key = key.Replace("\n", string.Empty);
        if (TargetData.ContainsKey(key))
        {
            TargetData[key].Setup();
            return TargetData[key] as T;
        }

        Debug.LogError(typeof(T).ToString() + " 테이블 키가 없습니다. " + key);
        return null;
    }

    /// <summary>
    /// Same lookup as the generic overload, by a type-name string.
    /// </summary>
    public Dictionary<string, MTable> GetContentsData(string typename)
    {
        if (dicContents.ContainsKey(typename))
        {
            return dicContents[typename];
        }
        else if (dicStoryContents.ContainsKey(typename))
        {
            return dicStoryContents[typename];
        }

        return null;
    }

    public List<StoryTable> LoadStoryTable(string key, string Path)
    {
        // Cached rows are returned first. Otherwise a local read is tried, and if it fails the
        // file is queued for download and null is returned, so the caller has to try again after
        // the download.
        if (dicStory.ContainsKey(key))
        {
            return dicStory[key];
        }

        List<StoryTable> tmpTable = XmlParser.Read<StoryTable>(Path);
        if (tmpTable != null)
        {
            dicStory.Add(key, tmpTable);
            return tmpTable;
        }
        else
        {
            // For example, Path "XML/E_01" is fetched from URL_FILESERVER + "STORY/XML/E_01.xml".
            // A URL already pending is not queued a second time.
            if (listLoadStory.Contains(Common.URL_FILESERVER + "STORY/" + Path + ".xml"))
            {
                return null;
            }

            AppManager.Instance.ShowFX(Common.GOBJ_FX_LOADING, Vector3.zero, 0);
            listLoadStory.Add(Common.URL_FILESERVER + "STORY/" + Path + ".xml");
            listLoadStorykey.Add(key);
            LoadXmlFile(Common.URL_FILESERVER + "STORY/" + Path + ".xml");
        }

        return null;
    }

    /// <summary>
    /// Starts reading a story from its first row.
    /// </summary>
    public void SetCurStory(string key)
    {
        curStoryIndex = 0;
        curStoryKey = key;
    }

    public StoryTable GetCurStory()
    {
        // GetStory advances curStoryIndex through ref. At the end of the story, or for an unknown
        // key, it returns null and the cursor is cleared.
        StoryTable re = GetStory(curStoryKey, ref curStoryIndex);
        if (re == null)
        {
            curStoryIndex = 0;
            curStoryKey = string.Empty;
        }
        return re;
    }

    public void SetStoryIndex(string key, int index)
    {
        // A negative index is stored as 0, and an existing entry is overwritten.
        if (index < 0)
        {
            index = 0;
        }

        if (!player.dicReadStory.ContainsKey(key))
        {
            player.dicReadStory.Add(key, index);
        }
        else
        {
            player.dicReadStory[key] = index;
        }
    }

    public int GetStoryIndex(string key, bool isChange = false)
    {
        // The first request registers 0. A finished story reads from 0 unless isChange is set, so
        // replays restart while the saved index is kept. A stored negative value is returned as 0.
        if (!player.dicReadStory.ContainsKey(key))
        {
            player.dicReadStory.Add(key, 0);
        }
        else if (player.listStorykeys.Contains(key) && !isChange)
        {
            return 0;
        }

        int re = player.dicReadStory[key];
        if (re < 0)
        {
            re = 0;
        }
        return re;
    }

    /// <summary>
    /// Read-only access that does not move any cursor. A negative index is treated as 0, and an
    /// index past the end gives null.
    /// </summary>
    public StoryTable GetStory(string key, int idx)
    {
        if (!dicStory.ContainsKey(key))
        {
            return null;
        }

        if (idx < 0)
        {
            idx = 0;
        }

        if (idx < dicStory[key].Count)
        {
            StoryTable s = dicStory[key][idx];
            s.Setup();
            return s;
        }

        idx = dicStory[key].Count;
        return null;
    }

    public StoryTable GetStory(string key, ref int idx)
    {
        if (!dicStory.ContainsKey(key))
        {
            return null;
        }

        if (idx < 0)
        {
            idx = 0;
        }

        // Returns row idx, advances idx, and mirrors both into the shared cursor. For example,
        // with 3 rows and idx 2 it returns row 2 and leaves idx at 3, and the next call finishes
        // the story.
        if (idx < dicStory[key].Count)
        {
            StoryTable s = dicStory[key][idx];
            idx++;
            curStoryKey = key;
            curStoryIndex = idx;
            s.Setup();
            return s;
        }
        else
        {
            // Reading past the last row is what marks the story finished.
            SetEndStory(key);
            idx = dicStory[key].Count;
            return null;
        }
    }

    public List<StoryTable> GetStoryList(string key)
    {
        if (!dicStory.ContainsKey(key))
        {
            return null;
        }

        return dicStory[key];
    }

    /// <summary>
    /// When a story starts at a middle row, this copies the lasting state from earlier rows onto
    /// that row: BGM, background, illustration and rain effects, look style and story type. The
    /// story must already be loaded, and an index at or past the end does nothing.
    /// </summary>
    public void SetStartStoryData(string key, int index)
    {
        List<StoryTable> slist = GetStoryList(key);
        if (index >= slist.Count)
        {
            return;
        }

        slist[index].Setup();
        string storytype = string.Empty;
        for (int i = index; i >= 0; i--)
        {
            // Walks back from the start row and copies the nearest BGM, but only when the start
            // row has none of its own.
            if (!string.IsNullOrEmpty(slist[i].BGMFileName) && string.IsNullOrEmpty(slist[index].BGMFileName))
            {
                slist[index].BGMFileName = slist[i].BGMFileName;
                break;
            }
        }

        for (int i = index; i >= 0; i--)
        {
            // The start row's background is empty only until the first match, so this fills it
            // with the nearest earlier background.
            if (!string.IsNullOrEmpty(slist[i].BGFileName) && string.IsNullOrEmpty(slist[index].BGFileName))
            {
                slist[index].BGFileName = slist[i].BGFileName;
            }

            // Effects from earlier rows are added to the start row, joined with "|", and
            // illustration effects add their file path to FilePath in the same order. For example,
            // row 2 with "Illust" and path p gives an empty start row 5 CurStoryObjType "Illust"
            // and FilePath "p".
            if (!string.IsNullOrEmpty(slist[i].CurStoryObjType))
            {
                slist[i].Setup();
                for (int j = 0; j < slist[i].arrStoryEffects.Length; j++)
                {
                    M_STORYEFFECT type = M_Function.GetEnumParse<M_STORYEFFECT>(slist[i].arrStoryEffects[j]);
                    if (type == M_STORYEFFECT.Illust)
                    {
                        // An Illust effect is skipped when the start row already has IllustOff or
                        // the same effect.
                        if (!slist[index].CurStoryObjType.Contains(slist[i].arrStoryEffects[j])
                            && !slist[index].CurStoryObjType.Contains("IllustOff"))
                        {
                            if (!string.IsNullOrEmpty(slist[index].CurStoryObjType))
                            {
                                slist[index].CurStoryObjType += "|";
                            }
                            slist[index].CurStoryObjType += slist[i].arrStoryEffects[j];

                            if (!string.IsNullOrEmpty(slist[index].FilePath))
                            {
                                slist[index].FilePath += "|";
                            }
                            slist[index].FilePath += slist[i].arrFilePath[j];
                        }
                    }
                    if (type == M_STORYEFFECT.IllustFadeIn)
                    {
                        if (!slist[index].CurStoryObjType.Contains(slist[i].arrStoryEffects[j]))
                        {
                            if (!string.IsNullOrEmpty(slist[index].CurStoryObjType))
                            {
                                slist[index].CurStoryObjType += "|";
                            }
                            slist[index].CurStoryObjType += slist[i].arrStoryEffects[j];

                            if (!string.IsNullOrEmpty(slist[index].FilePath))
                            {
                                slist[index].FilePath += "|";
                            }
                            slist[index].FilePath += slist[i].arrFilePath[j];
                        }
                    }
                    if (type == M_STORYEFFECT.Rain)
                    {
                        if (!slist[index].CurStoryObjType.Contains(slist[i].arrStoryEffects[j]))
                        {
                            if (!string.IsNullOrEmpty(slist[index].CurStoryObjType))
                            {
                                slist[index].CurStoryObjType += "|";
                            }
                            slist[index].CurStoryObjType += slist[i].arrStoryEffects[j];
                        }
                    }
                    // The "Illust" substring check also matches IllustFadeIn and IllustOff, so
                    // IllustOff is added only when no illustration effect is present.
                    if (type == M_STORYEFFECT.IllustOff)
                    {
                        if (!slist[index].CurStoryObjType.Contains(slist[i].arrStoryEffects[j])
                            && !slist[index].CurStoryObjType.Contains("Illust"))
                        {
                            if (!string.IsNullOrEmpty(slist[index].CurStoryObjType))
                            {
                                slist[index].CurStoryObjType += "|";
                            }
                            slist[index].CurStoryObjType += slist[i].arrStoryEffects[j];
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(slist[i].LookStyle) && string.IsNullOrEmpty(slist[index].LookStyle))
            {
                // A look style for the start row's own character is copied to it. A style for
                // another character moves to that character's first row at or after the start, and
                // is removed from the earlier row.
                if (slist[i].CharacterType == slist[index].CharacterType)
                {
                    slist[index].LookStyle = slist[i].LookStyle;
                }
                else
                {
                    for (int j = index; j < slist.Count; j++)
                    {
                        if (slist[j].CharacterType == slist[i].CharacterType)
                        {
                            slist[j].LookStyle = slist[i].LookStyle;
                            slist[i].LookStyle = string.Empty;
                            break;
                        }
                    }
                }
            }

            // Copies the nearest earlier story type and remembers it in storytype.
            if (!string.IsNullOrEmpty(slist[i].StoryType) && string.IsNullOrEmpty(slist[index].StoryType))
            {
                if (!storytype.Equals(slist[i].StoryType) && !string.IsNullOrEmpty(storytype))
                {
                    break;
                }
                slist[index].StoryType = slist[i].StoryType;
                storytype = slist[i].StoryType;
            }
        }
    }

    public M_STORY_TYPE FindStoryType(string key, int index)
    {
        List<StoryTable> slist = GetStoryList(key);
        // The result defaults to row 0's parsed type. The index is clamped to the last row, and
        // the nearest row at or before it with a StoryType decides the result.
        M_STORY_TYPE re = M_Function.GetEnumParse<M_STORY_TYPE>(slist[0].StoryType);
        if (index >= slist.Count)
        {
            index = slist.Count - 1;
        }

        for (int i = index; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(slist[i].StoryType))
            {
                slist[i].Setup();
                re = slist[i].type_story;
                break;
            }
        }
        return re;
    }

    /// <summary>
    /// Returns the nearest row at or before index that starts a section, that is, has a StoryType,
    /// or 0 if none does. For example, with sections starting at rows 0 and 7, index 10 gives 7.
    /// </summary>
    public int FindStartIndex(string key, int index)
    {
        List<StoryTable> slist = GetStoryList(key);
        int re = 0;
        if (index >= slist.Count)
        {
            index = slist.Count - 1;
        }

        for (int i = index; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(slist[i].StoryType))
            {
                re = i;
                break;
            }
        }
        return re;
    }

    public StoryTable FindStoryBG(string key, int index, M_STORY_TYPE type = M_STORY_TYPE.BASIC)
    {
        List<StoryTable> slist = GetStoryList(key);
        StoryTable re = slist[0];
        // Searches strictly before index for the nearest background. That row is returned only if
        // its section type equals type; otherwise, or when no background exists, row 0 is
        // returned.
        for (int i = index - 1; i >= 0; i--)
        {
            if (!string.IsNullOrEmpty(slist[i].BGFileName))
            {
                slist[i].Setup();
                slist[i].type_story = FindStoryType(key, i);
                if (slist[i].type_story != type)
                {
                    break;
                }
                re = slist[i];
                break;
            }
        }
        return re;

    }

    /// <summary>
    /// Returns the nearest row at or before index whose first effect is SelectionM, SelectionN or
    /// SelectionP, or row 0 if none.
    /// </summary>
    public StoryTable FindSkipPosion(string key, int index)
    {
        List<StoryTable> slist = GetStoryList(key);
        StoryTable re = slist[0];
        for (int i = index; i >= 0; i--)
        {
            if (slist[i].arrStoryEffects == null)
            {
                continue;
            }
            if (slist[i].arrStoryEffects.Length == 0)
            {
                continue;
            }
            M_STORYEFFECT type = M_Function.GetEnumParse<M_STORYEFFECT>(slist[i].arrStoryEffects[0]);
            if (type == M_STORYEFFECT.SelectionM || type == M_STORYEFFECT.SelectionN || type == M_STORYEFFECT.SelectionP)
            {
                re = slist[i];
                break;
            }
        }
        return re;
    }

    public bool CheckNextStory()
    {
        // While any special talk is active, only its deadline is checked and the next-talk timer
        // is not.
        if (player.listSpecialTalk.Count > 0)
        {
            return CheckSpecialTalkTime();
        }

        // Returns false while the timer is still running. It returns true when time is up and no
        // key is waiting.
        TimeSpan tmpTime = player.NextTalkTime - MonoSingleton<TimeManager>.Instance.Now;
        if (tmpTime.Ticks > 0)
        {
            return false;
        }

        if (string.IsNullOrEmpty(player.NextTalkKey))
        {
            return true;
        }

        // The story path is first opened silently up to the key, then the key itself is opened
        // live so its pushes appear. The timer is cleared and a forced save is made.
        ForceOpenStory(player.NextTalkKey);
        SetOpenStoryKey(player.NextTalkKey);
        player.NextTalkKey = string.Empty;
        player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
        LocalSaveData(true);
        return true;
    }

    public bool CheckSpecialTalkTime()
    {
        if (player.listSpecialTalk.Count > 0)
        {
            // Only the oldest active special talk is checked. It stays active until its limit
            // passes.
            TimeSpan tmpTime = (player.SpecialTalkLimitTime - MonoSingleton<TimeManager>.Instance.Now);
            if (tmpTime.Ticks > 0)
            {
                return false;
            }

            // remainTime is zero or negative here, because the limit has already passed.
            string key = player.listSpecialTalk[0];
            TimeSpan remainTime = player.SpecialTalkLimitTime - MonoSingleton<TimeManager>.Instance.Now;
            player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;
            // The key goes into listTimeEndSpecialTalk before SetEndStory runs, so SetEndStory
            // shows no special-talk popup for it.
            player.listTimeEndSpecialTalk.Add(player.listSpecialTalk[0]);
            player.listSpecialTalk.RemoveAt(0);
            
            MainStoryTable tmpdata = GetContentsData<MainStoryTable>(key);
            tmpdata.Setup();
            TalkTable tmptalk = GetContentsData<TalkTable>(tmpdata.ConnectTableKey);
            tmptalk.Setup();
            // Passes the talk's type to SetEndStory through AppManager data.
            AppManager.Instance.AddData("Talk_type", tmptalk.type);
            SetEndStory(key);
            // The lateness is taken off the next talk time. For example, limit 12:00 and now 12:30
            // give remainTime of -30 minutes, so a NextTalkTime of 13:00 becomes 12:30. A
            // NextTalkTime that SetEndStory has just set is shifted in the same way.
            player.NextTalkTime += remainTime;

            isTimeEndSpecialTalk = true;
            LocalSaveData(true);
            return true;
        }

        return false;
    }

    #endregion

    #region Local Data Save / Load

    public void LocalSaveData(bool isForce = false)
    {

        // Nothing is saved before a player exists or before Login has run.
        if (player == null)
        {
            return;
        }

        if (!isLogin)
        {
            return;
        }

        // Saves are throttled to one per 5 seconds unless forced. For example, after a save at
        // t=0, a normal save at t=3 is skipped and a forced one at t=3 runs.
        if ((System.DateTime.Now - SaveTime).TotalSeconds < 5f)
        {
            if (!isForce)
            {
                return;
            }
        }

        StartCoroutine(SaveEncrypt());
    }

    IEnumerator SaveEncrypt()
    {
        // Gathers equipped items and runs the player's own conversion steps before JsonUtility
        // serializes it, so the JSON reflects their output.
        SaveEquipItem();
        player.TimeToString();
        player.DataToJson();
        string datas = JsonUtility.ToJson(player);
        Debug.Log("JSON Data Length : " + datas.Length);
        string encodedata = AESENC.AES.AESEncrypt256(datas);
        Debug.Log("Serialization Data Length : " + encodedata.Length);
        // The local copy is written at once. The cloud copy is queued only for non-guest logins
        // while the cloud service is logged in.
        PlayerPrefs.SetString("PlayerData_00", encodedata);
        yield return null;
        if (player.LoginType != M_LOGINTYPE.GUEST)
        {
            if (VelmeFen.Singleton<CloudSaveManager>.Instance.IsLogin())
            {
                listCloudData.Add(encodedata);
            }
        }

        // Set one frame after the write because of the yield above.
        SaveTime = System.DateTime.Now;
    }

    /// <summary>
    /// Unlike LocalSaveData, this has no throttle and no isLogin check, and it queues even while
    /// the cloud is logged out. LateUpdate holds the snapshot until the cloud login succeeds.
    /// </summary>
    public void CloudSaveData()
    {
        if (player == null)
        {
            return;
        }

        SaveEquipItem();

        player.TimeToString();
        player.DataToJson();
        string datas = JsonUtility.ToJson(player);
        Debug.Log("JSON Data Length : " + datas.Length);

        string encodedata = AESENC.AES.AESEncrypt256(datas);
        Debug.Log("Cloud Serialization Data Length : " + encodedata.Length);
        listCloudData.Add(encodedata);
    }

    /// <summary>
    /// Decodes and parses the cloud string, then stores the encoded string as the local save so
    /// both copies match. Any exception leaves a fresh PlayerData and returns false. Login is not
    /// called here.
    /// </summary>
    public bool CloudLoadData(string data)
    {
        string datas = string.Empty;

        try
        {
            Debug.Log("Serialization Data Length : " + data.Length);
            datas = AESENC.AES.AESDecrypt256(data);
            Debug.Log("Json Data Length : " + datas.Length);
            player = JsonUtility.FromJson<PlayerData>(datas);
            PlayerPrefs.SetString("PlayerData_00", data);
        }
        catch (System.Exception ex)
        {
            Debug.Log("클라우드 플레이어 데이터 오류 !!" + ex.Message);
            player = new PlayerData();
            return false;
        }
        return true;
    }

    public bool LocalLoadData()
    {
        string datas = string.Empty;

        // A missing key, an empty string or a decode or parse failure each leave a fresh
        // PlayerData and return false.
        if (!PlayerPrefs.HasKey("PlayerData_00"))
        {
            Debug.Log("플레이어 데이터 없음1 !!");
            player = new PlayerData();
            return false;
        }
        datas = PlayerPrefs.GetString("PlayerData_00");

        if (string.IsNullOrEmpty(datas))
        {
            Debug.Log("플레이어 데이터 없음2 !!");
            player = new PlayerData();
            return false;
        }

        try
        {
            Debug.Log("Serialization Data Length : " + datas.Length);
            datas = AESENC.AES.AESDecrypt256(datas);
            Debug.Log("Json Data Length : " + datas.Length);
            player = JsonUtility.FromJson<PlayerData>(datas);
        }
        catch (System.Exception ex)
        {
            Debug.Log("플레이어 데이터 없음3 !!" + ex.Message);
            player = new PlayerData();
            return false;
        }

        // A save with no FullName returns false without logging in, but the parsed data is kept in
        // player.
        if (string.IsNullOrEmpty(player.FullName))
        {
            return false;
        }

        Login();
        return true;
    }

    /// <summary>
    /// Restores the session in a fixed order: time fields first, then first-run defaults or the
    /// JSON-held data and the day rollover, then the call hours and the recommendation feed,
    /// followed by the story and call-list coroutines, continuation links, item points and choice
    /// points.
    /// </summary>
    public void Login()
    {
        isLogin = true;
        player.LoginTime = MonoSingleton<TimeManager>.Instance.Now;
        player.LoginType = LoginType;
        player.TimeParse();
        // The first session starts all timers and counters from now.
        if (player.isFirst)
        {
            player.DayCount = 0;
            player.LoginTime = MonoSingleton<TimeManager>.Instance.Now;
            player.GiftDay = MonoSingleton<TimeManager>.Instance.NextDay();
            player.GiftTime = MonoSingleton<TimeManager>.Instance.Now;
            player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
            player.BatteryChargeTime = MonoSingleton<TimeManager>.Instance.Now;
            player.isDailyCheck = false;
            player.FreeADVideoCount = 0;
            player.ViewHeartADVideoCount = 0;
        }
        else
        {
            // Restores the data held as JSON before the day check reads it.
            player.JsonToData();
            CheckNextDay();
            if (!string.IsNullOrEmpty(player.CouponID))
            {
                VelmeFen.Singleton<CouponID>.Instance.UserID = player.CouponID;
            }
        }
        SetCallTimeAll();
        LoadRecommand();
        // StartCoroutine runs each coroutine up to its first yield before the next line, so only
        // part of the open-story replay has happened when the later steps run.
        StartCoroutine(LoadOpenStory());
        StartCoroutine(LoadContent());
        LoadContinueStory();
        LoadCharacterData();
        AcceptCharterPoint();
        AudioManager.Instance.InitSoundVolume();
        // A first session opens Prologue. A returning session loads its talk logs from disk and
        // applies any special-talk timeout.
        if (player.isFirst)
        {
            player.isFirst = false;
            SetOpenStoryKey("Prologue");
        }
        else
        {
            LoadTalkData();
            CheckSpecialTalkTime();
        }
        SetItemDataCheck();
    }

    public void CheckNextDay()
    {
        // A new day begins only after GiftDay has passed and the daily check was done. It resets
        // the daily counters, the gift count and the ad counts, but does not move GiftDay forward.
        if (player.GiftDay < MonoSingleton<TimeManager>.Instance.Now && player.isDailyCheck)
        {
            AppManager.Instance.SetAnalytics(RETENTION_TYPE.GIFTBOX_COUNT, string.Concat(player.GiftCount, "회"));

            player.isDailyCheck = false;
            player.DayCount++;
            player.DailyMissionCheck.Clear();
            player.DailyMissionValue.Clear();

            player.GiftCount = 0;
            player.GiftTime = MonoSingleton<TimeManager>.Instance.Now;
            player.FreeADVideoCount = 0;
            player.ViewHeartADVideoCount = 0;
        }
    }

    public void SetItemDataCheck()
    {
        // Only owned NoAD items have an effect here: they turn ads off again after a load.
        for (int i = 0; i < player.listItemkeys.Count; i++)
        {
            string key = player.listItemkeys[i];
            ItemTable item = GetContentsData<ItemTable>(key);
            item.Setup();
            switch (item.Parts)
            {
                case M_ITEMPARTS.NoAD:
                    Day7ADLib.Instance.SetAdFree();
                    break;
                case M_ITEMPARTS.Story:
                    break;
            }
        }
    }

    /// <summary>
    /// true adds the key once, false removes it, and a repeated call in either direction changes
    /// nothing.
    /// </summary>
    public void SaveSNSLike(string key, bool flag)
    {
        if (flag)
        {
            if (!player.listLikeSNS.Contains(key))
            {
                player.listLikeSNS.Add(key);
            }
        }
        else
        {
            if (player.listLikeSNS.Contains(key))
            {
                player.listLikeSNS.Remove(key);
            }
        }
    }

    public void SaveRecommand(string realkey, string key, string name, string script)
    {
        // Saved as five '+'-joined fields: SNS key, name, script, time and row key. LoadRecommand
        // splits on '+', so a '+' inside any field would shift the fields after it.
        string data = string.Format("{0}+{1}+{2}+{3}+{4}", key, name, script, MonoSingleton<TimeManager>.Instance.Now, realkey);
        player.listRecommandSNS.Add(data);
    }

    public void DeleteRecommand(string key)
    {
        // Removes every saved recommendation whose first field matches. Walking backward keeps
        // RemoveAt from skipping entries.
        for (int i = player.listRecommandSNS.Count - 1; i >= 0; i--)
        {
            string[] list = player.listRecommandSNS[i].Split('+');
            if (list[0].Equals(key))
            {
                player.listRecommandSNS.RemoveAt(i);
            }
        }
    }

    public void LoadRecommand()
    {
        listSNSRecommandList.Clear();
        // Each saved line becomes a new row with a synthetic key "Load_{i}_{now}", so row keys do
        // not repeat within one rebuild.
        for (int i = 0; i < player.listRecommandSNS.Count; i++)
        {
            SNSRecommandTable tmpTable = new SNSRecommandTable();
            string[] list = player.listRecommandSNS[i].Split('+');
            tmpTable.key = "Load_" + i + "_" + MonoSingleton<TimeManager>.Instance.Now.ToString();
            tmpTable.SNSKey = list[0];
            tmpTable.name = list[1];
            tmpTable.Script = list[2];
            tmpTable.time = list[3];
            tmpTable.otherkey = list[4];
            tmpTable.Setup();
            listSNSRecommandList.Add(tmpTable);
        }
    }

    public int GetGiftBox(int add = 1)
    {
        // The next gift is due in 30 minutes. A random DailyGiftTable row pays its reward times
        // add, and UnityEngine.Random.Range with ints excludes the upper bound.
        player.GiftTime = MonoSingleton<TimeManager>.Instance.Now.AddMinutes(30);

        List<MTable> list = new List<MTable>(GetContentsData<DailyGiftTable>().Values);
        int Idx = UnityEngine.Random.Range(0, list.Count);
        DailyGiftTable tmpData = list[Idx] as DailyGiftTable;
        player.UpdateValue(tmpData.Rtype, tmpData.RewardValue * add);

        // The count is capped at MAX_GIFT_COUNT. The returned index refers to the dictionary's
        // value order.
        player.GiftCount++;
        if (player.GiftCount > Common.MAX_GIFT_COUNT)
        {
            player.GiftCount = Common.MAX_GIFT_COUNT;
        }
        return Idx;
    }

    public bool isNextTodolist(TodolistTable tmpdata, ref int Count)
    {
        List<TodolistTable> templist = new List<TodolistTable>();
        foreach (KeyValuePair<string, MTable> item in dicContents[typeof(TodolistTable).ToString()])
        {
            TodolistTable table = item.Value as TodolistTable;
            if (table.SubType.Equals(tmpdata.SubType))
            {
                templist.Add(table);
            }
        }

        if (tmpdata.Type.Equals("Todolist"))
        {
            int tmpMaxCount = tmpdata.MaxCount;
            for (int i = 0; i < templist.Count; i++)
            {
                if (tmpdata.SubType != templist[i].SubType)
                {
                    continue;
                }

                if (tmpMaxCount < templist[i].MaxCount)
                {
                    tmpMaxCount = templist[i].MaxCount;
                }
            }

            if (tmpMaxCount >= tmpdata.MaxCount)
            {
                Count = tmpMaxCount;
                return true;
            }
        }

        return false;
    }

    public TodolistTable GetTodolist(string subtype)
    {
        List<TodolistTable> templist = new List<TodolistTable>();
        TodolistTable resultdata = null;
        foreach (KeyValuePair<string, MTable> item in dicContents[typeof(TodolistTable).ToString()])
        {
            TodolistTable table = item.Value as TodolistTable;
            if (table.SubType.Equals(subtype))
            {
                templist.Add(table);
            }
        }

        if (templist.Count > 0)
        {
            resultdata = templist[0];
            if (resultdata.Type.Equals("Todolist"))
            {
                // For example, tiers 3, 5 and 10 with progress 6 and the first two claimed give
                // the tier of 10. With progress 6 and only the first claimed, the tier of 5 is
                // returned.
                for (int i = 0; i < templist.Count; i++)
                {
                    if (player.TodolistValue.ContainsKey(templist[i].SubType))
                    {
                        if (player.TodolistValue[templist[i].SubType] >= templist[i].MaxCount)
                        {
                            if (player.TodolistCheck.ContainsKey(templist[i].key))
                            {
                                if (templist.Count - 1 == i)
                                {
                                    resultdata = templist[i];
                                }
                                continue;
                            }
                        }
                    }

                    resultdata = templist[i];
                    break;
                }
            }
        }
        return resultdata;
    }

    public bool GetTodolistReward(string key)
    {
        TodolistTable tmpTable = (TodolistTable)dicContents[typeof(TodolistTable).ToString()][key];
        if (tmpTable.Type.Equals("Daily"))
        {
            if (player.DailyMissionValue.ContainsKey(key))
            {
                if (player.DailyMissionValue[key] >= tmpTable.MaxCount)
                {
                    TodolistTable tmpdata = GetContentsData<TodolistTable>(key);
                    AppManager.Instance.SetAnalytics(RETENTION_TYPE.MISSION, tmpdata.Script);
                    UpdatePlayerData(tmpdata.rType, tmpdata.rValue);
                    player.DailyMissionCheck.Add(key, true);
                    return true;
                }
            }
        }
        else if (tmpTable.Type.Equals("Todolist"))
        {
            if (player.TodolistValue.ContainsKey(tmpTable.SubType))
            {
                if (player.TodolistValue[tmpTable.SubType] >= tmpTable.MaxCount)
                {
                    TodolistTable tmpdata = GetContentsData<TodolistTable>(key);
                    AppManager.Instance.SetAnalytics(RETENTION_TYPE.MISSION, string.Concat(tmpdata.Script, ":", tmpdata.MaxCount));
                    UpdatePlayerData(tmpdata.rType, tmpdata.rValue);
                    player.TodolistCheck.Add(key, true);
                    return true;
                }
            }
        }
        return false;
    }

    public void AddTodolistPoint(M_TODOLISTSUBTYPE subtype)
    {
        AddTodolistPoint(subtype.ToString());
    }

    public void AddTodolistPoint(string subtype)
    {
        TodolistTable tmpTable = GetTodolist(subtype);
        if (tmpTable.Type.Equals("Todolist"))
        {
            bool isKey = false;
            Dictionary<string, int> tmpValue = new Dictionary<string, int>(player.TodolistValue);
            foreach (KeyValuePair<string, int> item in tmpValue)
            {
                if (tmpTable.SubType == item.Key)
                {
                    player.TodolistValue[item.Key] += 1;
                    if (item.Value <= tmpTable.MaxCount)
                    {
                        if (player.TodolistValue[item.Key] == tmpTable.MaxCount)
                        {
                            OpenPush(tmpTable.key + "|PUSH_TODO");
                        }
                    }
                    else
                    {
                        // Past the goal the counter has already been raised, but isKey stays
                        // false, so the method returns before the add below.
                        return;
                    }

                    isKey = true;
                }
            }

            // A subtype with no counter yet starts at 1, which already meets a MaxCount of 1.
            if (!isKey)
            {
                player.TodolistValue.Add(tmpTable.SubType, 1);
                if (player.TodolistValue[tmpTable.SubType] == tmpTable.MaxCount)
                {
                    OpenPush(tmpTable.key + "|PUSH_TODO");
                }
            }
        }
        else
        {
            bool isKey = false;
            Dictionary<string, int> tmpValue = new Dictionary<string, int>(player.DailyMissionValue);
            foreach (KeyValuePair<string, int> item in tmpValue)
            {
                if (tmpTable.key == item.Key)
                {
                    // Daily counters are raised only while the stored value is at or below
                    // MaxCount.
                    if (item.Value <= tmpTable.MaxCount)
                    {
                        player.DailyMissionValue[item.Key] += 1;
                        if (player.DailyMissionValue[item.Key] == tmpTable.MaxCount)
                        {
                            OpenPush(tmpTable.key + "|PUSH_TODO");
                        }
                    }
                    else
                    {
                        return;
                    }

                    isKey = true;
                }
            }

            if (!isKey)
            {
                player.DailyMissionValue.Add(tmpTable.key, 1);
                if (player.DailyMissionValue[tmpTable.key] == tmpTable.MaxCount)
                {
                    OpenPush(tmpTable.key + "|PUSH_TODO");
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds all badge counters from scratch, by counting open story keys against naming
    /// patterns, then ended special talks and unclaimed missions.
    /// </summary>
    public void UpdateContentCount()
    {
        player.dicContentUpdate.Clear();
        for (int i = 0; i < player.OpenStorykeys.Count; i++)
        {
            string key = player.OpenStorykeys[i];
            if (key.Contains("talk") || key.Contains("endbefore") || key.Contains("spinoff"))
            {
                if (key.Contains("specialtalk") || key.Contains("spinoff"))
                {
                    // A special-talk key longer than "E_00_A_specialtalk0" (19 characters), such
                    // as "E_03_B_specialtalk1_hs", is a sub-story and is not counted. Timed-out
                    // special talks are not counted either.
                    if (key.Length > "E_00_A_specialtalk0".Length)
                    {
                        if (key.Contains("specialtalk"))
                        {
                            continue;
                        }
                    }

                    if (player.listTimeEndSpecialTalk.Contains(key))
                    {
                        continue;
                    }
                }
                UpdateContentCount(Common.APP_TALK);
            }
            if (key.Length > 5)
            {
                // Keys starting with "insta" count toward both the SNS icon and its news feed.
                if (key.Remove(5).Equals("insta"))
                {
                    UpdateContentCount(Common.APP_SNS);
                    UpdateContentCount(Common.APP_SNS_NEWSPEED);
                }
            }
            if (key.Contains("direct"))
            {
                UpdateContentCount(Common.APP_SNS);
                UpdateContentCount(Common.APP_SNS_DIRECT);
            }
            if (key.Contains("_memory") || key.Contains("_episode"))
            {
                // This continue also skips the alarm and call checks below for gold and free
                // memory variants.
                if (key.Contains("_gold") || key.Contains("_free"))
                {
                    continue;
                }

                UpdateContentCount(Common.APP_DIARY);
            }
            if (key.Contains("alarm"))
            {
                UpdateContentCount(Common.APP_ALRAM);
            }
            if (key.Contains("_call"))
            {
                // Call badges go to the call list slot chosen by key suffix, unless the notice was
                // already read.
                if (player.listReadNoticeIcon.Contains(key))
                {
                    continue;
                }

                if (key.Contains("_jh"))
                {
                    UpdateContentCount(Common.APP_TEL_CALLIST[0]);
                }

                if (key.Contains("_hs"))
                {
                    UpdateContentCount(Common.APP_TEL_CALLIST[2]);
                }

                if (key.Contains("_ti"))
                {
                    UpdateContentCount(Common.APP_TEL_CALLIST[1]);
                }

                if (key.Contains("_hy"))
                {
                    UpdateContentCount(Common.APP_TEL_CALLIST[3]);
                }
            }
        }
        // Timed-out special talks whose notice is unread count toward the talk history badge.
        for (int i = 0; i < player.listTimeEndSpecialTalk.Count; i++)
        {
            if (player.listReadNoticeIcon.Contains(player.listTimeEndSpecialTalk[i]))
            {
                continue;
            }
            UpdateContentCount(Common.APP_TALK_HISTORY);
        }

        // Missions that reached MaxCount but were not claimed count toward the to-do badge.
        foreach (KeyValuePair<string, int> item in player.DailyMissionValue)
        {
            TodolistTable tmpdata = GetContentsData<TodolistTable>(item.Key);
            if (tmpdata == null)
            {
                continue;
            }
            if (tmpdata.MaxCount <= item.Value)
            {
                if (!player.DailyMissionCheck.ContainsKey(tmpdata.key))
                {
                    UpdateContentCount(Common.APP_TODOLIST);
                }
            }
        }

        foreach (KeyValuePair<string, int> item in player.TodolistValue)
        {
            TodolistTable tmpdata = GetTodolist(item.Key);
            if (tmpdata == null)
            {
                continue;
            }
            if (tmpdata.MaxCount <= item.Value)
            {
                if (!player.TodolistCheck.ContainsKey(tmpdata.key))
                {
                    UpdateContentCount(Common.APP_TODOLIST);
                }
            }
        }
    }

    /// <summary>
    /// Adds one to the counter, creating it at 1 when missing.
    /// </summary>
    public void UpdateContentCount(string key)
    {
        if (player.dicContentUpdate.ContainsKey(key))
        {
            player.dicContentUpdate[key] += 1;
        }
        else
        {
            player.dicContentUpdate.Add(key, 1);
        }
    }

    /// <summary>
    /// Sets the counter directly, creating it when missing.
    /// </summary>
    public void UpdateContentCount(string key, int count)
    {
        if (player.dicContentUpdate.ContainsKey(key))
        {
            player.dicContentUpdate[key] = count;
        }
        else
        {
            player.dicContentUpdate.Add(key, count);
        }
    }

    public bool isUpdateContentCount(string key)
    {
        if (player.dicContentUpdate.ContainsKey(key))
        {
            if (player.dicContentUpdate[key] > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The entry is removed at zero or below, so isUpdateContentCount then reports false.
    /// </summary>
    public void MinusContentCount(string key)
    {
        if (player.dicContentUpdate.ContainsKey(key))
        {
            player.dicContentUpdate[key] -= 1;
            if (player.dicContentUpdate[key] <= 0)
            {
                player.dicContentUpdate.Remove(key);
            }
        }
    }

    public void RemoveContentCount(string key)
    {
        if (player.dicContentUpdate.ContainsKey(key))
        {
            player.dicContentUpdate.Remove(key);
        }
    }

    /// <summary>
    /// Each pending push is matched to its PushTable row by segment 1 of its key; for example,
    /// "talk_x|PUSH_TALK|2|E_01" uses "PUSH_TALK". Copies of those rows carry the full key, are
    /// sorted with PushTable.Sort, and the keys are written back in that order.
    /// </summary>
    public void SortPush()
    {
        List<PushTable> tmplist = new List<PushTable>();
        for (int i = 0; i < player.listOpenPush.Count; i++)
        {
            string[] values = player.listOpenPush[i].Split('|');
            PushTable tmpdata = GetContentsData<PushTable>(values[1]);
            tmpdata.realKey = player.listOpenPush[i];
            tmplist.Add(new PushTable(tmpdata));
        }

        tmplist.Sort(PushTable.Sort);
        player.listOpenPush.Clear();
        for (int i = 0; i < tmplist.Count; i++)
        {
            player.listOpenPush.Add(tmplist[i].realKey);
        }
    }

    /// <summary>
    /// Returns the highest-priority pending push after sorting, or an empty string when none is
    /// pending.
    /// </summary>
    public string GetOpenPush()
    {
        if (player.listOpenPush.Count > 0)
        {
            return player.listOpenPush[0];
        }
        else
        {
            return string.Empty;
        }
    }

    public void OpenPush(string key)
    {
        // A push once read is never reopened, and a pending one is not added twice. Each new push
        // re-sorts the queue.
        if (player.listReadPush.Contains(key))
        {
            return;
        }

        if (player.listOpenPush.Contains(key))
        {
            return;
        }
        player.listOpenPush.Add(key);
        SortPush();
    }

    /// <summary>
    /// Returns true only the first time a key is opened, so callers can show a popup once.
    /// </summary>
    public bool OpenPopup(string key)
    {
        if (player.listReadPopup.Contains(key))
        {
            return false;
        }

        if (player.listOpenPopup.Contains(key))
        {
            return false;
        }
        player.listOpenPopup.Add(key);
        return true;
    }

    /// <summary>
    /// Marks a push read even if it was never opened, which blocks it from OpenPush later.
    /// </summary>
    public void ReadPush(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        player.listOpenPush.Remove(key);
        player.listReadPush.Add(key);
    }

    public void ReadPopup(string key)
    {
        player.listOpenPopup.Remove(key);
        player.listReadPopup.Add(key);
    }

    /// <summary>
    /// Compares CharTarget exactly and returns every matching call row, open or not.
    /// </summary>
    public List<CallListTable> GetTargetCalllist(string target)
    {
        Dictionary<string, MTable> list = GetContentsData<CallListTable>();
        List<CallListTable> retrunlist = new List<CallListTable>();
        foreach (MTable item in list.Values)
        {
            CallListTable tmptable = item as CallListTable;
            if (tmptable.CharTarget == target)
            {
                retrunlist.Add(tmptable);
            }
        }

        return retrunlist;
    }

    /// <summary>
    /// dicCallkey maps a short number to a call row key, and dicPhoneNum maps a short number or a
    /// dash-free phone number to a character key. Both stay null until LoadStoryContents builds
    /// them.
    /// </summary>
    Dictionary<string, string> dicCallkey;
    Dictionary<string, string> dicPhoneNum;
    public void SetCallShortList()
    {
        dicCallkey = new Dictionary<string, string>();
        Dictionary<string, MTable> CallList = GetContentsData<CallListTable>();

        foreach (KeyValuePair<string, MTable> item in CallList)
        {
            CallListTable tmptable = item.Value as CallListTable;
            // Rows without a short number are skipped, and the first row for a given number wins.
            if (string.IsNullOrEmpty(tmptable.shortNum))
            {
                continue;
            }

            if (!dicCallkey.ContainsKey(tmptable.shortNum))
            {
                dicCallkey.Add(tmptable.shortNum, tmptable.key);
            }
        }
    }

    /// <summary>
    /// Numbers are matched without dashes, since SetPhoneNum stores them stripped.
    /// </summary>
    public bool isTelNumber(string num)
    {
        if (dicPhoneNum.ContainsKey(num))
        {
            return true;
        }
        if (dicCallkey.ContainsKey(num))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first address row's phone number for the character, with any dashes as stored,
    /// or an empty string.
    /// </summary>
    public string GetTelNumber(string target)
    {
        Dictionary<string, MTable> TelList = GetContentsData<TelAddressTable>();
        foreach (KeyValuePair<string, MTable> item in TelList)
        {
            TelAddressTable tmptable = item.Value as TelAddressTable;
            if (tmptable.CharTarget == target)
            {
                return tmptable.PhoneNum;
            }
        }
        return string.Empty;
    }

    public CallListTable GetTelStory(string num)
    {
        // A character's number gives a random call row for that character, with no hour or open
        // check. A short number gives its own row.
        if (dicPhoneNum.ContainsKey(num))
        {
            List<CallListTable> tmpcalllist = GetTargetCalllist(dicPhoneNum[num]);
            if (tmpcalllist.Count == 0)
            {
                return null;
            }
            return tmpcalllist[UnityEngine.Random.Range(0, tmpcalllist.Count)];
        }
        else if (dicCallkey.ContainsKey(num))
        {
            return GetContentsData<CallListTable>(dicCallkey[num]);
        }
        return null;
    }

    public CallListTable GetTelTimeStory(string num, string removekey = "")
    {
        if (dicPhoneNum.ContainsKey(num))
        {
            System.DateTime now = MonoSingleton<TimeManager>.Instance.Now;
            // Hour 0 is treated as 24, to match how call hours are stored.
            int curTime = now.Hour == 0 ? 24 : now.Hour;
            List<CallListTable> tmpcalllist = GetTargetCalllist(dicPhoneNum[num]);
            if (tmpcalllist.Count == 0)
            {
                return null;
            }

            // Keeps this character's rows for the current hour whose story is not yet in history,
            // that have no short number, and whose direction is CALL_DIRECTION.S.
            IEnumerable<CallListTable> calllist =
                (from item in tmpcalllist
                 where item.time == curTime && !player.listHistoryStory.Contains(item.StoryTable) && string.IsNullOrEmpty(item.shortNum)
                 where item.dir == CALL_DIRECTION.S
                 select item);
            tmpcalllist = new List<CallListTable>(calllist);


            if (tmpcalllist.Count == 0)
            {
                return null;
            }

            // removekey excludes one row, for example the call just shown, and an empty result
            // gives null.
            if (!string.IsNullOrEmpty(removekey))
            {
                tmpcalllist.Remove(tmpcalllist.Find(item => item.key.Equals(removekey)));
                if (tmpcalllist.Count == 0)
                {
                    return null;
                }
            }
            CallListTable tmpdata = (tmpcalllist[UnityEngine.Random.Range(0, tmpcalllist.Count)]);
            if (player.listHistoryStory.Contains(tmpdata.StoryTable))
            {
                return null;
            }

            return tmpdata;
        }
        else if (dicCallkey.ContainsKey(num))
        {
            // A short-number call is returned only at its hour, once it is open and before its
            // story is in history.
            CallListTable tmpdata = GetContentsData<CallListTable>(dicCallkey[num]);
            int curTime = MonoSingleton<TimeManager>.Instance.Now.Hour;
            if (curTime == 0)
            {
                curTime = 24;
            }

            if (tmpdata.time != curTime)
            {
                return null;
            }

            if (!tmpdata.isOpen)
            {
                return null;
            }

            if (player.listHistoryStory.Contains(tmpdata.StoryTable))
            {
                return null;
            }

            return tmpdata;
        }
        return null;
    }

    public CallListTable GetMissedCallTable(string target)
    {
        Dictionary<string, MTable> CalllList = GetContentsData<MissedCallTable>();
        List<MissedCallTable> tmpcalllist = new List<MissedCallTable>();

        foreach (MTable item in CalllList.Values)
        {
            MissedCallTable tmptable = item as MissedCallTable;
            if (tmptable.CharTarget == target)
            {
                tmpcalllist.Add(tmptable);
            }
        }

        int curTime = MonoSingleton<TimeManager>.Instance.Now.Hour;
        // Matches rows whose hour range contains the current hour, with EndTime exclusive. For
        // example, time 9 and EndTime 12 match hours 9, 10 and 11. Hour 0 is not mapped to 24
        // here.
        IEnumerable<MissedCallTable> calllist = (from item in tmpcalllist
                                                 where item.time <= curTime && item.EndTime > curTime
                                                 select item);

        tmpcalllist = new List<MissedCallTable>(calllist);
        if (tmpcalllist.Count == 0)
        {
            return null;
        }
        return tmpcalllist[UnityEngine.Random.Range(0, tmpcalllist.Count)];
    }


    public void SetPhoneNum()
    {
        dicPhoneNum = new Dictionary<string, string>();

        Dictionary<string, MTable> TelList = GetContentsData<TelAddressTable>();
        foreach (KeyValuePair<string, MTable> item in TelList)
        {
            TelAddressTable tmptable = item.Value as TelAddressTable;
            // Both the short number and the dash-free phone number point to the character, for
            // example "12-34" is stored as "1234". The first row for a number wins.
            if (!dicPhoneNum.ContainsKey(tmptable.shortNum))
            {
                dicPhoneNum.Add(tmptable.shortNum, tmptable.CharTarget);
            }

            if (!dicPhoneNum.ContainsKey(tmptable.PhoneNum.Replace("-", string.Empty)))
            {
                dicPhoneNum.Add(tmptable.PhoneNum.Replace("-", string.Empty), tmptable.CharTarget);
            }
        }
    }

    /// <summary>
    /// Binds an hour only to a row that exists and has no hour yet, and records it once in
    /// CallTimelist. SetCallTimeAll reapplies the saved hours at login.
    /// </summary>
    public void SaveCallTime(string key, int hour)
    {
        if (!MonoSingleton<DataManager>.Instance.GetContentsData<CallListTable>().ContainsKey(key))
        {
            return;
        }

        CallListTable curdata = MonoSingleton<DataManager>.Instance.GetContentsData<CallListTable>(key);
        if (curdata.time != 0)
        {
            return;
        }

        if (player.CallTimelist == null)
        {
            player.CallTimelist = new Dictionary<string, int>();
        }

        if (player.CallTimelist.ContainsKey(key))
        {
            return;
        }
        player.CallTimelist.Add(key, hour);
        curdata.time = hour;
    }

    /// <summary>
    /// Copies saved hours back onto table rows. Keys no longer in the table are ignored.
    /// </summary>
    public void SetCallTimeAll()
    {
        if (player.CallTimelist == null)
        {
            return;
        }
        Dictionary<string, MTable> ListData = MonoSingleton<DataManager>.Instance.GetContentsData<CallListTable>();
        foreach (KeyValuePair<string, int> item in player.CallTimelist)
        {
            if (ListData.ContainsKey(item.Key))
            {
                CallListTable table = ListData[item.Key] as CallListTable;
                table.time = item.Value;
            }
        }
    }

    #endregion

    #region Player

    /// <summary>
    /// Refreshes the on-screen totals after the change.
    /// </summary>
    public void UpdateGold(int value)
    {
        UpdatePlayerData(M_DATA.GOLD, value);
        AppManager.Instance.UpdateBaseData();
        LocalSaveData();
    }

    /// <summary>
    /// A toast appears only for gains. The save is not forced.
    /// </summary>
    public void UpdatePlayerData(M_DATA type, int value)
    {
        player.UpdateValue(type, value);
        if (value > 0)
        {
            AppManager.Instance.ShowToast(type, value);
        }
        LocalSaveData();
    }

    /// <summary>
    /// types and Value are parallel arrays. Every entry is applied, but only gains appear in the
    /// combined toast.
    /// </summary>
    public void UpdatePlayerData(M_DATA[] types, int[] Value)
    {
        List<M_DATA> tmpType = new List<M_DATA>();
        List<int> tmpValue = new List<int>();
        for (int i = 0; i < types.Length; i++)
        {
            player.UpdateValue(types[i], Value[i]);
            if (Value[i] > 0)
            {
                tmpType.Add(types[i]);
                tmpValue.Add(Value[i]);
            }
        }
        AppManager.Instance.ShowToast(tmpType.ToArray(), tmpValue.ToArray());
        LocalSaveData();
    }

    /// <summary>
    /// Gold, Talk and Battery items turn into counters and return without entering the inventory.
    /// Every other part is added to listItemkeys, and NoAD also turns ads off at once.
    /// </summary>
    public void UpDataItemData(string key)
    {
        ItemTable invenitem = GetContentsData<ItemTable>(key);
        if (invenitem == null)
        {
            return;
        }
        invenitem.Setup();
        switch (invenitem.Parts)
        {
            case M_ITEMPARTS.Gold:
                UpdatePlayerData(new M_DATA[1] { M_DATA.GOLD }, new int[1] { invenitem.Itemvalue });
                return;
            case M_ITEMPARTS.Talk:
                AppManager.Instance.SetAnalytics(RETENTION_TYPE.CHARGE_TALK, invenitem.Script);
                UpdatePlayerData(new M_DATA[1] { M_DATA.MESSAGE }, new int[1] { invenitem.Itemvalue });
                return;
            case M_ITEMPARTS.Battery:
                AppManager.Instance.SetAnalytics(RETENTION_TYPE.CHARGE_BATTERY, invenitem.Script);
                UpdatePlayerData(new M_DATA[1] { M_DATA.STAMINA }, new int[1] { invenitem.Itemvalue });
                return;
            case M_ITEMPARTS.NoAD:
                Day7ADLib.Instance.SetAdFree();
                break;
            case M_ITEMPARTS.Voice:
                break;
        }

        player.listItemkeys.Add(key);
        AppManager.Instance.SetAnalytics(RETENTION_TYPE.BUY_ITEM, invenitem.Script);
        // A clothing part adds its value to its character's points. Target "0" also adds it to
        // characters "1" to "4". Keys containing "Set" do not count as gifts.
        if (invenitem.Parts == M_ITEMPARTS.Hair || invenitem.Parts == M_ITEMPARTS.Top || invenitem.Parts == M_ITEMPARTS.Bottom || invenitem.Parts == M_ITEMPARTS.Bag || invenitem.Parts == M_ITEMPARTS.Acc)
        {
            CharacterTable tmpData = GetCharacterInfo(invenitem.CharTarget);
            if (tmpData != null)
            {
                if (invenitem.CharTarget.Equals("0"))
                {
                    tmpData.AddPoint(invenitem.Itemvalue);
                    for (int i = 1; i < 5; i++)
                    {
                        CharacterTable tmpData2 = GetCharacterInfo(i.ToString());
                        if (tmpData2 != null)
                        {
                            tmpData2.AddPoint(invenitem.Itemvalue);
                        }
                    }
                    if (!invenitem.key.Contains("Set"))
                    {
                        AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToMe);
                    }
                }
                else
                {
                    if (!invenitem.key.Contains("Set"))
                    {
                        AddTodolistPoint(M_TODOLISTSUBTYPE.GiftToYou);
                    }
                }
            }
        }
        // Owning a Voice item sets the player's voice flag.
        if (invenitem.Parts == M_ITEMPARTS.Voice)
        {
            player.isVoice = true;
        }

        LocalSaveData();
    }

    public bool isInvenItem(string key)
    {
        if (player.listItemkeys.Contains(key))
        {
            return true;
        }
        return false;
    }

    public bool isInappkey(string key)
    {
        if (player.listInappkeys.Contains(key))
        {
            return true;
        }
        return false;
    }

    public void addInappkey(string key)
    {
        Dictionary<string, MTable> tempInapp = GetContentsData<InappTable>();
        
        // First throws InvalidOperationException when no row has this Productkey. Only products
        // with a positive limitcount are recorded as bought.
        InappTable inappItem = tempInapp.Where(temp => ((InappTable)temp.Value).Productkey == key).Select(temp => new InappTable((InappTable)temp.Value)).First();
        if (inappItem.limitcount > 0)
        {
            player.listInappkeys.Add(key);
        }

        LocalSaveData();
    }

    public ItemTable GetInvenItemData(string key)
    {
        if (!isInvenItem(key))
        {
            return null;
        }

        return GetContentsData<ItemTable>(key);
    }

    /// <summary>
    /// Unlocks a gallery entry once and saves.
    /// </summary>
    public void UpdateGallery(string key)
    {
        if (player.listGallerykey.Contains(key))
        {
            return;
        }

        player.listGallerykey.Add(key);
        LocalSaveData();
    }

    public bool isGallery(string key)
    {
        if (player.listGallerykey.Contains(key))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Re-adds the point bonus of every owned clothing item and then re-equips the saved items, so
    /// it must run after characters are reset. Items worth 0 are skipped, and target "0" also
    /// spreads its value to characters "1" to "4".
    /// </summary>
    public void LoadCharacterData()
    {
        for (int i = 0; i < player.listItemkeys.Count; i++)
        {
            ItemTable tmpItemtable = GetInvenItemData(player.listItemkeys[i]);
            if (tmpItemtable == null)
            {
                continue;
            }

            if (tmpItemtable.Parts == M_ITEMPARTS.Hair || tmpItemtable.Parts == M_ITEMPARTS.Top || tmpItemtable.Parts == M_ITEMPARTS.Bottom || tmpItemtable.Parts == M_ITEMPARTS.Bag || tmpItemtable.Parts == M_ITEMPARTS.Acc)
            {
                if (tmpItemtable.Itemvalue == 0)
                {
                    continue;
                }
                CharacterTable tmpData = GetCharacterInfo(tmpItemtable.CharTarget);
                if (tmpData != null)
                {
                    tmpData.AddPoint(tmpItemtable.Itemvalue);
                }

                if (tmpData.key.Equals("0"))
                {
                    for (int j = 1; j < 5; j++)
                    {
                        CharacterTable tmpData2 = GetCharacterInfo(j.ToString());
                        if (tmpData2 != null)
                        {
                            tmpData2.AddPoint(tmpItemtable.Itemvalue);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < player.listEquipitemkeys.Count; i++)
        {
            EquipItem(true, player.listEquipitemkeys[i]);
        }
    }

    /// <summary>
    /// Only owned items with a character target are handled. The item is equipped or unequipped
    /// first, then slot conflicts are settled.
    /// </summary>
    public void EquipItem(bool flag, string key)
    {
        ItemTable tmpTable = GetContentsData<ItemTable>(key);
        if (tmpTable == null)
        {
            return;
        }

        ItemTable invenItem = GetInvenItemData(key);
        if (invenItem == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(invenItem.CharTarget))
        {
            return;
        }
        CharacterTable updateTable = GetCharacterInfo(invenItem.CharTarget);
        updateTable.EquipItem(flag, invenItem.Parts, key);
        if (flag)
        {
            // A Set clears every part and then equips the set again.
            if (invenItem.Parts == M_ITEMPARTS.Set)
            {
                updateTable.ClearParts();
                updateTable.EquipItem(flag, invenItem.Parts, key);
            }
            else if (invenItem.Parts != M_ITEMPARTS.Basic && invenItem.Parts != M_ITEMPARTS.Hair)
            {
                // Any other non-basic part removes the Set, and removes a hair that came from a
                // set.
                updateTable.EquipItem(false, M_ITEMPARTS.Set, string.Empty);
                if (updateTable.GetEpuipItem(M_ITEMPARTS.Hair).Contains("Set"))
                {
                    updateTable.EquipItem(false, M_ITEMPARTS.Hair, string.Empty);
                }
            }
            else if (invenItem.Parts == M_ITEMPARTS.Hair)
            {
                // A hair that is not from a set removes an equipped Set.
                if (!updateTable.GetEpuipItem(M_ITEMPARTS.Hair).Contains("Set"))
                {
                    if (updateTable.GetEpuipItem(M_ITEMPARTS.Set).Contains("Set"))
                    {
                        updateTable.EquipItem(false, M_ITEMPARTS.Set, string.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the saved list from every character's equipped parts just before saving.
    /// </summary>
    public void SaveEquipItem()
    {
        player.listEquipitemkeys.Clear();
        foreach (KeyValuePair<string, MTable> item in dicChar)
        {
            CharacterTable data = item.Value as CharacterTable;
            foreach (KeyValuePair<M_ITEMPARTS, string> it in data.dicEquipItem)
            {
                player.listEquipitemkeys.Add(it.Value);
            }
        }
    }

    #endregion

    #region Deleta

    /// <summary>
    /// Starts a new playthrough after an ending. It clears story, talk, push and content state and
    /// deletes the local talk logs, but keeps items, history and the choice history. The finished
    /// ending is recorded, points are reset and rebuilt, Prologue is opened and finished at once,
    /// and the special date stories are reopened.
    /// </summary>
    public void EndingDataReset()
    {
        player.listStorykeys.Clear();
        player.OpenStorykeys.Clear();
        player.dicReadStory.Clear();
        player.curStorydatas.Clear();
        player.ChoiceStoryIndex.Clear();
        player.listReadNoticeIcon.Clear();
        player.listSNS.Clear();
        player.listLikeSNS.Clear();
        player.listRecommandSNS.Clear();
        player.dicTalkListkey.Clear();
        player.dicTalkMemberKey.Clear();
        player.listSpecialTalk.Clear();
        player.listEndSpecialTalk.Clear();
        player.listTimeEndSpecialTalk.Clear();
        player.listSaveSpecialTalk.Clear();
        player.listLikeSNS.Clear();
        player.listRecommandSNS.Clear();
        player.dicDirectListkey.Clear();
        player.listReadPush.Clear();
        player.listOpenPush.Clear();
        player.listReadPopup.Clear();
        player.listOpenPopup.Clear();
        player.BeforeEndingkey.Clear();
        player.dicContentUpdate.Clear();
        player.dicOpenContent.Clear();
        
        player.NextTalkTime = new DateTime();
        player.NextTalkKey = string.Empty;
        player.SpecialTalkLimitTime = new DateTime();

        // ClearPoint(true) clears CharPoints and CharVarPoints, but not CharCallPoints.
        ClearPoint(true);
        DeleteTalkData();
        player.dicMemoryConnectStory.Clear();

        player.isEndingSuccess = false;
        // Recorded before EndingChar is blanked below.
        player.listEndingChar.Add(player.EndingChar);
        AddTodolistPoint(M_TODOLISTSUBTYPE.Ending);
        player.EndingChar = string.Empty;
        player.StorySplitType = StorySplitType.NONE;
        player.CharPoints = new int[4];
        player.CharVarPoints = new int[4];

        // Characters "0" to "4" must exist, because the results are used without a null check.
        GetCharacterInfo("0").Reset();
        GetCharacterInfo("1").Reset();
        GetCharacterInfo("2").Reset();
        GetCharacterInfo("3").Reset();
        GetCharacterInfo("4").Reset();

        LoadRecommand();
        LoadCharacterData();

        AcceptCharterPoint();

        // Keeps Login's first-run path from running again.
        player.isFirst = false;
        SetOpenStoryKey("Prologue");
        SetEndStory("Prologue");
        SetOpenStoryKey("specialdate_hs_1");
        SetOpenStoryKey("specialdate_hs_2");
        SetOpenStoryKey("specialdate_jh_1");
        SetOpenStoryKey("specialdate_jh_2");
        SetOpenStoryKey("specialdate_ti_1");
        SetOpenStoryKey("specialdate_ti_2");
        SetOpenStoryKey("specialdate_hy_1");
        SetOpenStoryKey("specialdate_hy_2");
    }

    public void DeleteItem()
    {
        player.listItemkeys.Clear();
        player.listInappkeys.Clear();
        player.listEquipitemkeys.Clear();
        List<CharacterTable> listChar = GetCharacterlist();
        for (int i = 0; i < listChar.Count; i++)
        {
            listChar[i].ClearParts();
            listChar[i].Reset();
        }
        LoadCharacterData();

        AcceptCharterPoint();
    }

    /// <summary>
    /// Drops progress on the chosen branch (keys with "_A_" or "_B_") from the finished, read and
    /// open lists and from opened content, including SNS likes and recommendations.
    /// </summary>
    public void DeleteBranch()
    {
        // Badge counters are cleared in full and recomputed later by UpdateContentCount.
        player.dicContentUpdate.Clear();
        List<string> tmplist = new List<string>();
        foreach (string key in player.listStorykeys)
        {
            if (player.StorySplitType == 1)
            {
                if (key.Contains("_A_"))
                {
                    tmplist.Add(key);
                }
            }
            else if (player.StorySplitType == 2)
            {
                if (key.Contains("_B_"))
                {
                    tmplist.Add(key);
                }
            }
        }

        for (int i = 0; i < tmplist.Count; i++)
        {
            player.listStorykeys.Remove(tmplist[i]);
        }
        // Removing Branch and EndStory lets the split be chosen again.
        player.listStorykeys.Remove("Branch");
        player.listStorykeys.Remove("EndStory");

        tmplist.Clear();
        foreach (string key in player.dicReadStory.Keys)
        {
            if (player.StorySplitType == 1)
            {
                if (key.Contains("_A_"))
                {
                    tmplist.Add(key);
                }
            }
            else if (player.StorySplitType == 2)
            {
                if (key.Contains("_B_"))
                {
                    tmplist.Add(key);
                }
            }
        }

        for (int i = 0; i < tmplist.Count; i++)
        {
            player.dicReadStory.Remove(tmplist[i]);
        }
        player.listStorykeys.Remove("Branch");
        player.listStorykeys.Remove("EndStory");

        tmplist.Clear();
        foreach (string key in player.OpenStorykeys)
        {
            if (player.StorySplitType == 1)
            {
                if (key.Contains("_A_"))
                {
                    tmplist.Add(key);
                }
            }
            else if (player.StorySplitType == 2)
            {
                if (key.Contains("_B_"))
                {
                    tmplist.Add(key);
                }
            }
        }

        for (int i = 0; i < tmplist.Count; i++)
        {
            player.OpenStorykeys.Remove(tmplist[i]);
        }

        // Walking backward lets RemoveAt run safely. Removed SNS posts also lose their likes and
        // saved recommendations. With no split chosen nothing is removed here.
        foreach (KeyValuePair<string, List<string>> item in player.dicOpenContent)
        {
            for (int i = item.Value.Count - 1; i >= 0; i--)
            {
                string key = item.Value[i];
                if (player.StorySplitType == 1)
                {
                    if (key.Contains("_A_"))
                    {
                        if (item.Key.Equals(typeof(SNSTable).ToString()))
                        {
                            player.listLikeSNS.Remove(key);
                            DeleteRecommand(key);
                        }
                        item.Value.RemoveAt(i);
                    }
                }
                else if (player.StorySplitType == 2)
                {
                    if (key.Contains("_B_"))
                    {
                        if (item.Key.Equals(typeof(SNSTable).ToString()))
                        {
                            player.listLikeSNS.Remove(key);
                            DeleteRecommand(key);
                        }
                        item.Value.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears talk, direct and content unlock state and restarts both timers from now, leaving
    /// finished and open story lists in place.
    /// </summary>
    public void DeleteContents()
    {
        player.dicTalkListkey.Clear();
        player.dicTalkMemberKey.Clear();
        player.dicDirectListkey.Clear();
        player.listSpecialTalk.Clear();
        player.dicOpenContent.Clear();
        player.dicMemoryConnectStory.Clear();

        player.NextTalkKey = string.Empty;
        player.NextTalkTime = MonoSingleton<TimeManager>.Instance.Now;
        player.SpecialTalkLimitTime = MonoSingleton<TimeManager>.Instance.Now;

        player.listSaveSpecialTalk.Clear();
        player.listEndSpecialTalk.Clear();
        player.listTimeEndSpecialTalk.Clear();
    }

    /// <summary>
    /// Only route points are cleared. CharPoints and CharCallPoints are reapplied through
    /// AcceptCharterPoint after the characters are reset.
    /// </summary>
    public void ResetBranchPoint()
    {
        player.CharVarPoints = new int[4];

        GetCharacterInfo("0").Reset();
        GetCharacterInfo("1").Reset();
        GetCharacterInfo("2").Reset();
        GetCharacterInfo("3").Reset();
        GetCharacterInfo("4").Reset();

        LoadRecommand();
        LoadCharacterData();

        AcceptCharterPoint();
    }

    /// <summary>
    /// Removes a story and everything reachable through its NextKeys from the finished, read and
    /// open lists, along with its choice entries and SNS recommendations.
    /// </summary>
    public void DeleteChildStory(string key)
    {
        MainStoryTable tmpData = GetContentsData<MainStoryTable>(key);

        if (player.listStorykeys.Contains(key))
        {
            player.listStorykeys.Remove(key);
            // For a finished memory story the "_gold" and "_free" variants go too; for example,
            // "X_memory" also removes "X_memory_gold". A finished special talk removes its four
            // suffixed sub-stories.
            if (key.Contains("memory"))
            {
                RemoveContinueStory(key);
                DeleteChildStory(key + "_gold");
                DeleteChildStory(key + "_free");
            }
            else if (key.Contains("_specialtalk"))
            {
                RemoveContinueStory(key);
                DeleteChildStory(key + "_jh");
                DeleteChildStory(key + "_ti");
                DeleteChildStory(key + "_hs");
                DeleteChildStory(key + "_hy");
            }
        }

        if (player.dicReadStory.ContainsKey(key))
        {
            player.dicReadStory.Remove(key);
        }

        if (player.OpenStorykeys.Contains(key))
        {
            player.OpenStorykeys.Remove(key);
        }

        // Keys with no table row stop here, after their list entries are gone.
        if (tmpData == null)
        {
            return;
        }
        tmpData.Setup();
        DeleteChoiceIndex(tmpData.key);

        if (tmpData != null)
        {
            if (!string.IsNullOrEmpty(tmpData.ConnectTable) && tmpData.TableNames != null)
            {
                for (int i = 0; i < tmpData.TableNames.Count; i++)
                {
                    string tablename = tmpData.TableNames[i];
                    if (tablename.Equals(typeof(SNSRecommandTable).ToString()))
                    {
                        foreach (string key2 in tmpData.TableKeys[tablename])
                        {
                            player.listLikeSNS.Remove(key2);
                            DeleteRecommand(key2);
                        }
                    }
                }
            }

            // Each NextKeys group is split and every child is removed recursively.
            if (!string.IsNullOrEmpty(tmpData.NextKey))
            {
                for (int i = 0; i < tmpData.NextKeys.Length; i++)
                {
                    string[] tmpitem = tmpData.NextKeys[i].Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
                    for (int j = 0; j < tmpitem.Length; j++)
                    {
                        DeleteChildStory(tmpitem[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replays UpdateStoryData silently from start along NextKeys, with the last group first, until
    /// key is reached. Special date stories stop the walk. A match ends only the current level, so
    /// the caller's other branches are still replayed.
    /// </summary>
    public void ResetCurStory(string start, string key)
    {
        isFirstLosd = true;
        MainStoryTable tmpdata = GetContentsData<MainStoryTable>(start);
        tmpdata.Setup();
        UpdateStoryData(tmpdata);

        if (tmpdata.key.Contains("specialdate_"))
        {
            isFirstLosd = false;
            return;
        }

        if (!string.IsNullOrEmpty(tmpdata.NextKey))
        {
            if (tmpdata.NextKeys != null)
            {
                for (int i = tmpdata.NextKeys.Length - 1; i >= 0; i--)
                {
                    string[] tmpstr = tmpdata.NextKeys[i].Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
                    for (int j = 0; j < tmpstr.Length; j++)
                    {
                        if (tmpstr[j].Equals(key))
                        {
                            isFirstLosd = false;
                            return;
                        }
                        ResetCurStory(tmpstr[j], key);
                    }
                }
            }
        }
        isFirstLosd = false;
    }

    /// <summary>
    /// Branch 0 removes every saved talk line. A nonzero branch removes only lines tagged with that
    /// branch, so branch 2 keeps lines tagged 0 or 1. The log files are then rewritten.
    /// </summary>
    public void ReSetLocalTalkData(int branch)
    {
        foreach (KeyValuePair<string, List<StoryTable>> temp in dicLocalTalkData)
        {
            List<StoryTable> ListStoryData = dicLocalTalkData[temp.Key];
            for (int i = ListStoryData.Count - 1; i >= 0; i--)
            {
                if (branch != 0)
                {
                    if (ListStoryData[i].branchType != branch)
                    {
                        continue;
                    }
                    if (ListStoryData[i].branchType == 0)
                    {
                        continue;
                    }
                }
                ListStoryData.RemoveAt(i);
            }
        }
        LocalSaveTalkData();
    }

    /// <summary>
    /// Forgets all pushes and popups, so each one can appear again.
    /// </summary>
    public void DeleteToastInfo()
    {
        player.listOpenPush.Clear();
        player.listReadPush.Clear();
        player.listOpenPopup.Clear();
        player.listReadPopup.Clear();
    }

    #endregion

    //Local저장 시스템

    #region LocalTalkDataSaveSystem

    public Dictionary<string, List<StoryTable>> dicLocalTalkData = new Dictionary<string, List<StoryTable>>();

    public Dictionary<string, Dictionary<string, List<StoryTable>>> dicLocalTalkTableData = new Dictionary<string, Dictionary<string, List<StoryTable>>>();
    
    /// <summary>
    /// Lines are grouped under "LocalTalk_{key}_{type}", which is also the file name; for example,
    /// "hy" with TALK gives "LocalTalk_hy_TALK". bType 999 tags the line with the current split.
    /// </summary>
    public void SaveTalkData(string key, M_STORY_TYPE type, string tablename, StoryTable data, int bType = 999)
    {
        key = string.Format("LocalTalk_{0}_{1}", key, type);
        if (bType == 999)
        {
            data.branchType = player.StorySplitType;
        }
        else
        {
            data.branchType = bType;
        }
        if (dicLocalTalkData.ContainsKey(key))
        {
            dicLocalTalkData[key].Add(data);
        }
        else
        {
            dicLocalTalkData.Add(key, new List<StoryTable> { data });
        }
    }

    /// <summary>
    /// Writes one log synchronously. Replay mode never writes logs.
    /// </summary>
    public void LocalSaveTalkData(string key, M_STORY_TYPE type)
    {
        if (MonoSingleton<AppManager>.Instance.isReplay)
        {
            return;
        }
        key = string.Format("LocalTalk_{0}_{1}", key, type);
        if (!dicLocalTalkData.ContainsKey(key))
        {
            return;
        }

        XmlParser.Write<StoryTable>(dicLocalTalkData[key], storypath +  string.Format("/{0}", key), true, true, false);
        
    }

    /// <summary>
    /// Writes every log, one per frame, through IESaveTalkData.
    /// </summary>
    public void LocalSaveTalkData()
    {
        if (MonoSingleton<AppManager>.Instance.isReplay)
        {
            return;
        }
        StartCoroutine(IESaveTalkData());
    }

    IEnumerator IESaveTalkData()
    {
        foreach (KeyValuePair<string, List<StoryTable>> item in dicLocalTalkData)
        {
            XmlParser.Write<StoryTable>(item.Value, storypath + string.Format("/{0}", item.Key), true, true, false);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// key is the full "LocalTalk_…" name, not the short key SaveTalkData takes.
    /// </summary>
    IEnumerator IESaveTalkData(string key)
    {
        if (!dicLocalTalkData.ContainsKey(key))
        {
            yield break;
        }
        yield return StartCoroutine(XmlParser.IEWrite<StoryTable>(dicLocalTalkData[key], storypath + string.Format("/{0}", key), true, true, false));
    }

    /// <summary>
    /// Empties memory and deletes every file in storypath whose name contains "LocalTalk_". The
    /// names are collected first and deleted afterwards.
    /// </summary>
    public void DeleteTalkData()
    {
        dicLocalTalkData.Clear();

        DirectoryInfo d = new DirectoryInfo(storypath);
        if (d != null)
        {
            Debug.Log(d.Name);
        }

        List<string> filelist = new List<string>();
        foreach (FileInfo file in d.GetFiles())
        {
            Debug.Log(file.Name);
            if (file.Name.Contains("LocalTalk_"))
            {
                filelist.Add(file.FullName);
            }
        }

        for (int j = 0; j < filelist.Count; j++)
        {
            File.Delete(filelist[j]);
        }
    }

    public void LoadTalkData()
    {
        dicLocalTalkData.Clear();
        DirectoryInfo d = new DirectoryInfo(storypath);
        if (d != null)
        {
            Debug.Log(d.Name);
        }

        // Each log file is loaded under its file name.
        foreach (FileInfo file in d.GetFiles())
        {
            Debug.Log(file.Name);
            if (file.Name.Contains("LocalTalk_"))
            {
                dicLocalTalkData.Add(file.Name, XmlParser.Read<StoryTable>(file.FullName));
            }
        }

        // With no files on disk, the logs are rebuilt from progress: finished or open talk and
        // insta-direct stories, sorted by episode number, replayed up to their read point, and
        // then written out.
        if (dicLocalTalkData.Count == 0)
        {
            List<MTable> listdata = new List<MTable>(GetContentsData<MainStoryTable>().Values.Where((item) => (item.key.Contains("_talk") || item.key.Contains("_instadirect")) && (player.listStorykeys.Contains(item.key) || player.OpenStorykeys.Contains(item.key))));
            listdata.Sort(delegate (MTable x, MTable y)
            {
                // Stories are ordered by the two-digit episode number at positions 2 and 3. For
                // example, "E_09…" gives 9 and "E_10…" gives 10.
                int X = (x.key[2] - '0') * 10 + (x.key[3] - '0');
                int Y = (y.key[2] - '0') * 10 + (y.key[3] - '0');
                if (X < Y)
                {
                    return -1;
                }
                else if (X > Y)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            });

            for (int i = 0; i < listdata.Count; i++)
            {
                MainStoryTable data = listdata[i] as MainStoryTable;
                // Talk type starts as "jh". Keys with "jh" or "hs" use ConnectTableKey, and later
                // checks override earlier ones, so a key containing both "jh" and "ti" gets "ti".
                // Spinoffs are skipped.
                string talktype = "jh";

                if (data.key.Contains("spinoff"))
                {
                    continue;
                }
                if (data.key.Contains("jh"))
                {
                    talktype = data.ConnectTableKey;
                }

                if (data.key.Contains("hs"))
                {
                    talktype = data.ConnectTableKey;
                }
                else if (data.key.Contains("ti"))
                {
                    talktype = "ti";
                }
                else if (data.key.Contains("hy"))
                {
                    talktype = "hy";
                }
                else if (data.key.Contains("sera"))
                {
                    talktype = "sera";
                }
                else if (data.key.Contains("teacher"))
                {
                    talktype = "teacher";
                }
                else if (data.key.Contains("group"))
                {
                    talktype = "group";
                }
                else if (data.key.Contains("gucheol"))
                {
                    talktype = "gucheol";
                }

                // Route A stories are tagged 1, route B stories 2, and shared ones 0.
                int bType = 0;
                if (data.key.Contains("_A_"))
                {
                    bType = 1;
                }
                else if (data.key.Contains("_B_"))
                {
                    bType = 2;
                }

                // A story not available locally is queued for download and left out of this
                // rebuild.
                List<StoryTable> Storys = LoadStoryTable(data.key, string.Format("XML/{0}", data.curFilename));
                if (Storys == null)
                {
                    continue;
                }
                
                M_STORY_TYPE checktype = M_STORY_TYPE.NONE;
                bool isFirst = false;

                // Open stories are replayed only up to the saved read index, and finished ones in
                // full.
                int loop = Storys.Count;
                if (player.OpenStorykeys.Contains(data.key))
                {
                    loop = GetStoryIndex(data.key);
                }

                for (int j = 0; j < loop; j++)
                {
                    Storys[j].Setup();
                    StoryTable story = Storys[j];
                    // TALK and DIRECT rows start a logged section, BASIC rows continue the current
                    // one, and any other type ends it.
                    if (story.type_story == M_STORY_TYPE.TALK)
                    {
                        checktype = story.type_story;
                    }
                    else if (story.type_story == M_STORY_TYPE.DIRECT)
                    {
                        checktype = story.type_story;
                    }
                    else if (story.type_story != M_STORY_TYPE.BASIC)
                    {
                        checktype = M_STORY_TYPE.NONE;
                    }

                    if (checktype == M_STORY_TYPE.TALK || checktype == M_STORY_TYPE.DIRECT)
                    {
                        if (!isFirst)
                        {
                            // Each story's log starts with a date line, set (listdata.Count - i)
                            // days back and formatted "yyyy/MM/dd hh:mm". For example, with 5
                            // stories the first is dated 5 days ago and the last 1 day ago.
                            SaveTalkData(talktype, checktype, data.key, SaveCustomData(DateTime.Now.AddDays(-(listdata.Count - i)).ToString("yyyy/MM/dd hh:mm"), string.Empty, string.Empty, "C", string.Empty), bType);
                            isFirst = true;
                        }

                        // Rows without effects are logged as they are.
                        if (string.IsNullOrEmpty(story.CurStoryObjType))
                        {
                            SaveTalkData(talktype, checktype, data.key, story, bType);
                        }
                        else
                        {
                            for (int w = 0; w < story.arrStoryEffects.Length; w++)
                            {
                                M_STORYEFFECT effecttype = M_Function.GetEnumParse<M_STORYEFFECT>(story.arrStoryEffects[w]);

                                // Insert cuts and free emoji rows are logged with their effects.
                                if (effecttype == M_STORYEFFECT.TalkInsertCut || effecttype == M_STORYEFFECT.TalkEmojiFree)
                                {
                                    SaveTalkData(talktype, checktype, data.key, story, bType);
                                }
                                else if (effecttype == M_STORYEFFECT.SelectionN || effecttype == M_STORYEFFECT.SelectionP)
                                {
                                    // Choice rows take the script of the saved selection for row
                                    // j, while answers use the selection stored for row j-1.
                                    // Clearing CurStoryObjType keeps them from showing as choices
                                    // again, and this changes the cached rows in dicStory.
                                    int curs = GetChoiceIndex(data.key, j);
                                    story.Script = story.arrScript[curs];
                                    story.CurStoryObjType = null;
                                    SaveTalkData(talktype, checktype, data.key, story, bType);
                                }
                                else if (effecttype == M_STORYEFFECT.AnswerP || effecttype == M_STORYEFFECT.AnswerN)
                                {
                                    int curs = GetChoiceIndex(data.key, j - 1);
                                    story.Script = story.arrScript[curs];
                                    story.CurStoryObjType = null;
                                    SaveTalkData(talktype, checktype, data.key, story, bType);
                                }
                            }
                        }
                    }
                }
            }

            LocalSaveTalkData();
        }
    }

    /// <summary>
    /// Builds a synthetic log line. The dir argument goes into ZoomChar.
    /// </summary>
    StoryTable SaveCustomData(string script, string effect, string value, string dir, string chartype)
    {
        StoryTable tmpdata = new StoryTable();
        tmpdata.ZoomChar = dir;
        tmpdata.CurStoryObjType = effect;
        tmpdata.FilePath = value;
        tmpdata.Script = script;
        tmpdata.CharacterType = chartype;
        return tmpdata;
    }

    /// <summary>
    /// Overwrites background.png in storypath.
    /// </summary>
    public void SaveBackgroundFile(byte[] data)
    {
        File.WriteAllBytes(storypath + "/background.png", data);
    }

    public Texture2D LoadBackgroundFile()
    {
        try
        {
            // The 720x1280 size is provisional, because Texture2D.LoadImage resizes the texture to
            // the image. A missing file throws, and the catch returns null.
            var texture = new Texture2D(720, 1280, TextureFormat.ARGB32, false);
            byte[] tempdata = File.ReadAllBytes(storypath + "/background.png");
            if (tempdata == null)
            {
                return null;
            }

            texture.LoadImage(File.ReadAllBytes(storypath + "/background.png"));
            texture.Apply();
            return texture;
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex);
            return null;
        }
    }

    #endregion

    #region OtherData

    /// <summary>
    /// Passes a row's otherkey to AppManager data as "Table_{otherkey}", stored as an empty string
    /// when there is no value. Returns true only when otherkey is set.
    /// </summary>
    public bool isOtherData(MTable data)
    {
        if (!string.IsNullOrEmpty(data.otherkey))
        {
            if (!string.IsNullOrEmpty(data.othervalue))
            {
                AppManager.Instance.AddData(string.Format("Table_{0}", data.otherkey), data.othervalue);
            }
            else
            {
                AppManager.Instance.AddData(string.Format("Table_{0}", data.otherkey), string.Empty);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns an empty string when nothing is stored under "Table_{key}".
    /// </summary>
    public string GetOtherData(string key)
    {
        if (AppManager.Instance.GetData(string.Format("Table_{0}", key)) == null)
        {
            return string.Empty;
        }

        return Convert.ToString(AppManager.Instance.GetData(string.Format("Table_{0}", key)));
    }

    public void RemoveOtherData(string key)
    {
        AppManager.Instance.RemoveData(string.Format("Table_{0}", key));
    }

    #endregion

    /// <summary>
    /// Opens every story on the path from "E_01_C_talk_hs" up to key, without pushes or popups. The
    /// flag is cleared afterwards, so CheckNextStory's next SetOpenStoryKey opens key live.
    /// </summary>
    public void ForceOpenStory(string key)
    {
        isForceOpen = true;
        ForceOpenStoryStart("E_01_C_talk_hs", key);
        isForceOpen = false;
    }

    void ForceOpenStoryStart(string curkey, string key)
    {
        // Already finished stories are ignored by SetOpenStoryKey, but the walk still continues
        // through their NextKeys.
        SetOpenStoryKey(curkey);
        MainStoryTable tmpdata = GetContentsData<MainStoryTable>(curkey);
        if (tmpdata == null)
        {
            return;
        }
        tmpdata.Setup();
        string[] nextkeys = tmpdata.NextKeys;

        // With a split chosen, Branch is followed only along that route's group; the table's own
        // NextKeys stay whole for SetEndStory.
        if (player.StorySplitType != StorySplitType.NONE)
        {
            if (curkey.Equals("Branch"))
            {
                string[] values = tmpdata.NextKeys;
                if (player.StorySplitType == 1)
                {
                    string[] senddata = values[0].Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
                    nextkeys = senddata;
                }
                else if (player.StorySplitType == 2)
                {
                    string[] senddata = values[1].Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
                    nextkeys = senddata;
                }
            }
        }

        // Special date stories end the descent.
        if (curkey.Contains("specialdate_"))
        {
            return;
        }

        if (string.IsNullOrEmpty(tmpdata.NextKey))
        {
            return;
        }

        for (int j = 0; j < nextkeys.Length; j++)
        {
            string[] values = nextkeys[j].Replace("}", string.Empty).Replace("{", string.Empty).Split(',');
            for (int v = 0; v < values.Length; v++)
            {
                // The target key and everything after it are skipped. For example, the group
                // "{E_02,talk_x}" with key "talk_x" recurses only into E_02.
                if (values[v].Equals(key))
                {
                    continue;
                }

                ForceOpenStoryStart(values[v], key);
            }
        }
    }
}
