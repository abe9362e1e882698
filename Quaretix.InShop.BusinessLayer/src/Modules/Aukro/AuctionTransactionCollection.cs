using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// The sales of a provider that orders were made from.
	/// </summary>
	public class AuctionTransactionCollection : BasicCollection
	{
		public AuctionTransactionCollection(BusinessCore core, string name, AuctionProvider owner)
			: base(core, name, owner)
		{
		}

		public AuctionTransactionCollection(BasicCollection parentCollection)
			: base(parentCollection)
		{
		}

		public new AuctionTransaction this[int index]
		{
			get { return (AuctionTransaction)GetObject(index); }
		}

		/// <summary>
		/// The sale of that portal number; null when no order was made from it.
		/// </summary>
		public AuctionTransaction FindByTransactionID(long transactionID)
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].TransactionID == transactionID)
					return this[i];
			}
			return null;
		}
	}
}
