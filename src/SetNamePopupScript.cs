/*
 * Asks for the player's last and first name. Accepting with both filled stores them on the player,
 * saves locally, closes the popup and starts the main flow through AppManager.MainStartAction.
 */
using M_Defines;
using UnityEngine;

public class SetNamePopupScript : BCLayer
{
    private UIInput uiLastname;

    private UIInput uiName;

    private void Init()
    {
        uiLastname = M_Function.FindChildComponent<UIInput>(gameObject, "Input_last", "Label");
        uiName = M_Function.FindChildComponent<UIInput>(gameObject, "Input_name", "Label");
    }

    public override void StartLayer()
    {
        Init();
        MonoSingleton<AppManager>.Instance.DefaultPopupAni(gameObject);
    }

    public override void EndLayer()
    {
        gameObject.SetActive(false);
        base.EndLayer();
    }

    public void DoOnClickAccept()
    {
        string lastName = uiLastname.value;
        string firstName = uiName.value;
        // If either name is empty, a toast is shown and the popup stays open; a name made only of
        // spaces still passes this check.
        if (string.IsNullOrEmpty(lastName) || string.IsNullOrEmpty(firstName))
        {
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_TOAST_TEXT_POPUP, M_CAMERA.POPUP).GetComponent<ToastPopupScript>().Setup("성, 이름을 모두 입력해주세요!");
            return;
        }
        MonoSingleton<DataManager>.Instance.player.SetName(lastName, firstName);
        // Saving comes before MainStartAction, so the name is already stored locally when the main
        // flow starts.
        MonoSingleton<DataManager>.Instance.LocalSaveData();
        EndLayer();
        MonoSingleton<AppManager>.Instance.MainStartAction();
    }
}
