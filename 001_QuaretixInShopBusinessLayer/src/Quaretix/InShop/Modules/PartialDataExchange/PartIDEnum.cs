namespace Quaretix.InShop.Modules.PartialDataExchange
{
	/// <summary>
	/// Parts of a product's data exchanged and saved separately (0 is no part).
	/// </summary>
	public enum PartIDEnum
	{
		PRODUCT = 1,
		PRODUCTPRICES = 2,
		PRODUCTINSTOREROOMS = 3
	}
}
