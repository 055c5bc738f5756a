// Stand-in for the coupon service's CouponManager: CouponCheck(code) sends the code with the
// player's coupon user id (CouponID) to the coupon server stand-in, which pays each coupon once
// per user id; the answer raises OnReward with the rewards, or OnFailed with code and reason.
using System;
using System.Collections;
using UnityEngine;

public class CouponManager : MonoBehaviour
{
    /// <summary>The coupon server; a host under .example, so the engine's WWW sends it to GAME_SERVER.</summary>
    public const string URL_COUPON = "http://coupon.service.example/coupon/check";

    static CouponManager instance;

    public static CouponManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CouponManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CouponManager>();
            }
            return instance;
        }
    }

    public event Action<CouponServerData.Reward[]> OnReward;
    public event Action<string, string> OnFailed;

    /// <summary>Asks the server about code; the answer comes later through OnReward or OnFailed.</summary>
    public void CouponCheck(string code)
    {
        StartCoroutine(IECouponCheck(code == null ? string.Empty : code.Trim()));
    }

    IEnumerator IECouponCheck(string code)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", VelmeFen.Singleton<CouponID>.Instance.UserID);
        form.AddField("code", code);
        WWW www = new WWW(URL_COUPON, form);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            Failed("NETWORK", "서버에 연결할 수 없습니다.");
            yield break;
        }

        CouponServerData data = CouponServerData.Parse(www.text);
        if (!data.IsSuccess)
        {
            Failed(data.code, data.desc);
            yield break;
        }

        if (OnReward != null)
            OnReward(data.rewards);
    }

    void Failed(string code, string desc)
    {
        if (OnFailed != null)
            OnFailed(code, desc);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
