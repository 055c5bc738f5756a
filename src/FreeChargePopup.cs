/*
 * Lists free-charge offers as buttons and opens the matching shop when one is clicked. Setup has
 * no body, so opening runs only the popup animation and background.
 */
using System;
using M_Defines;
using UnityEngine;

public class FreeChargePopup : BCLayer, IPopupUI
{


    public event EventHandler<EventArgs> OnClose;

    public GameObject[] goItems;

    public override void StartLayer()
    {
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        Init();
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }

    public void Init()
    {
        Setup();
    }

    public void Setup()
    {

    }

    public void DoOnClickItem(GameObject gobj)
    {
        // The index passed on is one-based, so the third entry in goItems opens shop 3. The loop
        // has no break, so an object listed twice opens a shop once for each entry.
        for (int i = 0; i < goItems.Length; i++)
        {
            if (goItems[i].Equals(gobj))
            {
                MonoSingleton<AppManager>.Instance.ShowFreeChargeShop(i + 1);
            }
        }
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }
}
