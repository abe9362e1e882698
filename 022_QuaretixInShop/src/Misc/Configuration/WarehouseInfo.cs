namespace Quaretix.InShop.Misc.Configuration
{
    /// <summary>
    /// The storeroom (warehouse) a program works on: its number, database server and database, and
    /// the shop's name (section Shop.DatabaseLayer.ConnectionString.&lt;storeroom&gt;).
    /// </summary>
    public class WarehouseInfo
    {
        public WarehouseInfo(int warehouseId, string dbServerName, string dbName, string shopName)
        {
            WarehouseID = warehouseId;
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
