namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// A sale on the portal: its number, the auction's number, the buyer, the pieces and the price
	/// of one.
	/// </summary>
	public class SoldItem
	{
		public long TransactionID;
		public long ItemID;
		public string Buyer;
		public string BuyerEmail;
		public int Quantity;
		public double Price;
	}
}
