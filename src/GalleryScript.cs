/*
 * Gallery app layer with four tabs (profile, minicut, illustration, background) that fills one
 * scroll table with image rows for the chosen tab. StartLayer fetches all GalleryTable rows while
 * the base resources load. Init then groups the rows by image type, wires up the tab widgets and
 * opens the tab last stored in AppManager.dicAppTap. Setup(TAPTYPE) clears the table, relabels
 * every tab with its item count and builds the new tab's content. A coroutine then repositions the
 * table and springs the scroll view back. Tab taps and closing are ignored until Init has
 * finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using System.Linq;
using M_Defines;

public class GalleryScript : BCLayer, IApplication
{
	public static readonly string PrefabPath = "Prefabs/Gallery/";

	/// <summary>
	/// Values 0 to 3 index tapNames, posArrow and the per-tab lists. MAX is the tab count.
	/// </summary>
	public enum TAPTYPE
	{
		Profile = 0 ,
		Minicut ,
		Illust ,
		Background ,
		MAX,
	}

	private TAPTYPE tap = TAPTYPE.Profile;

	GameObject ImageTable;

	GameObject ImageItem;

	GameObject IllustItem;

    GameObject IllustTitle;

	GameObject uiArrow;

	List<UILabel> listTapName = new List<UILabel>();
	string[] tapNames = {"프로필" , "미니컷" , "카메라" , "배경화면"};

	List<GameObject> listTapEnble = new List<GameObject>();

	UITable uiItemTable;

	/// <summary>
	/// Arrow position for each tab, indexed by TAPTYPE.
	/// </summary>
	Vector3[] posArrow = {new Vector3( -535, 425 , 0) , 
						  new Vector3( -535 , 200 , 0),
						  new Vector3( -535, -25 , 0),
						  new Vector3( -535 , -250 , 0)};

	Dictionary< string , MTable > dicAllData;
	
	/// <summary>
	/// One list per tab, indexed by the row's imgType.
	/// </summary>
	List< List<GalleryTable> > listItemgroup = new List< List<GalleryTable> >();
	
    public bool isWaitTime { get; set; }

    public bool isWaitAnimation { get; set; }


    void Start()
    {

    }

    void Update()
    {
      
    }

	public override void StartLayer()
	{
        isWaitTime = true;

        if (string.IsNullOrEmpty(MonoSingleton<AppManager>.Instance.ActiveAppName))
            isWaitAnimation = true;
        else
            isWaitAnimation = false;
		
		MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.GALLERY, SuccessLoad);

		// The rows are fetched here and only split into tabs later, in Init.
		dicAllData = MonoSingleton<DataManager>.Instance.GetContentsData< GalleryTable >();

		MonoSingleton<AudioManager>.Instance.CreateBGM("ui_photobook");

		base.StartLayer();
	}

	void SuccessLoad()
	{
        gameObject.SetActive(true);
        
        if (isWaitAnimation)
            Invoke("Init",  0.85f);
        else
            Init();

    }
	
	public override void EndLayer()
	{
        if (isWaitTime)
            return;		
		
		if(!MonoSingleton<AppManager>.Instance.isStoryState)
			MonoSingleton<ResourceManager>.Instance.UnloadResources();
		
		MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_GALLERY);
		// Stores the open tab so the next Init reopens it.
		MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_GALLERY] =  (int)tap;
	
        StartCoroutine(Active(false));
	}

    IEnumerator Active(bool flag)
    {

        yield return new WaitForSeconds(0.55f);

        if (flag != gameObject.activeSelf)
        {
            if (!flag)
            {
                DeleteItem();
                base.EndLayer();
            }

            gameObject.SetActive(flag);

        }
    }

	void ItemSplit()
	{
		listItemgroup.Clear();

		// Creates exactly four groups, so every row's imgType must cast to 0 through 3.
		for (int i = 0; i < (int)TAPTYPE.MAX ; i ++)
		{
			listItemgroup.Add(new List<GalleryTable>());
		}

		foreach (var data in dicAllData.Values)
		{
			var gdata = (GalleryTable)data;
			listItemgroup[(int)gdata.imgType].Add(gdata);
		}
	}


	public void Init()
	{
		ImageTable = Resources.Load< GameObject >(PrefabPath + "ImageTable");
		ImageItem = Resources.Load< GameObject >(PrefabPath + "ImageItem");
		IllustItem = Resources.Load< GameObject >(PrefabPath + "CameraItem");
		
		
		GameObject goTap = M_Function.FindChildObject(this.gameObject,"Bg", "TapContainer" , "Table");

		for (int i = 0; i < (int)TAPTYPE.MAX ; i ++)
		{
			// Tab objects are named Tap_01 to Tap_04, matching TAPTYPE order plus one.
			// DoOnClickTap parses the same names.
			GameObject goTapItem = M_Function.FindChildObject(goTap , string.Format("Tap_{0}",(i + 1).ToString("d2")));
			listTapName.Add(M_Function.FindChildComponent<UILabel>(goTapItem, "Label"));
			listTapEnble.Add(M_Function.FindChildObject(goTapItem, "Sprite_enable"));
		}

		uiArrow = M_Function.FindChildObject(this.gameObject, "Bg", "ItemContainer", "BG", "Sprite");
		uiItemTable = M_Function.FindChildComponent<UITable>(this.gameObject, "Bg", "ItemContainer", "Scroll View", "Table");

		ItemSplit();

		tap = (TAPTYPE)MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_GALLERY];

		Setup(tap);

        isWaitTime = false;
	}

	public void Setup()
	{		
		// Setup(TAPTYPE) has just shown every Sprite_enable, so hiding it here marks the selected
		// tab.
		listTapEnble[(int)tap].SetActive(false);

		uiArrow.transform.localPosition = posArrow[(int)tap];

		switch (tap)
		{
		case TAPTYPE.Profile:
			SetProfile();
			break;
		case TAPTYPE.Minicut:
			SetMiniCut();
			break;
		case TAPTYPE.Illust:
			SetIllust();
			break;
		case TAPTYPE.Background:
			SetBackground();
			break;

		}

        // Repositions at end of frame, after the new rows exist. At the next end of frame it
        // springs the scroll view to position zero.
        StartCoroutine(repostion());

		MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_GALLERY] =  (int)tap;
	}

    IEnumerator repostion()
    {
        yield return new WaitForEndOfFrame();
        uiItemTable.Reposition();
        yield return new WaitForEndOfFrame();

        M_Function.FindParentComponet<SpringPanel>(uiItemTable.gameObject, "Scroll View").target = Vector3.zero;
        M_Function.FindParentComponet<SpringPanel>(uiItemTable.gameObject, "Scroll View").enabled = true;
    }

	public void Setup( TAPTYPE type )
	{
        DeleteItem();
		
		tap = type;

		for (int i = 0; i < (int)TAPTYPE.MAX ; i ++)
		{
			// Each label reads as the tab name plus its group size. For example, a tab with 7 rows
			// shows its name followed by (7).
			listTapName[i].text = string.Format("{0} ({1})" ,tapNames[i] , listItemgroup[i].Count);
			listTapEnble[i].SetActive(true);
		}

		Setup();
	}
	
	void DeleteItem()
	{
		
		// Removes every row under the item table, including the nested ImageTable rows.
		for (int i = uiItemTable.transform.childCount - 1 ; i >= 0 ; i --)
		{
			Destroy(uiItemTable.transform.GetChild(i).gameObject);
		}
		
	}

	/// <summary>
	/// Builds one row per character that has a small profile image, holding the profile items
	/// assigned to that character.
	/// </summary>
	void SetProfile()
	{
		var characterData = MonoSingleton<DataManager>.Instance.GetCharacterlist();

		Dictionary<string , List<GalleryTable> > dicData = new Dictionary< string, List<GalleryTable> >();

		for (int i = 0 ; i < characterData.Count ; i ++)
		{
			// Assigns each item's RealTarget. A character whose ConnectChar is not "-1" hands its
			// items to that other character. Example: an item with CharTarget "5", where character
			// "5" has ConnectChar "2", gets RealTarget "2" and appears in character "2"'s row.
			for (int j = 0 ; j < listItemgroup[(int)tap].Count ; j ++)
			{
				var item = listItemgroup[(int)tap][j];
				if(characterData[i].key == item.CharTarget && characterData[i].ConnectChar != "-1" )
				{
					item.RealTarget = characterData[i].ConnectChar;
					continue;
				}
				else if(characterData[i].key == item.CharTarget)
				{
					item.RealTarget = characterData[i].key;
				}
			}
		}

		for (int i = 0 ; i < characterData.Count ; i ++)
		{
			if(string.IsNullOrEmpty(characterData[i].SmallProfileimg))
				continue;

			// Where runs lazily, but the foreach below enumerates it in the same pass, so it sees
			// the current i.
			var subitem = listItemgroup[(int)tap].Where(item => item.RealTarget == characterData[i].key);
			
			GameObject goTable = Instantiate(ImageTable) as GameObject;
			goTable.transform.parent = uiItemTable.transform;
			goTable.transform.localPosition = Vector3.zero;
			goTable.transform.localScale = Vector3.one;
			
			foreach (GalleryTable data in subitem)
			{			
				GameObject goItem = Instantiate(ImageItem) as GameObject;
				goItem.transform.parent = goTable.transform;
				goItem.transform.localPosition = Vector3.zero;
				goItem.transform.localScale = Vector3.one;
				goItem.GetComponent<ImageItemScript>().Setup(data.key);
			}
			
			// Each character row is laid out before the outer table.
			goTable.GetComponent<UITable>().Reposition();
		}

		uiItemTable.Reposition();

	}

	void SetMiniCut()
	{
		var data = listItemgroup[(int)tap];

		GameObject goTable = Instantiate(ImageTable) as GameObject;
		goTable.transform.parent = uiItemTable.transform;
		goTable.transform.localPosition = Vector3.zero;
		goTable.transform.localScale = Vector3.one;
		
		foreach (GalleryTable subdata in data)
		{			
			GameObject goItem = Instantiate(ImageItem) as GameObject;
			goItem.transform.parent = goTable.transform;
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;
			goItem.GetComponent<ImageItemScript>().Setup(subdata.key);
		}
		
		goTable.GetComponent<UITable>().Reposition();
		uiItemTable.Reposition();
	}

	void SetIllust()
	{
		// The illustration tab shows one camera prefab instance placed straight in the table,
		// without an ImageTable row.
		GameObject goItem = Instantiate(IllustItem) as GameObject;
		goItem.transform.parent = uiItemTable.transform;
		goItem.transform.localPosition = Vector3.zero;
		goItem.transform.localScale = Vector3.one;

	}

	void SetBackground()
	{
		var data = listItemgroup[(int)tap];

		GameObject goTable = Instantiate(ImageTable) as GameObject;
		goTable.transform.parent = uiItemTable.transform;
		goTable.transform.localPosition = Vector3.zero;
		goTable.transform.localScale = Vector3.one;
		
		foreach (GalleryTable subdata in data)
		{
            // An item with an otherkey is shown only when every '|'-separated key in othervalue is
            // in inventory. For example, "a|b" needs both a and b. Items without an otherkey
            // always appear.
            if (!string.IsNullOrEmpty(subdata.otherkey))
            {
                var getItemKey = subdata.othervalue.Split(new char[] { '|' });

                bool isExcute = true;

                for (int i = 0; i < getItemKey.Length; i++)
                {
                    if (!MonoSingleton<DataManager>.Instance.isInvenItem(getItemKey[i]))
                    {
                        isExcute = false;
                        break;
                    }
                }

                if (!isExcute)
                    continue;
            }

			GameObject goItem = Instantiate(ImageItem) as GameObject;
			goItem.transform.parent = goTable.transform;
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;
			goItem.GetComponent<ImageItemScript>().Setup(subdata.key);

		}
		
		goTable.GetComponent<UITable>().Reposition();
		uiItemTable.Reposition();
	}

	public void DoOnClickTap( GameObject go )
	{
        if (isWaitTime)
            return;

        // Turns a tab object name into its TAPTYPE. "Tap_03" gives 3, then index 2, the
        // illustration tab.
        string count = go.name.Replace("Tap_" , string.Empty);
		int intCount = int.Parse(count);
		Setup((TAPTYPE)(intCount -1 ));
	}

	public void DoOnClickBack()
	{
		EndLayer();
	}
}
