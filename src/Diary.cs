/*
 * Diary app layer that lists open diary entries in two scroll tables: normal and memory entries on
 * the left, the rest on the right. StartLayer loads the app's base resources. Once they are
 * loaded, Init runs (delayed when no app is active) and fills the tables. isWaitTime stays true
 * from StartLayer until Init finishes, and EndLayer does nothing meanwhile. Closing hands back to
 * the app screen, then after a short delay clears the tables and deactivates the layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using M_Defines;

public class Diary : BCLayer, IApplication
{
	GameObject goBaseDiaryItem;

    GameObject goMemDiaryItem;

	GameObject goDateDiaryItem;

	UITable uiLeftTable;
	
	UITable uiRightTable;

	public static readonly string PrefabPath = "Prefabs/Diary/";

	private List<DiaryTable> datas = null;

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

        // An empty ActiveAppName makes SuccessLoad delay Init by 0.85 seconds.
        if (string.IsNullOrEmpty(MonoSingleton<AppManager>.Instance.ActiveAppName))
            isWaitAnimation = true;
        else
            isWaitAnimation = false;


        MonoSingleton<ResourceManager>.Instance.LoadBaseResources(M_APPLIST.DIARY, SuccessLoad);
	}

	void SuccessLoad()
	{
        gameObject.SetActive(true);
        
        if (isWaitAnimation)
            Invoke("Init",  0.85f);
        else
            Init();
		
		MonoSingleton<AudioManager>.Instance.CreateBGM("ui_diary");
	}
	
	public override void EndLayer()
	{
        if (isWaitTime)
            return;		
		
		// Resources stay loaded while a story is in progress.
		if(!MonoSingleton<AppManager>.Instance.isStoryState)
			MonoSingleton<ResourceManager>.Instance.UnloadResources();

		MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_DIARY);
        StartCoroutine(Active(false));
	}
	IEnumerator Active( bool flag )
	{
		
		yield return new WaitForSeconds( 0.55f );
		
		// Does nothing when the layer is already in the requested state. On hide, it removes the
		// list rows before base.EndLayer.
		if(flag != gameObject.activeSelf)
		{
			if(!flag)
			{
				M_Function.DestoryChildObject(uiLeftTable.gameObject);
				M_Function.DestoryChildObject(uiRightTable.gameObject);
                base.EndLayer();
            }
			
			gameObject.SetActive(flag);
			
		}
	}

	public void Init()
	{
		goBaseDiaryItem = Resources.Load< GameObject >(PrefabPath + "DiaryItem");
        goMemDiaryItem = Resources.Load<GameObject>(PrefabPath + "MemoryDiaryItem");
		goDateDiaryItem = Resources.Load< GameObject >(PrefabPath + "DateDiaryItem");
		
		uiLeftTable = M_Function.FindChildComponent< UITable >(this.gameObject, "Bg", "Scroll View_left", "Table");
		uiRightTable = M_Function.FindChildComponent< UITable >(this.gameObject, "Bg", "Scroll View_right", "Table");

		datas = MonoSingleton<DataManager>.Instance.GetOpenContents< DiaryTable >();

		// A diary started again while open (after a story played from it) lists its rows anew.
		M_Function.DestoryChildObject(uiLeftTable.gameObject);
		M_Function.DestoryChildObject(uiRightTable.gameObject);
		Setup();

        isWaitTime = false;

	}

	public void Setup ()
	{
        // Sorts a copy, so datas keeps the order GetOpenContents returned.
        List<DiaryTable> sortData = new List<DiaryTable>(datas);

        sortData.Sort(DiaryTable.Sort);

        for (int i = 0; i < sortData.Count; i++)
		{
			var data = sortData[i];

            GameObject goDiaryItem;

            UITable toTable;

            if (data.type == M_DIARYTYPE.NORMAL)
			{
                goDiaryItem = goBaseDiaryItem;

                toTable = uiLeftTable;

                // Left-table entries appear only when open. Entries of other types always go to
                // the right table.
                if(!data.isOpen)
                    continue;
			}
            else if (data.type == M_DIARYTYPE.MEMORY)
            {
                goDiaryItem = goMemDiaryItem;

                toTable = uiLeftTable;

                if (!data.isOpen)
                    continue;
            }
			else
			{
                goDiaryItem = goDateDiaryItem;

                toTable = uiRightTable;
            }

            GameObject goItem = Instantiate(goDiaryItem) as GameObject;
            goItem.transform.parent = toTable.transform;
			goItem.transform.localPosition = Vector3.zero;
			goItem.transform.localScale = Vector3.one;
			
			// Memory entries use the MemoryDiaryItem prefab but are still driven by
			// BasicDiaryScript.
			if(data.type == M_DIARYTYPE.DATE)
                goItem.GetComponent<DateDiaryScript>().Setup(data.key);
            else
                goItem.GetComponent<BasicDiaryScript>().Setup(data.key);
        }
		
		uiLeftTable.Reposition();
		uiRightTable.Reposition();

	}
	
	public void DoOnClickBack()
	{
		EndLayer();
	}
}
