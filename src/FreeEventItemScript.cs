/*
 * Shows one share-event reward row with its share button. Awake finds the widgets and calls Setup,
 * which uses type as an index into the reward values and into the player's claimed flags. An
 * unclaimed row shows an active button. Clicking it subscribes Setup to the share result and
 * starts the share, and Setup removes its own subscription, so each click refreshes the row once.
 */
using UnityEngine;
using M_Defines;

/// <summary>
/// Free event item script.
/// </summary>
public class FreeEventItemScript : MonoBehaviour
{
    UISprite uiRewardType;
    UILabel uiReward;

    UISprite uiBtn;
    UILabel uiBtnlabel;
    GameObject goBtnBlock;

    public M_EVENT_TYPE type;
    /// <summary>
    /// Set once Setup sees the event claimed; nothing here sets it back to false, so clicks are
    /// ignored from then on.
    /// </summary>
    bool isCheck;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        uiRewardType = M_Function.FindChildComponent<UISprite>(gameObject, "Sprite_reward", "Sprite");
        uiReward = M_Function.FindChildComponent<UILabel>(gameObject, "Sprite_reward", "Label");
        uiBtn = M_Function.FindChildComponent<UISprite>(gameObject, "Btn_share");
        uiBtnlabel = M_Function.FindChildComponent<UILabel>(uiBtn.gameObject, "Label");
        goBtnBlock = M_Function.FindChildObject(uiBtn.gameObject, "Sprite");

        Setup();
    }

    public void Setup()
    {
        // Removing a handler that is not subscribed does nothing in C#, so this is harmless on the
        // first call from Init.
        MonoSingleton<AppManager>.Instance.actShare -= Setup;

        int index = (int)type;
        uiReward.text = "+"+M_Defines.Common.EVENT_REWARD_VALUE[index];

        if(MonoSingleton<DataManager>.Instance.player.isEventCheckArray[index]){
            uiBtn.enabled = false;
            goBtnBlock.SetActive(true);
            uiBtnlabel.text = CommonText.GetText(1010);
            isCheck = true;
        }
        else{
            uiBtn.enabled = true;
            goBtnBlock.SetActive(false);
            uiBtnlabel.text = CommonText.GetText(1009);
        }
        
    }

    public void DoOnClick()
    {
        if(isCheck)
        {
            return;
        }

        MonoSingleton<AppManager>.Instance.actShare += Setup;
        MonoSingleton<AppManager>.Instance.ShareApplication(type);
    }
}
