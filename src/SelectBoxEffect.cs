using UnityEngine;
using M_Defines;

/// <summary>
/// The affection effect shown after a choice: the character's profile picture and the points
/// gained. AppManager shows and hides the object (ShowFX); Setup fills it.
/// </summary>
public class SelectBoxEffect : MonoBehaviour
{
    private UI2DSprite uiProfile;
    private UILabel uiPoint;
    private GameObject goStoryPoint;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (uiProfile != null)
            return;

        uiProfile = M_Function.FindChildComponent<UI2DSprite>(gameObject, "Sprite_hint", "2DSprite_profile");
        uiPoint = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_hint", "Label");
        goStoryPoint = M_Function.FindChildObject(gameObject, "Sprite_hint", "Sprite_story");
    }

    /// <summary>
    /// isStory marks the bonus given at the end of a story rather than for a choice.
    /// </summary>
    public void Setup(Sprite profile, string point, bool isStory = false)
    {
        Init();

        uiProfile.sprite2D = profile;
        uiPoint.text = "+" + point;
        goStoryPoint.SetActive(isStory);
    }
}
