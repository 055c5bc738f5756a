/*
 * Shows a character profile card. StartLayer looks up the image and three labels, then fades the
 * panel in from transparent while shrinking it from 110% scale to full size. Setup(sprite,
 * charkey) reads the character from DataManager and fills the card.
 */
using M_Defines;
using System;
using UnityEngine;

public class ProfilePopup : BCLayer, IPopupUI, IBase
{
    private UI2DSprite ProfileImg;

    private UILabel uiName;

    private UILabel uiAge;

    private UILabel uiSpecial;

    private CharacterTable data;

    public event EventHandler<EventArgs> OnClose;

    public void Init()
    {
        ProfileImg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2D Sprite");
        uiName = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_name", "Label_desc");
        uiAge = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_age", "Label_desc");
        uiSpecial = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_special", "Label_desc");
    }

    public void Setup()
    {
    }

    public void Setup(Sprite sprite, string charkey)
    {
        data = MonoSingleton<DataManager>.Instance.GetCharacterInfo(charkey);
        ProfileImg.sprite2D = sprite;
        // Init must have run, through StartLayer, before this call, or the image and label fields
        // are null.
        Setup(data.Name, data.Age, data.Script);
    }

    public void Setup(string name, string age, string special)
    {
        // The literal text FullName inside the character's name is swapped for the player's full
        // name.
        name = name.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName);
        uiName.text = name;
        uiAge.text = age;
        uiSpecial.text = special;
    }

    public override void StartLayer()
    {
        Init();
        // Alpha and scale are set before activation so the first visible frame matches the start
        // of both tweens.
        GetComponent<UIPanel>().alpha = 0f;
        transform.localScale = Vector3.one * 1.1f;
        gameObject.SetActive(true);
        M_Function.DefaultTweenAlpha(gameObject, 0f, 1f, 0.5f, 0f);
        M_Function.DefaultTweenScale(gameObject, Vector3.one * 1.1f, Vector3.one, 0.25f, 0f);
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        base.EndLayer();
    }

    public override void DoOnClickClose()
    {
        EndLayer();
    }
}
