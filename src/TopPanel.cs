/*
 * Runs the top status bar: it shows a clock, the battery level with its recharge time, message and
 * gold counts, and its buttons open tabs of the special shop popup. Awake caches the child objects
 * once. Update rewrites the clock every frame. While the battery is below MAX_BATTERY_VALUE, the
 * TimeChek coroutine polls the player every frame to refresh the recharge label and battery
 * display, and the isTimeCheck flag keeps a second loop from starting. OnDisable clears that flag,
 * since Unity stops a disabled object's coroutines, so OnEnable or SetBattery can start the loop
 * again.
 */
using UnityEngine;
using M_Defines;

public class TopPanel : MonoBehaviour
{
    public GameObject goBattery;
    public GameObject goMessage;
    public GameObject goGold;
    public GameObject goTime;
    UILabel uiTime;

    bool isInit;

    Coroutine c;
    /// <summary>
    /// Holds Time.time from the last OnDisable; 0 means the panel has not been disabled yet.
    /// </summary>
    float activetime = 0;
    bool isTimeCheck = false;

    void Awake()
    {
        SetUp();
    }

    void Start()
    {

    }

    void Update()
    {
        uiTime.text = System.DateTime.Now.ToShortTimeString();

    }

    void OnEnable()
    {
        if (MonoSingleton<DataManager>.Instance.player.Battery < Common.MAX_BATTERY_VALUE)
        {
            if (c == null)
            {
                isTimeCheck = false;
                c = StartCoroutine(TimeChek());
            }
            else
            {
                StartCoroutine(TimeChek());
            }
        }

        // The tween is reset only on the first enable or after the panel has been off for more
        // than 1s, so a quick off-and-on does not replay the entrance.
        if (activetime == 0 || (Time.time - activetime) > 1.0f)
        {
            M_Function.DefaultTweenReset(gameObject);
        }

    }

    void OnDisable() {
        isTimeCheck = false;
        activetime = Time.time;
    }

    public void SetUp()
    {
        if (!isInit)
        {
            GameObject Buttons = M_Function.FindChildObject(gameObject, "Container");

            goBattery = M_Function.FindChildObject(Buttons, "Btn_Battery");
            goMessage = M_Function.FindChildObject(Buttons, "Btn_Talk");
            goGold = M_Function.FindChildObject(Buttons, "Btn_Gold");

            goTime = M_Function.FindChildObject(Buttons, "Label_Time");
            uiTime = goTime.GetComponent<UILabel>();

            isInit = true;
        }
    }

    public void SetTime()
    {

    }

    public System.Collections.IEnumerator TimeChek()
    {
        // A second start, for example when SetBattery is called from inside the loop below, ends
        // right away while a loop is already running.
        if (isTimeCheck)
        {
            yield break;
        }

        isTimeCheck = true;

        yield return null;

        UILabel uiChargeText = M_Function.FindChildComponent<UILabel>(goBattery, "Sprite_time", "Label");

        while (true)
        {
            // The loop runs once per frame until CheckBatteryCharge returns false. The flag is
            // then cleared and the final battery value is drawn once.
            if (MonoSingleton<DataManager>.Instance.player.CheckBatteryCharge())
            {
                uiChargeText.text = MonoSingleton<DataManager>.Instance.player.GetBatteryChageTimeToString();
            }
            else
            {
                break;
            }

            SetBattery(MonoSingleton<DataManager>.Instance.player.Battery);
            yield return null;
        }
        isTimeCheck = false;

        SetBattery(MonoSingleton<DataManager>.Instance.player.Battery);

    }

    public void SetBattery(int value)
    {
        UILabel text = M_Function.FindChildComponent<UILabel>(goBattery, "Label");
        text.text = $"{value}%";

        UIProgressBar progressbar = M_Function.FindChildComponent<UIProgressBar>(goBattery, "Sprite_Battery");

        UISprite sprite = M_Function.FindChildComponent<UISprite>(progressbar.gameObject, "Sprite");

        // Values of 30 or less use the low-battery sprite.
        if (value <= 30)
        {
            sprite.spriteName = "battery_icon_3";
        }
        else
        {
            sprite.spriteName = "battery_icon_2";
        }

        if (value < Common.MAX_BATTERY_VALUE)
        {
            M_Function.FindChildObject(goBattery, "Sprite_time").SetActive(true);
            M_Function.FindChildComponent<UILabel>(goBattery, "Sprite_time", "Label").text = MonoSingleton<DataManager>.Instance.player.GetBatteryChageTimeToString();

            // Below the maximum the recharge timer is shown and a TimeChek is started. If one is
            // already running, the new one ends at once because of the isTimeCheck guard.
            if (c == null)
            {
                isTimeCheck = false;
                c = StartCoroutine(TimeChek());
            }
            else
            {
                StartCoroutine(TimeChek());
            }

        }
        else
        {
            M_Function.FindChildObject(goBattery, "Sprite_time").SetActive(false);
        }

        // The bar is filled as a percent fraction, so a battery value of 45 gives 0.45.
        progressbar.value = value / 100.0f;
    }

    public void SetMessage(int value)
    {
        UILabel text = M_Function.FindChildComponent<UILabel>(goMessage, "Label");
        text.text = value.ToString("n0");
    }

    public void SetGold(int value)
    {
        UILabel text = M_Function.FindChildComponent<UILabel>(goGold, "Label");
        text.text = value.ToString("n0");
    }


    public void DoOnClickCharge(GameObject gobj)
    {

        // The "Btn_" prefix is stripped, so "Btn_Gold" becomes "Gold" and opens the GOLD tab. A
        // name that matches none of the three tabs opens nothing.
        var btnName = gobj.name.Replace("Btn_", string.Empty);
        
        if(btnName.Equals("Battery")){
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP,M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().Setup(M_SPECIALSHOPTAP.BATTERY);
        }

        if(btnName.Equals("Talk")){
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP,M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().Setup(M_SPECIALSHOPTAP.TALK);
        }

        if(btnName.Equals("Gold")){
            MonoSingleton<AppManager>.Instance.ShowGameItem(Common.GOBJ_SPECIALSHOP_POPUP,M_CAMERA.POPUP).GetComponent<SpecialShopPopup>().Setup(M_SPECIALSHOPTAP.GOLD);
        }
    }

    public void Show(bool flag)
    {        
    }
}
