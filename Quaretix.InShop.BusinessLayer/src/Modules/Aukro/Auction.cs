using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Aukro
{
	internal class AuctionAttributes : BaseAttributes
	{
		public int IDAuction = int.MinValue;
		public int IDAuctionProvider = int.MinValue;
		public int IDProduct = int.MinValue;
		public string UniqueID = string.Empty;
		public int Quantity = 1;
		public bool IsVerified = false;
		public string VerifyMessage = string.Empty;
		public long ItemID = int.MinValue;
		public double Price = int.MinValue;
		public DateTime PublishedOn = DBEngine.DATETIME_NULL_VALUE;

		public override int GetPrimaryKey()
		{
			return IDAuction;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDAuction = Value;
		}
	}

	/// <summary>
	/// An auction of one of the shop's products on the provider's portal: offered there
	/// (IsVerified) under the portal's item number, or refused with the portal's message. Its
	/// title, description and price are the product's (AuctionTitle, AuctionDescription,
	/// AuctionPrice).
	/// </summary>
	public class Auction : BaseBusinessObject
	{
		private AuctionAttributes _Attributes = new AuctionAttributes();
		private Product _Product;

		public Auction(BusinessCore core, ObjectAttributes objAttributes)
			: base(core, objAttributes)
		{
		}

		public Auction(BusinessCore core, ObjectData objectData, string propertyName)
			: base(core, objectData, propertyName)
		{
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
			_Attributes = new AuctionAttributes();
		}

		public int IDAuction
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		public string UniqueID
		{
			get { CheckAttributes("UniqueID"); return _Attributes.UniqueID; }
		}

		public int IDAuctionProvider
		{
			get { CheckAttributes("IDAuctionProvider"); return _Attributes.IDAuctionProvider; }
		}

		public int IDProduct
		{
			get { CheckAttributes("IDProduct"); return _Attributes.IDProduct; }
		}

		public Product Product
		{
			get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); }
			set { _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue); }
		}

		/// <summary>
		/// The pieces offered.
		/// </summary>
		public int Quantity
		{
			get { CheckAttributes("Quantity"); return _Attributes.Quantity; }
			set { _Attributes.Quantity = SetAttrribute(ref _Attributes.Quantity, value); }
		}

		/// <summary>
		/// Whether the portal accepted the auction and offers it.
		/// </summary>
		public bool IsVerified
		{
			get { CheckAttributes("IsVerified"); return _Attributes.IsVerified; }
			set { _Attributes.IsVerified = SetAttrribute(ref _Attributes.IsVerified, value); }
		}

		/// <summary>
		/// Why the portal refused the auction.
		/// </summary>
		public string VerifyMessage
		{
			get { CheckAttributes("VerifyMessage"); return _Attributes.VerifyMessage; }
			set { _Attributes.VerifyMessage = SetAttrribute(ref _Attributes.VerifyMessage, value ?? string.Empty); }
		}

		/// <summary>
		/// The number the portal offers the auction under (int.MinValue while it is not offered).
		/// </summary>
		public long ItemID
		{
			get { CheckAttributes("ItemID"); return _Attributes.ItemID; }
			set { _Attributes.ItemID = SetAttrribute(ref _Attributes.ItemID, value); }
		}

		/// <summary>
		/// The price the portal checked the auction at.
		/// </summary>
		public double Price
		{
			get { CheckAttributes("Price"); return _Attributes.Price; }
			set { _Attributes.Price = SetAttrribute(ref _Attributes.Price, value); }
		}

		public DateTime PublishedOn
		{
			get { CheckAttributes("PublishedOn"); return _Attributes.PublishedOn; }
			set { _Attributes.PublishedOn = SetAttrribute(ref _Attributes.PublishedOn, value); }
		}

		/// <summary>
		/// Done once offered on the portal, Error when the portal refused it, else NotSent.
		/// </summary>
		public EnumAuctionState State
		{
			get
			{
				if (IsVerified)
					return EnumAuctionState.Done;
				return string.IsNullOrEmpty(VerifyMessage) ? EnumAuctionState.NotSent : EnumAuctionState.Error;
			}
		}

		/// <summary>
		/// The auction as the portal takes it: the product's title, description and price.
		/// </summary>
		internal AukroService3.AuctionData GetData()
		{
			return new AukroService3.AuctionData
			{
				Title = Product.AuctionTitle,
				Description = Product.AuctionDescription,
				Price = Product.AuctionPrice,
				Quantity = Quantity
			};
		}
	}
}
