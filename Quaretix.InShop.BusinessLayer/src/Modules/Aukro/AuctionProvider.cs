using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Aukro
{
	internal class AuctionProviderAttributes : ISObjectBaseAttributes
	{
		public int IDAuctionProvider = int.MinValue;
		public string UserName = string.Empty;
		public string Password = string.Empty;
		public string ServiceUrl = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDAuctionProvider;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDAuctionProvider = Value;
		}
	}

	/// <summary>
	/// The shop's account on an auction portal (ISObject AUCTION_PROVIDER, its external ID names the
	/// portal): the login, the address of the portal's service, the shop's auctions there and the
	/// portal's sales of them that became orders.
	/// </summary>
	public class AuctionProvider : ISObjectBase
	{
		private AuctionProviderAttributes _Attributes = new AuctionProviderAttributes();
		private AuctionCollection _Auctions;
		private AuctionTransactionCollection _Transactions;

		public AuctionProvider(BusinessCore core, int primaryKey)
			: base(core, primaryKey)
		{
		}

		public AuctionProvider(BusinessCore core, string externalID, int nestID, bool invokeErrorOnMissing)
			: base((int)ISObjectTypeEnum.AUCTION_PROVIDER, core, externalID, nestID, invokeErrorOnMissing)
		{
		}

		public AuctionProvider(BusinessCore core, ObjectAttributes objAttributes)
			: base(core, objAttributes)
		{
		}

		public AuctionProvider(BusinessCore core, ObjectData objectData, string propertyName)
			: base(core, objectData, propertyName)
		{
		}

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

		protected override void CreateAttributes()
		{
			_Attributes = new AuctionProviderAttributes();
		}

		public int IDAuctionProvider
		{
			get { return _Attributes.GetPrimaryKey(); }
		}

		/// <summary>
		/// The login of the shop's account on the portal; empty: no account is set up.
		/// </summary>
		public string UserName
		{
			get { CheckAttributes("UserName"); return _Attributes.UserName; }
			set { _Attributes.UserName = SetAttrribute(ref _Attributes.UserName, value); }
		}

		public string Password
		{
			get { CheckAttributes("Password"); return _Attributes.Password; }
			set { _Attributes.Password = SetAttrribute(ref _Attributes.Password, value); }
		}

		/// <summary>
		/// The address of the portal's web service.
		/// </summary>
		public string ServiceUrl
		{
			get { CheckAttributes("ServiceUrl"); return _Attributes.ServiceUrl; }
			set { _Attributes.ServiceUrl = SetAttrribute(ref _Attributes.ServiceUrl, value); }
		}

		/// <summary>
		/// The shop's auctions on the portal.
		/// </summary>
		public AuctionCollection Auctions
		{
			get
			{
				if (_Auctions == null)
					_Auctions = new AuctionCollection(_BusinessCore, "Auctions", this);
				return _Auctions;
			}
		}

		/// <summary>
		/// The portal's sales of the auctions that orders were made from.
		/// </summary>
		public AuctionTransactionCollection Transactions
		{
			get
			{
				if (_Transactions == null)
					_Transactions = new AuctionTransactionCollection(_BusinessCore, "Transactions", this);
				return _Transactions;
			}
		}

		/// <summary>
		/// Whether the account's login (user name and password) is filled in.
		/// </summary>
		public bool CheckFillLoginData()
		{
			return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password);
		}

		/// <summary>
		/// The state of the product's auctions, read anew: null when the product has none; Done when
		/// one is offered on the portal (DoneWithProblem when another one was refused), else Error
		/// when one was refused, else NotSent.
		/// </summary>
		public EnumAuctionState? GetAuctionStateOfProduct(int idProduct)
		{
			AuctionCollection auctions = new AuctionCollection(_BusinessCore, "Auctions", this);
			auctions.CacheEnabled = false;
			bool any = false, done = false, refused = false;
			for (int i = 0; i < auctions.Count; i++)
			{
				Auction auction = auctions[i];
				if (auction.IDProduct != idProduct)
					continue;
				any = true;
				done |= auction.State == EnumAuctionState.Done;
				refused |= auction.State == EnumAuctionState.Error;
			}
			if (!any)
				return null;
			if (done)
				return refused ? EnumAuctionState.DoneWithProblem : EnumAuctionState.Done;
			return refused ? EnumAuctionState.Error : EnumAuctionState.NotSent;
		}
	}
}
