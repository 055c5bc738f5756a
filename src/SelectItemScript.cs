/*
 * One choice button in a story scene. SetUp gives it the plain look and stores its index, point
 * value and target character. SetHint then shows a plus badge and either restyles the button or
 * narrows it. DoOnClick hands the index to parent.SelectStory. Before that it adds the points and
 * records the choice, but only when the value is nonzero and this story position has no recorded
 * choice.
 */
using UnityEngine;
using M_Defines;

public class SelectItemScript : MonoBehaviour
{
    public Story parent;

    int index;

    UILabel uiText;
    UISprite uiBg;
    UILabel uiHint;
    UISprite uiHintTarget;
    CharacterTable cData;

    int addValue;

    // Use this for initialization
    void Awake()
    {
        uiText = M_Function.FindChildComponent<UILabel>(gameObject, "Label");
        uiBg = gameObject.GetComponent<UISprite>();
        uiHint = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_hint", "Label");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUp(int idx, string script, int value, string target)
    {
        index = idx;

        uiText.text = script;
        uiBg.spriteName = "6_3_btn_talk";
        M_Function.FindChildObject(gameObject, "Sprite_hint").SetActive(false);

        UIButton uiBtn = uiBg.GetComponent<UIButton>();
        uiBtn.defaultColor = Color.white;
        uiBtn.hover = Color.white;
        uiBtn.pressed = Color.gray;
        uiBtn.disabledColor = Color.gray;
        // The button fades in each time it is set up.
        M_Function.DefaultTweenAlpha(gameObject, 0, 1, 1, 0, UITweener.Style.Once);
        addValue = value;
        cData = MonoSingleton<DataManager>.Instance.GetCharacterInfo(target);

    }

    public void SetHint(int value, string target, bool isSet = false)
    {
        addValue = value;
        uiHint.text = "+"+value;
        M_Function.FindChildObject(gameObject, "Sprite_hint").SetActive(true);
        cData = MonoSingleton<DataManager>.Instance.GetCharacterInfo(target);

        // With isSet the hint sprite is also made the button's normalSprite, so the button's own
        // sprite swapping keeps the hint look. Without it the width tweens 50 narrower over half a
        // second, e.g. 400 to 350.
        if (isSet)
        {
            transform.localScale = Vector3.one;
            uiBg.spriteName = "6_3_btn_talk_hint";
            UIButton uiBtn = uiBg.GetComponent<UIButton>();
            uiBtn.normalSprite = uiBg.spriteName;
            M_Function.FindChildComponent<UILabel>(gameObject, "Label").color = M_Function.GetColor("b8406cff");
        }
        else
        {
            M_Function.DefaultTweenWitdh(gameObject, uiBg.width, uiBg.width - 50, 0.5f, 0, UITweener.Style.Once);
        }
    }

    public void DoOnClick()
    {
        // Clicks are ignored until the parent story has finished setting up its choices.
        if (!parent.isSelectInit) return;

        // Points are given once per story position. The record key puts the index first, e.g.
        // index 5 of story key ch1 is stored as 5_ch1.
        if (addValue!=0&&!MonoSingleton<DataManager>.Instance.isChoiceIndex(parent.storykey,parent.storyindex))
        {
            //인디케이션 표시
            MonoSingleton<DataManager>.Instance.AddChoicePoint(MonoSingleton<DataManager>.Instance.player.StorySplitType, cData.key, addValue);
            MonoSingleton<AppManager>.Instance.ShowFX(Common.GOBJ_FX_CHOICE_SELECTBOX, new Vector3(0, 0, 0), 2.5f);
            // The effect is shown first and then fetched back to give it the character's small
            // profile image and the added value.
            MonoSingleton<AppManager>.Instance.GetGameItem(Common.GOBJ_FX_CHOICE_SELECTBOX).GetComponent<SelectBoxEffect>().Setup(MonoSingleton<ResourceManager>.Instance.GetSprite( cData.SmallProfileimg),
                addValue.ToString(),
                false);
            MonoSingleton<DataManager>.Instance.AddChoiceIndex(string.Format("{0}_{1}",parent.storyindex,parent.storykey), index);
        }
        // The story advances whether or not points were awarded.
        parent.SelectStory(index);
    }
}
