using M_Defines;

/// <summary>
/// A shop item. Clothing (Hair, Top, Bottom, Bag, Acc, Set, Basic...) is worn by CharTarget and
/// gives Itemvalue affection; Gold, Talk and Battery items give Itemvalue of that currency, which
/// Setup makes curItemvalue + Bonusvalue when the row gives those. Price is in gold.
/// </summary>
public class ItemTable : MTable
{
    public M_ITEMPARTS Parts = M_ITEMPARTS.NONE;
    public string CharTarget = string.Empty;
    public string Script = string.Empty;
    public string itemfile = string.Empty;
    public string storyitemfile = string.Empty;
    public int Price;
    public int Itemvalue;
    public int curItemvalue;
    public int Bonusvalue;

    public ItemTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (curItemvalue > 0 || Bonusvalue > 0)
        {
            Itemvalue = curItemvalue + Bonusvalue;
        }
    }
}
