namespace Quaretix.InShop.Modules {
    /// <summary>
    /// A collection walked with an internal cursor: First/Next/Prev/Last move it, Bof/Eof tell its
    /// position and CurrentItem gives the item under it.
    /// </summary>
    public interface IInShopCollection {
        int Count { get; }
        bool Bof();
        bool Eof();
        bool First();
        bool Last();
        bool Next();
        bool Prev();
        IInShopItem CurrentItem();
    }
}
