namespace Quaretix.InShop.Modules.PartialDataExchange
{
	/// <summary>
	/// Parts of a product's data exchanged and saved separately (PRODUCT, 0, is the product as a
	/// whole, no separate part); the numbers are the data parts Product and the exchange's
	/// DataPart constraint use: 1 stock, 2 prices.
	/// </summary>
	public enum PartIDEnum
	{
		PRODUCT = 0,
		PRODUCTINSTOREROOMS = 1,
		PRODUCTPRICES = 2
	}
}
