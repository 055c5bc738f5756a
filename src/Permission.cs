/*
 * Shows the privacy consent screen. Awake picks a language folder and loads five localized sprites
 * into the main and touch images and into the popup's body, title and button. The first agree
 * button requests the Android permission and shows the popup. The second sets the privacy flag and
 * replaces this scene with the intro.
 */
using UnityEngine;
using SA.Common.Pattern;
using M_Defines;

public class Permission : BCScene {
    private string Imagepath;
    private GameObject goContain;
    private GameObject goPopup;

    private void Awake()
    {
        // Defaults to the "en" folder; the switch gives a few system languages their own folder.
        string lang = "en";
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Korean: lang = "kr"; break;
            case SystemLanguage.Japanese: lang = "jp"; break;
            case SystemLanguage.Thai: lang = "tw"; break;
        }

        // For an unlisted language the path is Images/privacypolicy/en/, which Resources.Load
        // resolves inside a Resources folder.
        Imagepath = string.Format("Images/privacypolicy/{0}/", lang);

        goContain = M_Function.FindChildObject(gameObject, "Camera", "Panel", "Container");

        UI2DSprite T1 = M_Function.FindChildComponent<UI2DSprite>(goContain, "2DSprite_Main");
        UI2DSprite T2 = M_Function.FindChildComponent<UI2DSprite>(goContain, "2DSprite_Touch");

        T1.sprite2D = Resources.Load<Sprite>(Imagepath + "privacypolicy_txt_01");
        T2.sprite2D = Resources.Load<Sprite>(Imagepath + "privacypolicy_txt_02");

        goPopup = M_Function.FindChildObject(gameObject, "Camera", "Panel", "Popup");

        UI2DSprite T3 = M_Function.FindChildComponent<UI2DSprite>(goPopup, "2DSprite_Popup");
        // The title and button sprites are found under the popup sprite's object, so T3 must be
        // found first.
        UI2DSprite T4 = M_Function.FindChildComponent<UI2DSprite>(T3.gameObject, "2DSprite_title");
        UI2DSprite T5 = M_Function.FindChildComponent<UI2DSprite>(T3.gameObject, "2DSprite_btn");

        T3.sprite2D = Resources.Load<Sprite>(Imagepath + "privacypolicy_txt_03");
        T4.sprite2D = Resources.Load<Sprite>(Imagepath + "privacypolicy_txt_04");
        T5.sprite2D = Resources.Load<Sprite>(Imagepath + "privacypolicy_txt_05");
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void ShowPopup()
    {
        goPopup.SetActive(true);
    }

    /// <summary>
    /// The popup is shown right after the permission request call returns.
    /// </summary>
    public void DoOnClickAgree01()
    {
        Day7AdPlugin.AndroidInterface.requestPermission();
        ShowPopup();
    }

    public void DoOnClickAgree02()
    {
        // The flag is set before the scene is replaced with the intro.
        DataManager.Instance.isPrivacy = true;
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_REPLACE, Common.SCENE_INTRO);
    }

    public void DoOnClickPrivacy()
    {
        Application.OpenURL(Common.PrivateDoc);
    }
}
