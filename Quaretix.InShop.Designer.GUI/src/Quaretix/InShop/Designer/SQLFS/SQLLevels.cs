namespace Quaretix.InShop.Designer.SQLFS
{
    /// <summary>
    /// Storage levels of the files kept in the database (DSG_SQLFS_File.intLevelID). The level
    /// and the sub level (for products their IDProduct) together say whose files they are; the
    /// product's picture level is 2 (Product.GetPictureLevel), under several names.
    /// </summary>
    public enum SQLLevels
    {
        DbSystem = 2,
        Product = DbSystem,
        ProductImages = DbSystem,
        ShopPictureThumbProducts = DbSystem,
        Level1 = DbSystem,
        ISOBJECTHASMANYSQLFILES = 1,
        ISOBJECTHASONESQLFILE = 3,
        APPLICATION = 4,
        ProductLangIndependentPage = 5,
        ProductLangDependentPage = 6,
    }
}
