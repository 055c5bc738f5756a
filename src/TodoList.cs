using UnityEngine;
using M_Defines;

public class TodoList : BCLayer, IApplication
{
	public bool isWaitTime{get;set;}
	public bool isWaitAnimation{get;set;}

	void Start () {
	}

	void Update () {
	}

    public override void StartLayer()
    {
		isWaitTime = true;    
        gameObject.SetActive(true);
        AppManager.Instance.UpdateData += Setup;
        Invoke("Init",0.85f);
    }

    public override void EndLayer()
    {
		// A back press during the first 0.85s after StartLayer does nothing, because Init clears
		// this flag only after that delay.
		if (isWaitTime)
			return;

        // Unsubscribing first stops data updates from redrawing rows on a layer that is closed.
        AppManager.Instance.UpdateData -= Setup;
        AppManager.Instance.ShowApp(Common.APP_TODOLIST, false,false,Vector3.zero);
        base.EndLayer();
    }

    public void Init()
    {
		isWaitTime = false;
    }

    public void Setup()
    {        
        var itemList = gameObject.GetComponentsInChildren<TodoItem>();

        foreach (TodoItem item in itemList)
        {
            item.Setup();
        }

        MonoSingleton<AppManager>.Instance.ShowPushPopup();

    }

    public void DoOnClickBack()
    {
        EndLayer();
    }

}
