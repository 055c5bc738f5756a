// Stand-in for the event service's DataServerEvent: one time event the server gives the player,
// with the rewards it pays (compList, CouponTable index and count, and a line of text each).
using SimpleJSON;

public class DataServerEvent
{
    public string key;
    public CouponServerData.Reward[] compList = new CouponServerData.Reward[0];

    public DataServerEvent(JSONNode node)
    {
        key = node["key"];
        compList = CouponServerData.Reward.ParseList(node["compList"]);
    }
}
