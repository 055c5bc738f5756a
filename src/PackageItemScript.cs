/*
 * Shows one in-app package from InappTable by key, with its description, sale badge and prices.
 * The buy button is swapped for a bought marker once DataManager reports the key as owned. While
 * enabled, it refreshes that state on every AppManager.UpdateData and after a purchase callback.
 */
using M_Defines;
using UnityEngine;

public class PackageItemScript : MonoBehaviour
{
    public string key;

    public UI2DSprite uiBG;

    public UILabel[] uiRewards;

    public UILabel uiCurPrice;

    public UILabel uiRealPrice;

    public UILabel uiSalepercent;

    public GameObject goBuy;

    public GameObject goSuccessBuy;

    private InappTable data;

    public bool isSetInit = true;

    /// <summary>
    /// Labels are filled once, in Awake, and only when isSetInit is true, so key must already hold
    /// its value by then.
    /// </summary>
    private void Awake()
    {
        if (isSetInit)
        {
            Init();
        }
    }

    private void OnEnable()
    {
        MonoSingleton<AppManager>.Instance.UpdateData += SetBtn;
        SetBtn();
    }

    private void OnDisable()
    {
        MonoSingleton<AppManager>.Instance.UpdateData -= SetBtn;
    }

    private void Init()
    {
        Setup();
    }

    private void Setup()
    {
        data = MonoSingleton<DataManager>.Instance.GetContentsData<InappTable>(key);
        data.Setup();
        uiRewards[0].text = data.Script;
        if (data.isSale())
        {
            uiSalepercent.transform.parent.gameObject.SetActive(value: true);
            uiSalepercent.text = $"{data.getSaleper():n0}%";
            // On sale, the current price is Price and the other price is parsed from othervalue,
            // which must hold an integer; the doubled backslash prints one backslash before each
            // amount.
            uiCurPrice.text = $"\\{data.Price:n0}";
            uiRealPrice.text = $"\\{int.Parse(data.othervalue):n0}";
            return;
        }
        uiSalepercent.transform.parent.gameObject.SetActive(value: false);
        uiRealPrice.text = $"\\{data.Price:n0}";
    }

    public void SetBtn()
    {
        if (MonoSingleton<DataManager>.Instance.isInappkey(key))
        {
            goBuy.SetActive(value: false);
            goSuccessBuy.SetActive(value: true);
            if (uiSalepercent != null)
            {
                uiSalepercent.transform.parent.gameObject.SetActive(value: false);
            }
        }
        else
        {
            goBuy.SetActive(value: true);
            goSuccessBuy.SetActive(value: false);
        }
    }

    public void DoOnClickBuy()
    {
        // The flag is set on every click, even when the package is already owned and no purchase
        // starts.
        MonoSingleton<AppManager>.Instance.isChargeInduction = true;
        if (!MonoSingleton<DataManager>.Instance.isInappkey(key))
        {
            MonoSingleton<AppManager>.Instance.Purchase(key, OnInAppCallback);
        }
    }

    public void OnInAppCallback()
    {
        SetBtn();
    }
}
