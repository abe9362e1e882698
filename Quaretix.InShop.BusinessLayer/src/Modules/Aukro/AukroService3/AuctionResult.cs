namespace Quaretix.InShop.Modules.Aukro.AukroService3
{
	/// <summary>
	/// The portal's answer to a checked or offered auction: the price it takes the auction at, the
	/// number it offers the auction under.
	/// </summary>
	public class AuctionResult : RequestResult
	{
		public double Price;
		public long ItemID;
	}
}
