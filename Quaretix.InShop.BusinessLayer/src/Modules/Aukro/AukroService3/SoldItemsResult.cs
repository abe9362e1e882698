namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// The sales of the account's auctions.
	/// </summary>
	public class SoldItemsResult : RequestResult
	{
		public SoldItem[] Items;
	}
}
