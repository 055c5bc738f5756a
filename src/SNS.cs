/*
 * Shows a two-tab social feed layer: one tab lists opened SNS entries and the other lists the
 * player's direct talks. StartLayer marks the layer busy, requests base resources and gathers open
 * story keys from the SNS and recommand tables; the load callback runs Init, which finds the UI
 * parts, restores the saved tab from AppManager.dicAppTap and calls Setup. Setup highlights the
 * tab button, clears and rebuilds the chosen list in a coroutine, and refreshes the badges.
 * EndLayer is ignored while loading; otherwise it either plays one pending story or marks the
 * gathered keys ended, then hides the app and, after a delay, clears both tables and deactivates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using M_Defines;

public class SNS : BCLayer, IApplication
{
	/// <summary>
	/// Resource folder prefix, also used by SNSItemScript to load its recommand row prefab.
	/// </summary>
	public static readonly string PrefabPath					= "Prefabs/SNS/";

	/// <summary>
	/// Each value doubles as an index into goTap and as the integer stored in AppManager.dicAppTap
	/// for the SNS app.
	/// </summary>
	public enum TAPTYPE
    {
		NEWSPEED					= 0,
		DIRECTMESSAGE				= 1
	}

	/// <summary>
	/// Compared with dicAppTap in Reset and with the argument in Setup(TAPTYPE), so an unchanged
	/// tab is not rebuilt.
	/// </summary>
	private TAPTYPE _tap;

	private List<SNSTable> datalist;
	/// <summary>
	/// Open story keys from both SNS tables without duplicates; EndLayer consumes them one story at
	/// a time.
	/// </summary>
	private List<string> curStorykeys;

    /// <summary>
    /// True from StartLayer until Init finishes; while it is set, EndLayer returns at once, so a
    /// back press during loading does nothing.
    /// </summary>
    public bool isWaitTime { get; set; }
    public bool isWaitAnimation { get; set; }

    private GameObject goSNSItem								= null;
    private GameObject goDirectItem								= null;

	private GameObject goTapContainer							= null;
	/// <summary>
	/// Index 0 is the newspeed button and index 1 the direct button, matching the TAPTYPE values.
	/// </summary>
	private GameObject[] goTap									= new GameObject[2];

	private GameObject goNewspeedCount							= null;
	private GameObject goDirectCount							= null;
	private UILabel uiNewspeedCount								= null;
	private UILabel uiDirectCount								= null;

	private GameObject goNewspeedScroll							= null;
	private UITable uiNewspeedTable								= null;

	private GameObject goDirectScroll							= null;
	private UITable uiDirectTable								= null;

	void Start()
    {

    }

    void Update()
    {

    }

    public override void StartLayer()
    {
        isWaitTime = true;

		MonoSingleton<DataManager>.Instance.LoadRecommand();

        // With no active app name, Init is delayed in SuccessLoad; otherwise it runs at once.
        if(string.IsNullOrEmpty(MonoSingleton<AppManager>.Instance.ActiveAppName))
        {
            isWaitAnimation = true;
        }
        else
        {
            isWaitAnimation = false;
        }

        MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.INSTA, SuccessLoad);

		curStorykeys = MonoSingleton<DataManager>.Instance.GetOpenStorykey<SNSTable>();

		List<string> temp = MonoSingleton<DataManager>.Instance.GetOpenStorykey<SNSRecommandTable>();

		// Merges recommand keys into the SNS keys, keeping each key once: [a,b] merged with [b,c]
		// gives [a,b,c].
		for( int i = 0; i < temp.Count; i++ )
		{
			if( !curStorykeys.Contains( temp[i] ) )
			{
				curStorykeys.Add( temp[i] );
			}
		}
	}

    void SuccessLoad()
    {
        gameObject.SetActive(true);

        if (isWaitAnimation)
        {
            Invoke("Init", 0.85f);
        }
        else
        {
            Init();
        }
    }

    public override void EndLayer()
    {
        if (isWaitTime)
            return;

		// Runs only when leaving from the newspeed tab. The first key whose MainStoryTable has a
		// file name is shown as a story, removed, and the method returns without hiding the layer;
		// a later call goes on with the rest. For keys [x,y] where only y has a file, the first
		// call shows y and leaves [x], and the next call marks x ended and clears the list.
		if( curStorykeys.Count > 0 && _tap == TAPTYPE.NEWSPEED )
		{
			for( int i = 0; i < curStorykeys.Count; i ++ )
			{
				MainStoryTable tmpData = DataManager.Instance.GetContentsData<MainStoryTable>( curStorykeys[i] );
				
				if( !string.IsNullOrEmpty( tmpData.curFilename ) )
				{
					AppManager.Instance.ShowStory( curStorykeys[i] );
					curStorykeys.RemoveAt( i );
					return;
				}
			}

			DataManager.Instance.SetEndStory( curStorykeys.ToArray() );
			curStorykeys.Clear();
		}
        
        // Outside story state the resources are unloaded and the saved tab is reset to 0, the
        // newspeed tab.
        if (!MonoSingleton<AppManager>.Instance.isStoryState)
        {
            MonoSingleton<ResourceManager>.Instance.UnloadResources();

            MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS] = 0;
        }

        MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_SNS, false);

        StartCoroutine(Active( false ));
    }
    
    /// <summary>
    /// After 0.55 seconds this acts only if the active state differs from flag; when hiding, it
    /// destroys the rows of both tables and calls the base EndLayer before deactivating.
    /// </summary>
    IEnumerator Active(bool flag)
    {
        yield return new WaitForSeconds(0.55f);

        if (flag != gameObject.activeSelf)
        {
            if (!flag)
            {
                M_Function.DestoryChildObject(uiNewspeedTable.gameObject);
                M_Function.DestoryChildObject(uiDirectTable.gameObject);

				base.EndLayer();
            }

            gameObject.SetActive(flag);
        }
    }
	
    #region @TOOL
	/// <summary>
	/// Must run before any Setup call, since Setup and the list coroutines use the objects found
	/// here; the direct row prefab comes from TalkList's folder.
	/// </summary>
	public void Init()
	{
		goSNSItem = Resources.Load<GameObject>( PrefabPath + "SNSItem" );
		goDirectItem = Resources.Load<GameObject>( TalkList.PrefabPath + "BasicTalk" );

		goTapContainer = M_Function.FindChildObject( gameObject, "Bg", "TapContainer" );

		goNewspeedCount = M_Function.FindChildObject( goTapContainer, "Btn_newspeed", "Sprite_point" );
		goDirectCount = M_Function.FindChildObject( goTapContainer, "Btn_direct", "Sprite_point" );
		uiNewspeedCount = M_Function.FindChildComponent<UILabel>( goNewspeedCount, "Label" );
		uiDirectCount = M_Function.FindChildComponent<UILabel>( goDirectCount, "Label" );

		goNewspeedScroll = M_Function.FindChildObject( gameObject, "Bg", "NewspeedScroll", "Panel" );
		uiNewspeedTable = M_Function.FindChildComponent<UITable>( goNewspeedScroll, "Table" );

		goDirectScroll = M_Function.FindChildObject( gameObject, "Bg", "DirectScroll" );
		uiDirectTable = M_Function.FindChildComponent<UITable>( goDirectScroll, "Table" );

		goTap[0] = M_Function.FindChildObject( goTapContainer, "Btn_newspeed" );
		goTap[1] = M_Function.FindChildObject( goTapContainer, "Btn_direct" );

		// Restores the tab saved in AppManager; the cast expects 0 or 1, since Setup indexes goTap
		// with it.
		_tap = (TAPTYPE)MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS];
		
		Setup();

		isWaitTime = false;
	}
	
	public void Reset()
	{
		// Rebuilds only when the saved tab differs from the one shown.
		if( (int)_tap == MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS] )
			return;

		_tap = (TAPTYPE)MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS];
		Setup();
	}

	public void Setup(TAPTYPE tap)
    {
		if( _tap == tap )
			return;

		_tap = tap;
		// Saving the tab in dicAppTap lets Init and Reset restore it later.
		MonoSingleton<AppManager>.Instance.dicAppTap[Common.APP_SNS] = (int)_tap;

		Setup ();      
    }

	public void Setup()
    {
		// Every button is reset to the unselected sprite before the current one is marked
		// selected.
		for( int i = 0; i < goTapContainer.transform.childCount; i ++ )
		{
			goTapContainer.transform.GetChild( i ).GetComponent<UISprite>().spriteName = "7_btn_a";
			goTapContainer.transform.GetChild( i ).GetComponent<UIButton>().normalSprite = "7_btn_a";
        }

		goTap[(int)_tap].GetComponent<UISprite>().spriteName = "7_btn_a_sel";
		goTap[(int)_tap].GetComponent<UIButton>().normalSprite = "7_btn_a_sel";

		switch( _tap )
		{
		case TAPTYPE.NEWSPEED:
			goNewspeedScroll.SetActive( true );
			goDirectScroll.SetActive( false );

			// Clearing first keeps rows from doubling when the tab is rebuilt.
			M_Function.DestoryChildObject( uiNewspeedTable.gameObject );

			StartCoroutine( SetNewspeed() );
			break;
		case TAPTYPE.DIRECTMESSAGE:
			goNewspeedScroll.SetActive( false );
			goDirectScroll.SetActive( true );

			M_Function.DestoryChildObject( uiDirectTable.gameObject );
			
			// A list still being built from an earlier visit of the tab stops adding rows.
			StopCoroutine( "SetDirect" );
			// Started by name so the StopCoroutine call above, which also uses the name, can stop
			// it; SetNewspeed is started by reference and can't be stopped that way.
			StartCoroutine( "SetDirect" );
			break;
		}

		SetTapCount ();
        
    }

	public void SetTapCount()
	{
		// Both badges start hidden; each shows only when DataManager reports an update, with its
		// count from dicContentUpdate.
		goNewspeedCount.SetActive( false );
		goDirectCount.SetActive( false );

		if( DataManager.Instance.isUpdateContentCount( Common.APP_SNS_NEWSPEED ) )
		{
			goNewspeedCount.SetActive( true );
			uiNewspeedCount.text = string.Empty + DataManager.Instance.player.dicContentUpdate[Common.APP_SNS_NEWSPEED];
		}

		if( DataManager.Instance.isUpdateContentCount( Common.APP_SNS_DIRECT ) )
		{
			goDirectCount.SetActive( true );
			uiDirectCount.text = string.Empty + DataManager.Instance.player.dicContentUpdate[Common.APP_SNS_DIRECT];
		}
	}

	IEnumerator SetNewspeed()
	{
		datalist = DataManager.Instance.GetOpenContents<SNSTable>();
		// Orders by the number left after removing "insta", so "insta9" comes before "insta10",
		// unlike string order; int.Parse throws if the rest is not an integer.
		datalist.Sort((a,b)=>
		{
			int af = int.Parse( a.key.Replace( "insta", string.Empty ) );
			int bf = int.Parse( b.key.Replace( "insta", string.Empty ) );
			
			if( af > bf ) return 1;
			if( af < bf ) return -1;
			return 0;
		});

		for( int i = 0; i < datalist.Count; i ++ )
		{
			GameObject go = Instantiate( goSNSItem );
			go.transform.parent = uiNewspeedTable.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// The parent reference lets each row ask this layer to reposition the feed table.
			go.GetComponent<SNSItemScript> ().parent = this;
			go.GetComponent<SNSItemScript>().Setup( datalist[i].key );
		}

		uiNewspeedTable.Reposition();

		// After a 0.5 second wait the scroll view's drag amount is set to 0,0.
		yield return new WaitForSeconds( 0.5f );

		goNewspeedScroll.GetComponent<UIScrollView>().SetDragAmount(0f, 0f, false);
	}
    
	IEnumerator SetDirect()
	{
		List<string> listTalk = new List<string> (DataManager.Instance.player.dicDirectListkey.Values);

		// Chats that are already open move to the front; two chats both open or both not open
		// compare equal.
		List<TalkTable> openTalks = DataManager.Instance.GetOpenContents<TalkTable>();
		listTalk.Sort((first, end)=>{

			TalkTable ft = DataManager.Instance.GetContentsData<TalkTable>(first);
			TalkTable et = DataManager.Instance.GetContentsData<TalkTable>(end);
			bool isOpenFirst = openTalks.Contains(ft);

			if( isOpenFirst == openTalks.Contains(et) )
				return 0;
			else if( isOpenFirst )
				return -1;
			else
				return 1;
		});

		// With no direct talks a toast popup is shown and the loop below adds nothing.
		if (listTalk.Count == 0)
		{
			GameObject cp = MonoSingleton<AppManager>.Instance.ShowGameItem( Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP );
			cp.GetComponent<ToastPopupScript>().Setup( "아직 도착한 다이렉트가 없습니다." );
		}

		for( int i = 0; i < listTalk.Count; i ++ )
		{
			TalkTable tdata = DataManager.Instance.GetContentsData<TalkTable>(listTalk[i]);
			
			GameObject goItem = Instantiate( goDirectItem );
			goItem.transform.parent = uiDirectTable.transform;
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;
			goItem.name = listTalk[i];
			
			// Each row's Setup coroutine finishes before the next row is made, so rows appear one
			// by one and the StopCoroutine call in Setup can halt the list partway.
			yield return StartCoroutine( goItem.GetComponent<BasicTalkScript>().Setup( tdata ) );
		}

		uiDirectTable.Reposition();

		// The table is laid out and the scroll position reset only after all rows exist.
		M_Function.FindParentComponet<UIScrollView>( uiDirectTable.gameObject, "DirectScroll" ).ResetPosition();
	}

	/// <summary>
	/// Called by SNSItemScript after it adds a recommand row, since the row's height changes.
	/// </summary>
	public void RepositionNewspeed()
	{
		uiNewspeedTable.Reposition ();
	}

	public void DoOnClickBack()
	{
		EndLayer();
	}

	public void DoOnClickTap(GameObject go)
	{
		// Button names "Btn_newspeed" and "Btn_direct" give "newspeed" and "direct"; the other
		// tab's rows are destroyed before switching.
		string tapname = go.name.Replace("Btn_", string.Empty );

		if( tapname.Equals( "newspeed" ) )
		{
			M_Function.DestoryChildObject(uiDirectTable.gameObject);
            Setup(TAPTYPE.NEWSPEED);
        }
		if( tapname.Equals( "direct" ) )
		{
			M_Function.DestoryChildObject(uiNewspeedTable.gameObject);
            Setup(TAPTYPE.DIRECTMESSAGE);
		}
	}

	#endregion
}
