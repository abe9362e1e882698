namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Ids of the grids whose settings a codebook keeps (BaseCodebook.GridID), the number as the
    /// name gives it.
    /// </summary>
    public enum SettingGridID
    {
        G300004000_PACKING_BOXES_CODEBOOK = 300004000
    }
}
