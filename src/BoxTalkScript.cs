/*
 * Shows a talk bubble or narration box with the player's name filled in, places it by screen
 * anchor and animates it in. SetUp picks the sprite and width from the effect type, replaces the
 * name placeholders and sets the text. It then moves the box to its anchor slot and activates it
 * through Show before it slides and fades the box in. Show clears nextAction every time it runs,
 * so click handlers must be subscribed after SetUp. DoOnClick then calls whatever is subscribed.
 */
using UnityEngine;
using M_Defines;

public class BoxTalkScript : MonoBehaviour
{
    private GameObject goBox;
    private UI2DSprite uiBox;
    private UILabel uiText;

    public event System.Action nextAction;

    void Awake()
    {
        goBox = M_Function.FindChildObject(gameObject, "Container", "Box");
        uiBox = goBox.GetComponent<UI2DSprite>();
        uiText = M_Function.FindChildComponent<UILabel>(goBox, "Label");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetUp(M_STORYEFFECT type, string script, M_UIANCHOR anchor)
    {
        // SetUp can run before Awake if the object has never been active, so the child lookups are
        // repeated here when they are still missing.
        if (goBox == null)
        {
            goBox = M_Function.FindChildObject(gameObject, "Container", "Box");
            uiBox = goBox.GetComponent<UI2DSprite>();
            uiText = M_Function.FindChildComponent<UILabel>(goBox, "Label");
        }

        // The default is the talk circle at width 400. BoxS swaps in the narration box at width
        // 350 and slices it with a border so it stretches instead of scaling.
        Sprite t = MonoSingleton<ResourceManager>.Instance.GetSprite("talk_circle");
        uiBox.width = 400;
        if (type == M_STORYEFFECT.BoxS)
        {
            t = MonoSingleton<ResourceManager>.Instance.GetSprite("narration_box");
            uiBox.width = 350;
        }
        uiBox.sprite2D = t;
        if (type == M_STORYEFFECT.BoxS)
        {
            uiBox.type = UIBasicSprite.Type.Sliced;
            uiBox.border = new Vector4(8, 16, 16, 8);
        }
        else
            uiBox.type = UIBasicSprite.Type.Simple;
        // The two placeholders are checked separately, so a script holding both gets both
        // replaced, and ReplaceJosa runs again after each substitution.
        if (script.Contains("FullName"))
        {
            script = script.Replace("FullName", MonoSingleton<DataManager>.Instance.player.FullName);
            script = Myevan.Korean.ReplaceJosa(script);
        }
        if(script.Contains("UserName"))
        {
            script = script.Replace("UserName", MonoSingleton<DataManager>.Instance.player.Name);
            script = Myevan.Korean.ReplaceJosa(script);
        }

        uiText.text = script;
        // Anchor values start at 1, so an anchor of value 1 reads BoxTextPos[0]. An anchor of
        // value 0 would index -1 and throw.
        goBox.transform.localPosition = Common.BoxTextPos[(int)anchor - 1];

        // Show also clears nextAction, so any handler subscribed before this call is dropped.
        Show(true);
        // The tween ends at the slot set above. Left-side anchors start 50 units further left and
        // right-side anchors 50 further right. Any other anchor gets no slide, only the fade.
        switch (anchor)
        {
            case M_UIANCHOR.TOP_LEFT: case M_UIANCHOR.LEFT: case M_UIANCHOR.BOTTOM_LEFT:
                M_Function.DefaultTweenPosition(goBox, goBox.transform.localPosition + new Vector3(-50, 0, 0), goBox.transform.localPosition, 1.0f, 0, UITweener.Style.Once);
                break;
            case M_UIANCHOR.TOP_RIGHT: case M_UIANCHOR.RIGHT: case M_UIANCHOR.BOTTOM_RIGHT:
                M_Function.DefaultTweenPosition(goBox, goBox.transform.localPosition + new Vector3(50, 0, 0), goBox.transform.localPosition, 1.0f, 0, UITweener.Style.Once);
                break;
        }
        M_Function.DefaultTweenAlpha(goBox, 0, 1, 1, 0, UITweener.Style.Once);
    }

    public void Show(bool flag)
    {
        // Subscribers are cleared on hide as well as on show.
        nextAction = null;
        gameObject.SetActive(flag);
    }

    public void DoOnClick()
    {
        // A click with no subscriber does nothing.
        if (nextAction != null)
        {
            nextAction();
        }
    }

}
