/*
 * Shows a cover screen with the title and text of a CoverTable row and, for illustrated types, its
 * picture. StartLayer must run first: Init looks up the labels and resets isNext. It finds the
 * image only for non-NORMAL types and the sub label only for MEMORY. Setup(key) then loads the row
 * and fills the screen before starting EndTimer. That timer plays a white fade and after one
 * second lets DoOnClick close the layer.
 */
using UnityEngine;
using System.Collections;
using M_Defines;

public class CoverScript : BCLayer, IBase
{
    UI2DSprite uiCoverimg;
    UILabel uiTitle;
    UILabel uiDesc;
    UILabel uiSub;

    /// <summary>
    /// The type decides which children Init looks up. NORMAL has no image, so the switch in Setup
    /// must skip it.
    /// </summary>
    public TYPE_COVER type = TYPE_COVER.NORMAL;

    public enum TYPE_COVER
    {
        NORMAL,
        SPECIAL,
        ENDING,
        MEMORY,
    }

    CoverTable data;

    bool isNext;

    public void Init()
    {
        backKeyEnable = false;

        if(type != TYPE_COVER.NORMAL)
            uiCoverimg = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2DSprite_main");

        uiTitle = M_Function.FindChildComponent<UILabel>(gameObject, "Label_title");
        uiDesc = M_Function.FindChildComponent<UILabel>(gameObject, "Label_desc");
        if (type == TYPE_COVER.MEMORY)
            uiSub = M_Function.FindChildComponent<UILabel>(gameObject, "Label_sub");

        // Clicks are ignored from here until EndTimer has waited its second.
        isNext = false;
    }

    public void Setup(string key)
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<CoverTable>(key);
        Setup();
    }

    /// <summary>
    /// Declared with new, so it hides the base member and only runs when called through a
    /// CoverScript reference.
    /// </summary>
    public new void Setup()
    {
        uiTitle.text = data.name;
        uiDesc.text = data.Script;
        switch (type)
        {
            case TYPE_COVER.SPECIAL: case TYPE_COVER.ENDING:
                uiCoverimg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_ILLUST, data.filename);
                break;
            case TYPE_COVER.MEMORY:
                uiCoverimg.sprite2D = MonoSingleton<ResourceManager>.Instance.LoadAssetbundle<Sprite>(Common.ASSETBUNDLE_ILLUST, data.filename);
                // The animated sprite shows only when the row names another key.
                if (string.IsNullOrEmpty(data.otherkey))
                    M_Function.FindChildObject(gameObject, "2D Sprite_ani").SetActive(false);
                else
                    M_Function.FindChildObject(gameObject, "2D Sprite_ani").SetActive(true);
                break;
        }

        // Each Setup call starts its own timer.
        StartCoroutine(EndTimer());
    }

    public override void StartLayer()
    {
        Init();

        gameObject.SetActive(true);
        base.StartLayer();
    }

    public override void EndLayer()
    {
        base.EndLayer();
        gameObject.SetActive(false);
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(0.5f);

        gameObject.SetActive(true);
    }

    IEnumerator EndTimer()
    {
        MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_OUT, Vector3.zero, 1.0f);

        yield return new WaitForSeconds(1f);
        isNext = true;
    }

    /// <summary>
    /// Early clicks are dropped. A later click ends the layer and plays the white fade again.
    /// </summary>
    public void DoOnClick()
    {
        if (!isNext)
            return;

        EndLayer();
        MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_WHITEFADE_OUT, Vector3.zero, 1.0f);
    }

}
