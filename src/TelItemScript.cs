using UnityEngine;
using M_Defines;

/// <summary>
/// One contact in the phone app's address book. Calling plays the outgoing call story set for
/// this hour, if any; otherwise the call rings out with no answer.
/// </summary>
public class TelItemScript : MonoBehaviour
{
    /// <summary>
    /// Cheat ("AllTelOpen"): every contact answers with any of its call stories, at any hour.
    /// </summary>
    public static bool isCheat = false;

    private UI2DSprite uiProfile;
    private UILabel uiName;
    private UILabel uiNumber;

    private TelAddressTable data;

    void Awake()
    {
        uiProfile = M_Function.FindChildComponent<UI2DSprite>(gameObject, "2DSprite_profile");
        uiName = M_Function.FindChildComponent<UILabel>(gameObject, "Label_name");
        uiNumber = M_Function.FindChildComponent<UILabel>(gameObject, "Label_number");
    }

    public void Setup(string key)
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<TelAddressTable>(key);
        if (data == null)
        {
            gameObject.SetActive(false);
            return;
        }

        CharacterTable ct = MonoSingleton<DataManager>.Instance.GetCharacterInfo(data.CharTarget);
        if (ct != null)
        {
            uiName.text = ct.Name;
            uiProfile.sprite2D = MonoSingleton<ResourceManager>.Instance.GetSprite(ct.SmallProfileimg);
        }
        uiNumber.text = data.PhoneNum;
    }

    public void DoOnClick()
    {
        if (data == null)
            return;

        // Numbers are matched without dashes, the way DataManager indexes them.
        string num = data.PhoneNum.Replace("-", string.Empty);

        CallListTable call = MonoSingleton<DataManager>.Instance.GetTelTimeStory(num);
        if (call == null && isCheat)
        {
            call = MonoSingleton<DataManager>.Instance.GetTelStory(num);
        }

        if (call != null && !string.IsNullOrEmpty(call.StoryTable))
        {
            MonoSingleton<DataManager>.Instance.SaveCallTime(call.key, MonoSingleton<TimeManager>.Instance.Now.Hour);
            MonoSingleton<AppManager>.Instance.ShowStory(call.StoryTable);
        }
        else
        {
            MonoSingleton<AppManager>.Instance.AddData("CallCharData", data.CharTarget);
            MonoSingleton<AppManager>.Instance.ShowNodataStory(M_STORY_TYPE.CALL);
        }
    }
}
