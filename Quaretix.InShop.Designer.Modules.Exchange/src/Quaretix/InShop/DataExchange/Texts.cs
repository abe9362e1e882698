namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// The exchange's own numbered texts. Their table is not in the tree: every entry is empty (as
    /// the language manager's numbered texts are).
    /// </summary>
    public static class Texts
    {
        public static readonly string[] OtherStrings = { string.Empty, string.Empty };
    }
}
