namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// One licence restriction as the Designer shows it: its key, its value and the licence
    /// (version) that sets it.
    /// </summary>
    public class MSRestrictionProxy
    {
        public string Key { get; set; }

        public object Value { get; set; }

        public string Licence { get; set; }
    }
}
