namespace Quaretix.InShop.Modules {
    /// <summary>
    /// An item that gives its values by name (business objects, prices, settings).
    /// </summary>
    public interface IInShopItem {
        object GetValue(string name);
    }
}
