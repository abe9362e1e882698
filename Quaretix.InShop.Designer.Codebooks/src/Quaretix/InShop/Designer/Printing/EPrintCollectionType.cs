namespace Quaretix.InShop.Designer.Printing
{
    /// <summary>
    /// Which items of a list are printed: none (the print was cancelled), all, or the selected ones.
    /// </summary>
    public enum EPrintCollectionType
    {
        None,
        All,
        Selected
    }
}
