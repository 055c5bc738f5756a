/*
 * Shows a generic popup with an icon, title, description and accept and cancel buttons, and runs
 * an optional callback for whichever button closes it. Init looks up the child widgets by name,
 * and both StartLayer and InitData call it, so SetImage only works after one of those has run.
 * InitData resets both callbacks, so a caller must assign rAction or cAction after calling it.
 * Each click handler ends the layer first and only then invokes its callback.
 */
using UnityEngine;
using M_Defines;

public class DefaultPopupScript : BCLayer
{
    UILabel uiTitle;
    UILabel uiDesc;
    UISprite uiIcon;
    UISprite uiImg;
    UILabel uiCost;

    public System.Action rAction;
    public System.Action cAction;

    void Init()
    {
        uiTitle = M_Function.FindChildComponent<UILabel>(gameObject, "Title");
        uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Desc");
        uiIcon = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_icon");
        uiImg = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_img");
    }

    public void InitData(string icon, string title, string desc)
    {
        Init();
        uiIcon.spriteName = icon;
        uiTitle.text = title;

        // Description text carrying colour tags gets a white base colour so its own tags show as
        // written; plain text gets a fixed dark grey.
        if(CommonText.isColorText(desc)){
            uiDesc.color = Color.white;
        }else{
            uiDesc.color = M_Function.GetColor("353535ff");
        }
        
        uiDesc.text = desc;

        rAction = null;
        cAction = null;
    }

    public void SetImage(string image)
    {
        uiImg.spriteName = image;
        uiImg.MakePixelPerfect();
    }

    public override void StartLayer()
    {
        Init();
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
        MonoSingleton<AppManager>.Instance.SetPopupBG(true, transform);
        backKeyEnable = true;
        MonoSingleton<AudioManager>.Instance.CreateFX("whitepopup", false, string.Empty);
    }

    public void SetBtnText(string acceptText)
    {
        if (string.IsNullOrEmpty(acceptText))
        {
            return;
        }

        M_Function.FindChildComponent<UILabel>(gameObject, "Btn_accept", "Label").text = acceptText;
    }

    public void SetCost(int cost)
    {
        // The cost label sits under the accept button and is looked up again on each call. The
        // value is formatted with group separators, so 12000 shows as "12,000" under an English
        // culture.
        uiCost = M_Function.FindChildComponent<UILabel>(gameObject, "Btn_accept", "Sprite_cost", "Label");
        uiCost.text = cost.ToString("n0");
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        MonoSingleton<AppManager>.Instance.SetPopupBG(false, transform);
        base.EndLayer();
    }

    public void DoOnClick()
    {
        EndLayer();

        if (rAction != null)
            rAction();
    }

    public void DoOnClickCancel()
    {
        EndLayer();

        if (cAction != null)
        {
            cAction();
        }
    }
}
