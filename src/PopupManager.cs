/*
 * Tracks popups opened through ShowPopup in a list used as a stack, so ClosePopup hides whichever
 * was shown most recently. Awake initializes once, caching the popup camera, its panel and that
 * panel's Background child.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : M_Defines.MonoSingleton<PopupManager>
{
    private Camera cmr;
    private GameObject goPopupPanel;
    private GameObject goBackGround;

    List<GameObject> listPopup = new List<GameObject>();

    private void Awake()
    {
        Initalize();
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public override void Initalize()
    {
        // Once IsInit is true, repeat calls return here without looking anything up again.
        if (IsInit)
            return;

        cmr = AppManager.Instance.GetCamera(M_Defines.M_CAMERA.POPUP);
        goPopupPanel = AppManager.Instance.GetCameraPanel(M_Defines.M_CAMERA.POPUP);
        goBackGround = M_Defines.M_Function.FindChildObject(goPopupPanel, "Background");

        base.Initalize();
    }

    public void ShowPopup(GameObject gObj, bool isShow)
    {
        if(isShow)
        {
            gObj.SetActive(true);
            // Showing the same object twice adds it twice, and hiding it removes only the first
            // entry.
            listPopup.Add(gObj);
        }
        else
        {
            gObj.SetActive(false);
            listPopup.Remove(gObj);
        }
    }

    public bool ClosePopup()
    {
        // Returns false when there is nothing to close, and true after hiding the last-shown
        // popup.
        if (listPopup.Count > 0 )
        {
            ShowPopup(listPopup[listPopup.Count - 1], false);
            return true;
        }

        return false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
    }


}
