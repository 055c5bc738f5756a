/*
 * Full-screen layer for special stories whose setup hooks are empty. StartLayer shows the layer
 * and sets isWaitTime before Init, which clears it, so EndLayer ignores back presses until
 * initialisation has finished. After that, EndLayer hides the app through AppManager before the
 * base layer ends.
 */
using UnityEngine;
using M_Defines;

public class SpecialStory : BCLayer, IApplication {
	//--------------------------------------------------
	// IApplication
	//--------------------------------------------------
	public bool isWaitAnimation	{ get; set; }
	public bool isWaitTime     	{ get; set; }

    void Start()
    {
    }

    void Update()
    {
    }

    public override void StartLayer()
    {        
        gameObject.SetActive( true );

        isWaitTime = true;

        Init();
    }

    public override void EndLayer()
    {
        if( isWaitTime )
            return;
        
        MonoSingleton<AppManager>.Instance.ShowApp(Common.APP_SPECIALSTORY, false, false);

        base.EndLayer();
    }

	//-------------------------------------------------- 
	// Botton Event
	//--------------------------------------------------
	public void DoOnClickBack() {
		EndLayer ();
	}


	//-------------------------------------------------- 
	// Set Data
	//--------------------------------------------------
	public void Init() {
		Setup ();

        isWaitTime = false;
	}

	public void Setup() {
	}
	
	public void SetDetail() {

	}
}
