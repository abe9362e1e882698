namespace Quaretix.InShop.DataTransfer
{
    /// <summary>
    /// The special conditions of a product or price import set in the import wizard: where the
    /// imported products go (SpecialWay 0 nowhere, 1 department and categorization, 2 one
    /// category; levels by id or by external text id), which properties are imported, the
    /// supplier, the price list and currency of a price import, and what is preserved.
    /// LocalImportAction hands them to the business core's SpecialProductImport and
    /// SpecialPriceImportConds when it imports the file named LevelImportFile.
    /// </summary>
    public class SpecialImportProduct
    {
        public int SpecialWay;
        public int Department;
        public string DepartmentTextID;
        public int Categorization;
        public string CategorizationTextID;
        public int Category;
        public string LevelTextID;
        public string LevelImportFile = string.Empty;
        public bool OnlyNew;
        public bool DropInLevels;
        /// <summary>
        /// The index of SpecialProductImport.EnumDropWay.
        /// </summary>
        public int DropWay;
        public int[] Properties;
        public string SupplierTextID;
        public bool WriteSupplierToProduct;
        public bool PreserveEndPrices;
        public string[] PreserveLanguages;
        public bool KeepAmountInStoreValidity;
        public bool JoinDifferentStorerooms;
        public int PriceListForPriceImport;
        public string PriceListTextID;
        public int CurrencyForPriceImport;
        public string CurrencyCode;
    }
}
