namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// A warehouse (shop connection) of the configuration: its number, database server, database
    /// and shop name.
    /// </summary>
    public class WarehouseInfo
    {
        public WarehouseInfo(int warehouseID, string dbServerName, string dbName, string shopName)
        {
            WarehouseID = warehouseID;
            DBServerName = dbServerName;
            DBName = dbName;
            ShopName = shopName;
        }

        public int WarehouseID { get; private set; }
        public string DBServerName { get; private set; }
        public string DBName { get; private set; }
        public string ShopName { get; private set; }
    }
}
