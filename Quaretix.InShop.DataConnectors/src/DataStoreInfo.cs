namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// The shop database a connector works for.
	/// </summary>
	public class DataStoreInfo {
		public DataStoreInfo(string dbServerName, string dbName, string shopName) {
			DBServerName = dbServerName;
			DBName = dbName;
			ShopName = shopName;
		}

		public string DBServerName { get; set; }
		public string DBName { get; set; }
		public string ShopName { get; set; }
	}
}
