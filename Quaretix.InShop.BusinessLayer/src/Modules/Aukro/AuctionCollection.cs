using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// Auctions of a provider.
	/// </summary>
	public class AuctionCollection : BasicCollection
	{
		public AuctionCollection(BusinessCore core, string name)
			: base(core, name)
		{
		}

		public AuctionCollection(BusinessCore core, string name, AuctionProvider owner)
			: base(core, name, owner)
		{
		}

		public AuctionCollection(BasicCollection parentCollection)
			: base(parentCollection)
		{
		}

		public new Auction this[int index]
		{
			get { return (Auction)GetObject(index); }
		}

		/// <summary>
		/// The auctions the portal does not offer yet (new ones, and those it refused).
		/// </summary>
		public AuctionCollection GetNewAuctions()
		{
			AuctionCollection result = new AuctionCollection(_BusinessCore, "NewAuctions");
			result.ManuallyFilled = true;
			for (int i = 0; i < Count; i++)
			{
				if (!this[i].IsVerified)
					result.Add(this[i]);
			}
			return result;
		}

		/// <summary>
		/// The auction the portal offers under that number; null when none is.
		/// </summary>
		public Auction FindByItemID(long itemID)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ItemID == itemID)
					return this[i];
			}
			return null;
		}
	}
}
