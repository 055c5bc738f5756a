namespace M_Defines
{
    /// <summary>
    /// Base of every table row read by XmlParser. key is the row's key in its table dictionary;
    /// otherkey and othervalue are an optional extra key/value pair that some rows carry (see
    /// DataManager.isOtherData). Setup turns the row's raw columns into the values its callers
    /// read, and may run many times on the same row.
    /// </summary>
    public class MTable : IBase
    {
        public string key = string.Empty;
        public string otherkey = string.Empty;
        public string othervalue = string.Empty;

        public MTable()
        {
        }

        public virtual void Init()
        {
        }

        public virtual void Setup()
        {
        }
    }
}
