using M_Defines;

/// <summary>
/// An in-app product: Productkey is the store id, Items the ItemTable keys it grants
/// ('|'-separated). Price is in won; othervalue, when set, is the sale price paid instead of Price.
/// limitcount above 0 makes it a once-only product.
/// </summary>
public class InappTable : MTable
{
    public string Productkey = string.Empty;
    public string Name = string.Empty;
    public string Script = string.Empty;
    public string Items = string.Empty;
    public int Price;
    public int limitcount;

    public string[] Itemkeys;

    public InappTable()
    {
    }

    public InappTable(InappTable src)
    {
        key = src.key;
        otherkey = src.otherkey;
        othervalue = src.othervalue;
        Productkey = src.Productkey;
        Name = src.Name;
        Script = src.Script;
        Items = src.Items;
        Price = src.Price;
        limitcount = src.limitcount;
        Setup();
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        Itemkeys = string.IsNullOrEmpty(Items) ? null : Items.Split('|');
    }

    public bool isSale()
    {
        int sale;
        return int.TryParse(othervalue, out sale) && sale < Price;
    }

    /// <summary>
    /// Percent off Price, e.g. 11000 down to 3300 gives 70.
    /// </summary>
    public int getSaleper()
    {
        int sale;
        if (!int.TryParse(othervalue, out sale) || Price <= 0)
        {
            return 0;
        }
        return (int)System.Math.Round((1.0 - (double)sale / Price) * 100.0);
    }
}
