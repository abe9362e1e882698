/*
 * Presents a feed product's stored attributes as typed properties and derives a displayed stock
 * amount and a delivery-time value from them. Each getter calls CheckAttributes with the
 * attribute's name before reading its field in _Attributes, and each setter passes the value
 * through SetAttrribute. AmountInStore can subtract reservations, depending on a web-config switch
 * and the order settings of the BusinessCore. getDeliveryTime combines stock state, flags and the
 * DeliveryTimeSetting of the BusinessCore into a day count, a configured value or null.
 * FeedProductCollection only forwards its constructors to BasicCollection.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using System;


namespace Quaretix.InShop.BusinessLayer
{
	public class FeedProduct : BaseBusinessObject
	{
		/// <summary>
		/// The field is filled at construction, and CreateAttributes replaces it only when it is
		/// null.
		/// </summary>
		private FeedProductAttributtes _Attributes = new FeedProductAttributtes();


		protected override BaseAttributes Attributes
		{
			get
			{
				return _Attributes;
			}
		}

		protected override void CreateAttributes()
		{
			if (_Attributes == null)
				this._Attributes = new FeedProductAttributtes();
		}

		/// <summary>
		/// Null means the web-config switch has not been read yet for this object.
		/// </summary>
		private bool? _SubtractReservedFromAmountInStore;

		public FeedProduct(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{
		}

		public FeedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public string CatalogueNumber
		{
			get
			{
				CheckAttributes("CatalogueNumber");
				return _Attributes.CatalogueNumber;
			}
			set
			{
				_Attributes.CatalogueNumber = SetAttrribute(ref _Attributes.CatalogueNumber, value);
			}
		}
		public double Number1
		{
			get
			{
				CheckAttributes("Number1");
				return _Attributes.Number1;
			}
			set
			{
				_Attributes.Number1 = SetAttrribute(ref _Attributes.Number1, value);
			}
		}
		public double Number2
		{
			get
			{
				CheckAttributes("Number2");
				return _Attributes.Number2;
			}
			set
			{
				_Attributes.Number2 = SetAttrribute(ref _Attributes.Number2, value);
			}
		}
		public double Number3
		{
			get
			{
				CheckAttributes("Number3");
				return _Attributes.Number3;
			}
			set
			{
				_Attributes.Number3 = SetAttrribute(ref _Attributes.Number3, value);
			}
		}
		public double Number4
		{
			get
			{
				CheckAttributes("Number4");
				return _Attributes.Number4;
			}
			set
			{
				_Attributes.Number4 = SetAttrribute(ref _Attributes.Number4, value);
			}
		}
		public double Number5
		{
			get
			{
				CheckAttributes("Number5");
				return _Attributes.Number5;
			}
			set
			{
				_Attributes.Number5 = SetAttrribute(ref _Attributes.Number5, value);
			}
		}

		public double DBAmountInStore
		{
			get
			{
				// The getter reads the raw stored attribute named "AmountInStore". Shoppers see
				// AmountInStore, which may subtract reservations from this value.
				CheckAttributes("AmountInStore");
				return _Attributes.AmountInStore;
			}
			set
			{
				_Attributes.AmountInStore = SetAttrribute(ref _Attributes.AmountInStore, value);
			}
		}
		/// <summary>
		/// Vrati rezervovane mnozstvo v sklade od objednavok pre tento objekt
		/// v strukture FeedProduct je to zatial iba v _Attributes, nie je svojim wrapperom...
		/// </summary>
		public double ReservedAmount
		{
			get
			{
				CheckAttributes("ReservedAmount");
				return _Attributes.ReservedAmount;
			}
			set
			{
				_Attributes.ReservedAmount = SetAttrribute(ref _Attributes.ReservedAmount, value);
			}
		}

		public bool Hidden
		{
			get
			{
				CheckAttributes("Hidden");
				return _Attributes.Hidden;
			}
			set
			{
				_Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value);
			}
		}
		public bool SaleForbidden
		{
			get
			{
				CheckAttributes("SaleForbidden");
				return _Attributes.SaleForbidden;
			}
			set
			{
				_Attributes.SaleForbidden = SetAttrribute(ref _Attributes.SaleForbidden, value);
			}
		}
		public bool Sale
		{
			get
			{
				CheckAttributes("Sale");
				return _Attributes.Sale;
			}
			set
			{
				_Attributes.Sale = SetAttrribute(ref _Attributes.Sale, value);
			}
		}

		public bool SubtractReservedFromAmountInStore
		{
			get
			{
				// The config key "AmountInStore.SubtractReserved" (default false) is read at most
				// once per object. If the setter runs first, the config is never read.
				if (!_SubtractReservedFromAmountInStore.HasValue)
				{
					_SubtractReservedFromAmountInStore = getSubtractReservedFromAmountInStore();
				}
				return _SubtractReservedFromAmountInStore.Value;
			}
			set
			{
				_SubtractReservedFromAmountInStore = value;
			}
		}
		public bool getSubtractReservedFromAmountInStore()
		{
			return BusinessCore.getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
		}
		public double AmountInStore
		{
			get
			{
				double val = DBAmountInStore;
				if (SubtractReservedFromAmountInStore)
				{
					double ra = ReservedAmount;
					// A negative reservation is ignored unless the order settings allow negative
					// reservations. For example, with a stored amount of 10: reserved 4 gives 6;
					// reserved -3 gives 10 when disabled and 13 when enabled.
					if (ra < 0 && !_BusinessCore.OrderSettings.NegativeReservationsEnabled)
						ra = 0;
					val -= ra;
					// The result never goes below zero. Stored 10 with reserved 15 gives 0.
					if (val < 0)
						val = 0;
				}
				
				return val;
			}
		}
		public int DBDeliveryTime
		{
			get
			{
				CheckAttributes("DeliveryTime");
				return _Attributes.DeliveryTime;
			}
			set
			{
				_Attributes.DeliveryTime = SetAttrribute(ref _Attributes.DeliveryTime, value);
			}
		}
		/// <summary>
		/// The return type is object because getDeliveryTime may return an int day count, a
		/// configured value or null.
		/// </summary>
		public Object DeliveryTime
		{
			get
			{
				return getDeliveryTime();
			}
		}
		public double PieceAmount
		{
			get
			{
				CheckAttributes("PieceAmount");
				return _Attributes.PieceAmount;
			}
			set
			{
				_Attributes.PieceAmount = SetAttrribute(ref _Attributes.PieceAmount, value);
			}
		}
		/// <summary>
		/// getDeliveryTime treats DateTime.MinValue here as "no next supply date".
		/// </summary>
		public DateTime NextSupply
		{
			get
			{
				CheckAttributes("NextSupply");
				return _Attributes.NextSupply;
			}
			set
			{
				_Attributes.NextSupply = SetAttrribute(ref _Attributes.NextSupply, value);
			}
		}

		#region Sign
		public bool Sign1
		{
			get
			{
				CheckAttributes("Sign1");
				return _Attributes.Sign1;
			}
			set
			{
				_Attributes.Sign1 = SetAttrribute(ref _Attributes.Sign1, value);
			}
		}
		public bool Sign2
		{
			get
			{
				CheckAttributes("Sign2");
				return _Attributes.Sign2;
			}
			set
			{
				_Attributes.Sign2 = SetAttrribute(ref _Attributes.Sign2, value);
			}
		}
		public bool Sign3
		{
			get
			{
				CheckAttributes("Sign3");
				return _Attributes.Sign3;
			}
			set
			{
				_Attributes.Sign3 = SetAttrribute(ref _Attributes.Sign3, value);
			}
		}
		public bool Sign4
		{
			get
			{
				CheckAttributes("Sign4");
				return _Attributes.Sign4;
			}
			set
			{
				_Attributes.Sign4 = SetAttrribute(ref _Attributes.Sign4, value);
			}
		}
		public bool Sign5
		{
			get
			{
				CheckAttributes("Sign5");
				return _Attributes.Sign5;
			}
			set
			{
				_Attributes.Sign5 = SetAttrribute(ref _Attributes.Sign5, value);
			}
		}
		public bool Sign6
		{
			get
			{
				CheckAttributes("Sign6");
				return _Attributes.Sign6;
			}
			set
			{
				_Attributes.Sign6 = SetAttrribute(ref _Attributes.Sign6, value);
			}
		}
		public bool Sign7
		{
			get
			{
				CheckAttributes("Sign7");
				return _Attributes.Sign7;
			}
			set
			{
				_Attributes.Sign7 = SetAttrribute(ref _Attributes.Sign7, value);
			}
		}
		public bool Sign8
		{
			get
			{
				CheckAttributes("Sign8");
				return _Attributes.Sign8;
			}
			set
			{
				_Attributes.Sign8 = SetAttrribute(ref _Attributes.Sign8, value);
			}
		}
		public bool Sign9
		{
			get
			{
				CheckAttributes("Sign9");
				return _Attributes.Sign9;
			}
			set
			{
				_Attributes.Sign9 = SetAttrribute(ref _Attributes.Sign9, value);
			}
		}
		public bool Sign10
		{
			get
			{
				CheckAttributes("Sign10");
				return _Attributes.Sign10;
			}
			set
			{
				_Attributes.Sign10 = SetAttrribute(ref _Attributes.Sign10, value);
			}
		}
		#endregion

		private bool getIsInStore(DeliveryTimeSetting setting)
		{
			// PieceAmount scales the minimum: the required stock is MinAmountInStore multiplied by
			// PieceAmount.
			double ps = (double)PieceAmount;
			double ais=(double)AmountInStore;
			switch (setting.NotInStoreDetection)
			{
				case DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG:
					return ! NotInStore;
				case DeliveryTimeSetting.NotInStoreDetectionEnum.AMOUNT:
					// With a minimum of 0, any positive stock counts as in store. With
					// MinAmountInStore 2 and PieceAmount 5, stock must be at least 10.
					if (setting.MinAmountInStore == 0)
						return ais > 0;
					return ais >= (setting.MinAmountInStore * ps);
				case DeliveryTimeSetting.NotInStoreDetectionEnum.COMBINE:
					// In COMBINE mode, the NotInStore flag overrides any amount. Only an unflagged
					// product gets the amount check.
					if (NotInStore)
						return false;
					else
						if (setting.MinAmountInStore == 0)
							return ais > 0;
						else
							return ais >= (setting.MinAmountInStore * ps);
				// Any detection mode not listed counts the product as in store.
				default:
					return true;
			}
		}
		private Object getDeliveryTime()
		{
			// The value stays true for ALWAYS and for any mode not listed in the switch below.
			bool useDeliveryTime = true;

			DeliveryTimeSetting setting = _BusinessCore.DeliveryTimeSettings;
			bool isInStore = getIsInStore(setting);
			switch (setting.Mode)
			{
				case DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS:
					useDeliveryTime = true;
					break;
				case DeliveryTimeSetting.DeliveryTimeUsage.INSTORE:
					useDeliveryTime = isInStore;
					break;
				case DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE:
					useDeliveryTime = !isInStore;
					break;
			}
			// The checks run in order of precedence: next supply date, then Hidden, then
			// SaleForbidden, then the for-sale case, and finally the usage mode. Example:
			// NextSupply three days from today with NextSupplyPlusDays 2 returns 5.
			if (!isInStore && setting.UseNextSupplyDate && NextSupply > DateTime.MinValue)
			{
				DateTime nsp=NextSupply.Date.AddDays(setting.NextSupplyPlusDays);
				// .Days counts whole days, so a supply date already past gives a negative number.
				return (nsp - DateTime.Today).Days;
			}


			if (setting.UseValueForHidden)
			{
				if (Hidden)
					return setting.ValueForHidden;
			}
			if (setting.UseValueForSaleForbidden)
			{
				if (SaleForbidden)
					return setting.ValueForSaleForbidden;
			}
			// A product that is out of stock but marked for sale gets null instead of a day count.
			if (setting.AutoSetUnAvailableForSale && ! isInStore)
			{
				// nie je na sklade, ale je na predaj...
				if (Sale)
					return null; 
			}

			if (useDeliveryTime)
			{
				//dny
				return DBDeliveryTime;
			}
			else
			{
				// This branch runs only for INSTORE with no stock, or NOTINSTORE with stock, and
				// returns the configured value for that state.
				if (setting.Mode == DeliveryTimeSetting.DeliveryTimeUsage.INSTORE)
					return setting.ValueForNotInStore;
				else
					return setting.ValueForInStore;
			}
		}
		public int IDProduct
		{
			get
			{
				CheckAttributes("IDProduct");
				return _Attributes.IDProduct;
			}
			set
			{
				_Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value);
			}
		}
		/// <summary>
		/// Only the FLAG and COMBINE detection modes in getIsInStore read this flag.
		/// </summary>
		public bool NotInStore
		{
			get
			{
				CheckAttributes("NotInStore");
				return _Attributes.NotInStore;
			}
			set
			{
				_Attributes.NotInStore = SetAttrribute(ref _Attributes.NotInStore, value);
			}
		}
	}

	public class FeedProductCollection: BasicCollection
	{
		public FeedProductCollection(BusinessCore inpBussinessCore, string inpName)
			:base(inpBussinessCore, inpName)
		{
		}
		public FeedProductCollection(BusinessCore inpBussinessCore, string inpName, Level Owner)
			:base(inpBussinessCore, inpName, Owner)
		{
		}
		public FeedProductCollection(BasicCollection inParentCollection)
			: base(inParentCollection)
		{
		}
	}
}
