// Stand-in for the shop service's NET_TimeEventData: one time-limited offer from the shop API's
// package list (end date, and the list of offered InappTable keys).
using System.Collections.Generic;
using SimpleJSON;

public class NET_TimeEventData
{
    /// <summary>"yyyy-MM-dd HH:mm:ss", as the shop API sends it.</summary>
    public string EndDate;
    public List<Item> listdata = new List<Item>();

    public class Item
    {
        /// <summary>InappTable key of the offered package.</summary>
        public string key;
    }

    public NET_TimeEventData(JSONNode node)
    {
        EndDate = node["end_dt"];
        foreach (JSONNode n in node["list"].Children)
        {
            Item item = new Item();
            item.key = n["key"];
            listdata.Add(item);
        }
    }
}
