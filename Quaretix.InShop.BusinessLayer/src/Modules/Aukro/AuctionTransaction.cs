/*
 * Holds one sale reported by the auction portal as a business object that is stored in the
 * database. The sale's values live in the attributes class, and the business object reads and
 * writes them through its base class. Every getter first calls CheckAttributes with the property
 * name. Every setter stores what SetAttrribute returns. A value that was never set stays at
 * int.MinValue, or at DBEngine.DATETIME_NULL_VALUE for dates.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Aukro
{
	/// <summary>
	/// Field store behind AuctionTransaction. Unset numbers hold int.MinValue, and this also
	/// applies to the long TransactionID and the double Price.
	/// </summary>
	internal class AuctionTransactionAttributes : BaseAttributes
	{
		public int IDAuctionTransaction = int.MinValue;
		public int IDAuctionProvider = int.MinValue;
		public int IDAuction = int.MinValue;
		public long TransactionID = int.MinValue;
		public string Buyer = string.Empty;
		public string BuyerEmail = string.Empty;
		public int Quantity = int.MinValue;
		public double Price = int.MinValue;
		public int IDOrder = int.MinValue;
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;

		/// <summary>
		/// The base class reads and writes the row key through this pair, so IDAuctionTransaction
		/// is the key and has no setter of its own on the business object.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDAuctionTransaction;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDAuctionTransaction = Value;
		}
	}

	/// <summary>
	/// A sale the portal reported (its transaction: the auction's buyer, the pieces and their price)
	/// and the order made from it (Order.IDAuctionTransaction).
	/// </summary>
	public class AuctionTransaction : BaseBusinessObject
	{
		/// <summary>
		/// This is replaced by CreateAttributes, so code must reach the values through the
		/// properties and not keep a reference to this instance.
		/// </summary>
		private AuctionTransactionAttributes _Attributes = new AuctionTransactionAttributes();

		public AuctionTransaction(BusinessCore core)
			: base(core)
		{
		}

		public AuctionTransaction(BusinessCore core, ObjectAttributes objAttributes)
			: base(core, objAttributes)
		{
		}

		public AuctionTransaction(BusinessCore core, ObjectData objectData, string propertyName)
			: base(core, objectData, propertyName)
		{
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
			_Attributes = new AuctionTransactionAttributes();
		}

		public int IDAuctionTransaction
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		public int IDAuctionProvider
		{
			get { CheckAttributes("IDAuctionProvider"); return _Attributes.IDAuctionProvider; }
			set { _Attributes.IDAuctionProvider = SetAttrribute(ref _Attributes.IDAuctionProvider, value); }
		}

		public int IDAuction
		{
			get { CheckAttributes("IDAuction"); return _Attributes.IDAuction; }
			set { _Attributes.IDAuction = SetAttrribute(ref _Attributes.IDAuction, value); }
		}

		/// <summary>
		/// The portal's number of the sale.
		/// </summary>
		public long TransactionID
		{
			get { CheckAttributes("TransactionID"); return _Attributes.TransactionID; }
			set { _Attributes.TransactionID = SetAttrribute(ref _Attributes.TransactionID, value); }
		}

		public string Buyer
		{
			get { CheckAttributes("Buyer"); return _Attributes.Buyer; }
			// A null buyer is stored as an empty string, so readers never see null here.
			set { _Attributes.Buyer = SetAttrribute(ref _Attributes.Buyer, value ?? string.Empty); }
		}

		public string BuyerEmail
		{
			get { CheckAttributes("BuyerEmail"); return _Attributes.BuyerEmail; }
			set { _Attributes.BuyerEmail = SetAttrribute(ref _Attributes.BuyerEmail, value ?? string.Empty); }
		}

		public int Quantity
		{
			get { CheckAttributes("Quantity"); return _Attributes.Quantity; }
			set { _Attributes.Quantity = SetAttrribute(ref _Attributes.Quantity, value); }
		}

		/// <summary>
		/// The price of a piece the buyer pays.
		/// </summary>
		public double Price
		{
			get { CheckAttributes("Price"); return _Attributes.Price; }
			set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value); }
		}

		public int IDOrder
		{
			get { CheckAttributes("IDOrder"); return _Attributes.IDOrder; }
			set { _Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value); }
		}

		public DateTime CreatedOn
		{
			get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
			set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value); }
		}
	}
}
