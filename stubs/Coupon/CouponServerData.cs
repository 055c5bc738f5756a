// Stand-in for the coupon service's CouponServerData: the server's answer to a coupon code
// (result code, reason, and the rewards it pays as CouponTable index and count).
using System.Collections.Generic;
using SimpleJSON;

public class CouponServerData
{
    /// <summary>Result code: "0000" when the coupon is accepted.</summary>
    public string code;
    public string desc;
    public Reward[] rewards = new Reward[0];

    public const string SUCCESS = "0000";

    public bool IsSuccess
    {
        get { return code == SUCCESS; }
    }

    public class Reward
    {
        /// <summary>Key of the CouponTable row that says what is given.</summary>
        public int compIdx;
        public int compCnt;
        public string compDesc;

        public static Reward[] ParseList(JSONNode list)
        {
            List<Reward> result = new List<Reward>();
            if (list != null)
            {
                foreach (JSONNode node in list.Children)
                {
                    Reward r = new Reward();
                    r.compIdx = node["compIdx"].AsInt;
                    r.compCnt = node["compCnt"].AsInt;
                    r.compDesc = node["compDesc"];
                    result.Add(r);
                }
            }
            return result.ToArray();
        }
    }

    /// <summary>Reads the server's JSON; a text that is not JSON gives a failure with no rewards.</summary>
    public static CouponServerData Parse(string json)
    {
        CouponServerData data = new CouponServerData();
        JSONNode node = JSON.Parse(json);
        if (node == null)
        {
            data.code = "500";
            data.desc = "잘못된 응답입니다.";
            return data;
        }
        data.code = node["code"];
        data.desc = node["desc"];
        data.rewards = Reward.ParseList(node["rewards"]);
        return data;
    }
}
