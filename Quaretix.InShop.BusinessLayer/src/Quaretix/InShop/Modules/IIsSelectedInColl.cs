namespace Quaretix.InShop.Modules {
    /// <summary>
    /// A collection that remembers a selected item, by value and by index.
    /// </summary>
    public interface IIsSelectedInColl {
        object SelectedValue { get; set; }
        int SelectedIndex { get; set; }
    }
}
