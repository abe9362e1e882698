namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// State of a product's auctions on the portal (AuctionProvider.GetAuctionStateOfProduct).
	/// </summary>
	public enum EnumAuctionState
	{
		/// <summary>not offered on the portal yet</summary>
		NotSent,
		/// <summary>offered on the portal</summary>
		Done,
		/// <summary>offered on the portal, but another auction of the product was refused</summary>
		DoneWithProblem,
		/// <summary>refused by the portal</summary>
		Error
	}
}
