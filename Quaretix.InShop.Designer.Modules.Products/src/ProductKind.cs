namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Where a product comes from, as the detail panel names it by Product.Kind.
    /// </summary>
    public enum ProductKind : byte
    {
        IS = 0,
        Own = 1,
        XMLImported = 2,
        CSVImported = 3,
        MOEXML = 4,
        EpubexportExport = 5
    }
}
