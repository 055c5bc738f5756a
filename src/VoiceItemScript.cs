/*
 * Caches the child widgets of one voice list entry and records a key.
 */
using M_Defines;
using UnityEngine;

public class VoiceItemScript : MonoBehaviour
{
    public string key { get; set; }
    public string itemkey;

    UISprite uiProfilebg;
    UI2DSprite uiProfile;
    UILabel uiName;

    UISprite uiBuybtn;
    UILabel uiPrice;

    GameObject goMute;
    private InappTable data;

    void Awake()
    {
    }

    public void Init()
    {
        uiProfile = M_Function.FindChildComponent<UI2DSprite>(this.gameObject, "2DSprite_profile");
        uiProfilebg = M_Function.FindChildComponent<UISprite>(this.gameObject, "Sprite_profilebg");
        goMute = M_Function.FindChildObject(this.gameObject, "Sprite", "Sprite_x");
        uiBuybtn = M_Function.FindChildComponent<UISprite>(this.gameObject, "btn_buy");
        // Looked up under the buy button, so uiBuybtn must be found first.
        uiPrice = M_Function.FindChildComponent<UILabel>(uiBuybtn.gameObject, "Label");

        uiName = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label");
    }

    public void Setup()
    {

    }

    public void Setup(string itemkey)
    {
        // Sets the key property; the itemkey field and data are not written here.
        key = itemkey;
    }

    public void DoOnClick()
    {
    }

}
