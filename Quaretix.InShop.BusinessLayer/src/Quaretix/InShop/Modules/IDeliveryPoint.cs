namespace Quaretix.InShop.Modules {
    /// <summary>
    /// A pickup point of a carrier: its unique ID ("error" marks a broken entry), a text search and
    /// named details such as "network".
    /// </summary>
    public interface IDeliveryPoint : IInShopItem {
        string UniqueID { get; }
        bool Match(string text);
        string getDetail(string name);
    }
}
