/*
 * Runs the story branch choice screen. StartLayer sets AppManager's story state, and Init caches
 * the scene objects, lays out the buttons from the player's StorySplitType, then resets the
 * hearts, highlights and selection. A click on either side counts only while SelectIndex is 0: it
 * hides the other side's line and heart and enables the Animator. Five seconds later it plays a
 * sound and either closes or opens the character-select popup for the chosen side. EndLayer turns
 * the Animator off and clears the story state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using M_Defines;


public class TurningPointPopup : BCLayer
{

    GameObject goMainContainer;

    GameObject goBtnSelectA;
    GameObject goBtnSelectB;

    GameObject goBtnSelectA_Re;
    GameObject goBtnSelectB_Re;

    GameObject goHeart_L;
    GameObject goHeart_R;
    GameObject goSelectLine_L;
    GameObject goSelectLine_R;
    GameObject goHighlight_L;
    GameObject goHighlight_R;
    UILabel uiTip;

    Animator ani;

    /// <summary>
    /// Also works as a click lock: any non-zero value makes both select handlers return at once
    /// until Setup sets it back to 0.
    /// </summary>
    public int SelectIndex = 0; //0 선택없음 1 왼쪽 2 오른쪽

    private void Awake()
    {
    }
    public override void StartLayer()
    {
        this.gameObject.SetActive(true);

        // isStoryState stays true while this popup is open and is cleared in EndLayer.
        MonoSingleton<AppManager>.Instance.isStoryState = true;
        Init();
    }
    public override void EndLayer()
    {
        // The Animator stays off until a side is chosen again on a later showing.
        ani.enabled = false;
        MonoSingleton<AppManager>.Instance.isStoryState = false;
        this.gameObject.SetActive(false);
        base.EndLayer();
    }

    public void Init()
    {
        goMainContainer = M_Function.FindChildObject(this.gameObject, "main");
        goBtnSelectA = M_Function.FindChildObject(goMainContainer, "btn_Select_01");        
        goBtnSelectB = M_Function.FindChildObject(goMainContainer, "btn_Select_02");
        goBtnSelectA_Re = M_Function.FindChildObject(goMainContainer, "btn_SelectRe_01");
        goBtnSelectB_Re = M_Function.FindChildObject(goMainContainer, "btn_SelectRe_02");

        goHeart_L = M_Function.FindChildObject(goMainContainer, "Sprite_mid", "Panel", "Sprite_heart_left");
        goHeart_R = M_Function.FindChildObject(goMainContainer, "Sprite_mid", "Panel", "Sprite_heart_right");
        goSelectLine_L = M_Function.FindChildObject(goMainContainer, "Panel", "Sprite_Select_01");
        goSelectLine_R = M_Function.FindChildObject(goMainContainer, "Panel", "Sprite_Select_02");

        goHighlight_L = M_Function.FindChildObject(goMainContainer, "Sprite_left", "Sprite");
        goHighlight_R = M_Function.FindChildObject(goMainContainer, "Sprite_right", "Sprite");

        uiTip = M_Function.FindChildComponent<UILabel>(this.gameObject, "Label");

        ani = this.GetComponent<Animator>();

        // Type 0 has no earlier choice: both plain buttons show and the close button is hidden, so
        // a side has to be picked.
        if (MonoSingleton<DataManager>.Instance.player.StorySplitType == 0)
        {
            goBtnSelectA.SetActive(true);
            goBtnSelectB.SetActive(true);
            goBtnSelectA_Re.SetActive(false);
            goBtnSelectB_Re.SetActive(false);
            uiTip.text = CommonText.GetText(31);
            M_Function.FindChildObject(this.gameObject, "Btn_close").SetActive(false);
        }else if(MonoSingleton<DataManager>.Instance.player.StorySplitType == 1)
        {
            // Types 1 and 2 mirror each other: the side matching the type keeps its plain button,
            // the other side gets the Re button with CHANGE_ROOT_COST in "n0" grouping, and the
            // close button is shown.
            goBtnSelectA.SetActive(true);
            goBtnSelectB.SetActive(false);
            goBtnSelectA_Re.SetActive(false);
            goBtnSelectB_Re.SetActive(true);
            M_Function.FindChildComponent<UILabel>(goBtnSelectB_Re, "Sprite_cost", "Label").text = Common.CHANGE_ROOT_COST.ToString("n0");

            uiTip.text = CommonText.GetText(32);
            M_Function.FindChildObject(this.gameObject, "Btn_close").SetActive(true);
        }
        else if (MonoSingleton<DataManager>.Instance.player.StorySplitType == 2)
        {
            goBtnSelectA.SetActive(false);
            goBtnSelectB.SetActive(true);
            goBtnSelectA_Re.SetActive(true);
            goBtnSelectB_Re.SetActive(false);
            M_Function.FindChildComponent<UILabel>(goBtnSelectA_Re, "Sprite_cost", "Label").text = Common.CHANGE_ROOT_COST.ToString("n0");
            uiTip.text = CommonText.GetText(32);
            M_Function.FindChildObject(this.gameObject, "Btn_close").SetActive(true);
        }

        // Runs for every type; for values other than 0, 1 and 2 the buttons and tip text stay as
        // they already were.
        goHeart_L.SetActive(true);
        goHeart_R.SetActive(true);

        Setup();
    }

    private void Setup()
    {
        goHeart_L.SetActive(true);
        // Both hearts go back to the same local position (0, 150, 0) each time the popup opens,
        // before a choice changes anything.
        goHeart_L.transform.localPosition = new Vector3(0, 172 - 22, 0);
        goHeart_R.SetActive(true);
        goHeart_R.transform.localPosition = new Vector3(0, 172 - 22, 0);

        goSelectLine_L.SetActive(true);
        goHighlight_L.SetActive(false);
        goHeart_L.SetActive(true);
        goSelectLine_R.SetActive(true);
        goHighlight_R.SetActive(false);
        goHeart_R.SetActive(true);

        // The shared Panel stays hidden until a side is chosen; StartAnim_A and StartAnim_B turn
        // it back on.
        M_Function.FindChildObject(goMainContainer, "Panel").SetActive(false);

        this.SelectIndex = 0;
    }

    /// <summary>
    /// Left-side choice: removes the right line and heart, then enables the Animator that EndLayer
    /// had disabled.
    /// </summary>
    void StartAnim_A()
    {

        goSelectLine_R.SetActive(false);
        goHeart_R.SetActive(false);

        M_Function.FindChildObject(goMainContainer, "Panel").SetActive(true);
        ani.enabled = true;
    }
    void StartAnim_B()
    {
        goSelectLine_L.SetActive(false);
        goHeart_L.SetActive(false);

        M_Function.FindChildObject(goMainContainer, "Panel").SetActive(true);
        ani.enabled = true;
    }

    /// <summary>
    /// Any SelectIndex other than 2, including 0, lights the left highlight.
    /// </summary>
    public void SetActiveHighlight()
    {
        if(SelectIndex == 2)
        {
            goHighlight_R.SetActive(true);
        }
        else
        {
            goHighlight_L.SetActive(true);
        }

    }

    
    /// <summary>
    /// Only the first click counts; later clicks on either button return until Setup resets
    /// SelectIndex.
    /// </summary>
    public void DoOnClickSelect_01()
    {
        if (this.SelectIndex != 0)
            return;
        this.SelectIndex = 1;
        this.StartAnim_A();
        this.StartCoroutine(ShowPopup(1));

    }

    public void DoOnClickSelect_02()
    {
        if (this.SelectIndex != 0)
            return;
        this.SelectIndex = 2;
        this.StartAnim_B();
        this.StartCoroutine(ShowPopup(2));
    }

    IEnumerator ShowPopup(int idx)
    {
        // Fixed five-second wait while the enabled animation runs, before anything is decided.
        yield return new WaitForSeconds(5);
        MonoSingleton<AudioManager>.Instance.CreateFX("rootchoice", false, string.Empty);
        // Picking the side that matches StorySplitType only closes. Picking a different side opens
        // character select with that index, so for type 1 the left button just closes and the
        // right Re button leads on.
        if (MonoSingleton<DataManager>.Instance.player.StorySplitType != idx)
        {
            if (MonoSingleton<DataManager>.Instance.player.StorySplitType == 0)
            {
                // For type 0 the character-select popup is prepared with ReadyGameItem before this
                // popup ends, whereas a branch change ends this popup first and then calls
                // ShowGameItem.
                MonoSingleton<AppManager>.Instance.ReadyGameItem(Common.GOBJ_CHARSELECT_POPUP, M_CAMERA.POPUP).GetComponent<CharacterSelectPopupScript>().Setidx(idx);
                EndLayer();
            }
            else
            {
                EndLayer();
                MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_CHARSELECT_POPUP, M_CAMERA.POPUP).GetComponent<CharacterSelectPopupScript>().Setidx(idx);
            }
        }
        else
        {
            EndLayer();
        }
        yield break;
    }
}
