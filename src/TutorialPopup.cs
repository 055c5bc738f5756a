/*
 * Shows tutorial images from a six-sprite list and chains some pages together on close.
 */
using System;
using System.Collections.Generic;
using M_Defines;
using UnityEngine;

public class TutorialPopup : BCLayer, IPopupUI
{

    public event EventHandler<EventArgs> OnClose;

    public GameObject goSprite;
    public int index = -1;
    public List<Sprite> listTexture = new List<Sprite>();

    public void Init()
    {
        goSprite = M_Function.FindChildObject(this.gameObject, "2D Sprite");
        listTexture.Clear();
        // Loads 24_bg_1 through 24_bg_6 into indices 0 to 5, so index is zero-based while the
        // sprite names start at 1.
        for(int i = 1; i < 7; i++)
        {
            listTexture.Add(MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_TUTORIAL, "24_bg_"+ i));
        }

    }

    public void Setup()
    {
        UI2DSprite targetObject = goSprite.GetComponent<UI2DSprite>();
        targetObject.sprite2D = listTexture[index];
        targetObject.MakePixelPerfect();
        // Every page shown, including pages reached by chaining, is added to the player's
        // checked-tutorial list.
        MonoSingleton<DataManager>.Instance.player.listCheckTutorial.Add(index);

    }

    public void Setup(int key)
    {
        index = key;
        this.Init();
        this.Setup();
    }

    public override void StartLayer()
    {
        // An index outside 0 to 5, such as the -1 default, ends the popup without showing it.
        if (index < 0 || index >= listTexture.Count)
        {
            this.EndLayer();
            return;
        }
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(this.gameObject);

    }

    public override void EndLayer()
    {
        this.gameObject.SetActive(false);
        base.EndLayer();
    }

    public override void DoOnClickClose()
    {
        // Index 1 moves on to page 2 and index 4 to page 5 instead of closing; any other page
        // closes and resets index to -1.
        if(index == 1)
        {
            index++;
            this.Setup();
        }
        else if(index == 4)
        {
            index++;
            this.Setup();
        }
        else
        {
            index = -1;
            base.DoOnClickClose();
        }
    }
}
