using M_Defines;

/// <summary>
/// A clothing set: the ItemTable keys in Items ('|'-separated) sold together for Price gold, or
/// through the in-app product Inappid.
/// </summary>
public class ItemSetTable : MTable
{
    public string Name = string.Empty;
    public string Script = string.Empty;
    public string imgFile = string.Empty;
    public string Items = string.Empty;
    public string Inappid = string.Empty;
    public int Price;

    public string[] itemkeys = new string[0];

    public ItemSetTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        itemkeys = string.IsNullOrEmpty(Items) ? new string[0] : Items.Split('|');
    }
}
