namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// An auction as the portal's service takes it.
	/// </summary>
	public class AuctionData
	{
		public string Title;
		public string Description;
		public double Price;
		public int Quantity;
	}
}
