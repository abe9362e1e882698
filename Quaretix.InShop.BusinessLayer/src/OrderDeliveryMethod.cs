using System;
using System.Collections;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
	public class OrderDeliveryMethod : ISObjectBase
	{
		#region Members
		private OrderDeliveryMethodAttributes _Attributes = new OrderDeliveryMethodAttributes();

		private Order _Order = null;
		private DeliveryMethod _DeliveryMethod = null;

		private bool _stateLogged = false;
		#endregion

		#region Constructors and accesors to attributes
		/// <summary>
		/// Constructoro for a new  object
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="PrimaryKey"></param>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}

		/// <summary>
		/// The number 27 is passed to the base constructor, as it also is in the constructor that
		/// takes only a BusinessCore.
		/// </summary>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base(27, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
		}

		/// <summary>
		/// Constructor for already exists in DB or from external source (xml)
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="Data"></param>
		/// <param name="Property"></param>
		public OrderDeliveryMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		/// <summary>
		/// Constructor for a new order delivery method with the specified delivery method and order
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="order"></param>
		/// <param name="deliveryMethod"></param>
		internal OrderDeliveryMethod(BusinessCore inBusinessCore, Order order, DeliveryMethod deliveryMethod)
			: this(inBusinessCore)
		{
			// The Order setter throws OrderMissingException on null, so this constructor needs a
			// non-null order.
			this.Order = order;
			this.DeliveryMethod = deliveryMethod;
		}


		public OrderDeliveryMethod(BusinessCore inBusinessCore) : base(27, inBusinessCore)
		{
		}

		/// <summary>
		/// Reads available delivery method states (from concrete delivery state to all further methods in shipment route)
		/// </summary>
		/// <returns></returns>
		public EnumDeliveryState[] AvalaibleDeliveryStates()
		{
            ArrayList Result = new ArrayList();
            EnumDeliveryState enumState;

            // The states returned are the current state and the ones after it along the shipment
            // route; DELIVERED and any unlisted value give an empty array.
            switch (DeliveryState)
            {
                // WAITINGFOREXPEDITION is the only case that lists its own state along with the
                // later ones.
                case (short)EnumDeliveryState.WAITINGFOREXPEDITION:
                    enumState = EnumDeliveryState.WAITINGFOREXPEDITION; Result.Add(enumState);
                    enumState = EnumDeliveryState.NoTDEFINED;
                    enumState = EnumDeliveryState.EXPEDITED; Result.Add(enumState);
                    enumState = EnumDeliveryState.ONTHEROAD; Result.Add(enumState);
                    enumState = EnumDeliveryState.DELIVERED; Result.Add(enumState);
                    break;
                // NoTDEFINED lists the same onward states as WAITINGFOREXPEDITION but leaves out
                // itself, so a method with no state yet cannot be set back to "not defined" from
                // this list.
                case (short)EnumDeliveryState.NoTDEFINED:
                    enumState = EnumDeliveryState.NoTDEFINED;
                    enumState = EnumDeliveryState.EXPEDITED; Result.Add(enumState);
                    enumState = EnumDeliveryState.ONTHEROAD; Result.Add(enumState);
                    enumState = EnumDeliveryState.DELIVERED; Result.Add(enumState);
                    break;
                case (short)EnumDeliveryState.EXPEDITED:
                    enumState = EnumDeliveryState.ONTHEROAD; Result.Add(enumState);
                    enumState = EnumDeliveryState.DELIVERED; Result.Add(enumState);
                    break;
                case (short)EnumDeliveryState.ONTHEROAD:
                    enumState = EnumDeliveryState.DELIVERED; Result.Add(enumState);
                    break;
                case (short)EnumDeliveryState.DELIVERED:
                    break;

            }
            return (EnumDeliveryState[])Result.ToArray(typeof(EnumDeliveryState));
		}

		#endregion

		#region GET and SET accesors for each attribute
		/// <summary>
		/// AUTO ID Primary key (WD GROUP)
		/// </summary>
		public int IDOrderDeliveryMethod
		{
			get { return _Attributes.IDOrderDeliveryMethod;  }
		}

		/// <summary>
		/// Name of Delivery Method used on order HTML for customer
		/// </summary>
		/// <value></value>
		[ExchangeAttrs(true)]
		public string NameForCust
		{
			get 
			{                
				CheckAttributes("NameForCust");
                return _Attributes.NameForCust;                       
				
			}
			set
			{
                _Attributes.NameForCust = SetAttrribute(ref _Attributes.NameForCust, value);
			}
		}

		/// <summary>
		/// Shipping code of the delivery
		/// </summary>
		/// <value></value>
		[ExchangeAttrs(true)]
		public string ShippingCode
		{
			get 
			{                
				CheckAttributes("ShippingCode");
				return _Attributes.ShippingCode;                     
				
			}
			set
			{                
                CheckAttributes("ShippingCode");
                string oldval = _Attributes.ShippingCode;
                // The change is logged only when the code really differs and the record is not
                // newly inserted, so the first value on a fresh record leaves no log entry.
                if (oldval != value && SaveState != EnumSaveState.INSERTED)
                {
                    //logging ... jen v pripade, ze doslo ke skutecne zmene - lisi se stave stavech			
                    Order.LogDeliveryShippingCodeChange(
                        _BusinessCore.LogSourceType,
                        oldval,
                        value);
                    // Setting this flag makes SaveAttrs also save the order, which holds the log
                    // entry that was just written.
                    _stateLogged = true;
                }

                _Attributes.ShippingCode = SetAttrribute(ref _Attributes.ShippingCode, value);
			}
		}

		/// <summary>
		/// Name of Delivery Method for merchant
		/// </summary>
		/// <value></value>
		[ExchangeAttrs(true)]
		public string NameForMerch
		{
			get 
			{
				CheckAttributes("NameForMerch");
				return _Attributes.NameForMerch;                        
				
			}
			set
			{
                _Attributes.NameForMerch = SetAttrribute(ref _Attributes.NameForMerch, value);
			}
		}

		/// <summary>
		/// DPH pokud by se nemelo prebirat ze systemu
		/// </summary>
		[ExchangeAttrs(true)]
		public double PostageVATRate
		{
			get 
			{
				CheckAttributes("PostageVATRate");
				return _Attributes.PostageVATRate;                        
				
			}
			set
			{
                _Attributes.PostageVATRate = SetAttrribute(ref _Attributes.PostageVATRate, value);
			}
		}

		/// <summary>
		/// DPH pokud by se nemelo prebirat ze systemu
		/// </summary>
		[ExchangeAttrs(true)]
		public double PackingVATRate
		{
			get 
			{
                CheckAttributes("PackingVATRate");
				return _Attributes.PackingVATRate;                        
				
			}
			set
			{
                _Attributes.PackingVATRate = SetAttrribute(ref _Attributes.PackingVATRate, value);
			}
		}

		/// <summary>
		/// Vlastni poplatek za dopravu
		/// </summary>
		[ExchangeAttrs(true)]
		public double PostagePrice
		{
			get 
			{
				
				CheckAttributes("PostagePrice");
				return _Attributes.PostagePrice;                        
				
			}
			set
			{
                _Attributes.PostagePrice = SetAttrribute(ref _Attributes.PostagePrice, value);
			}
		}		

		/// <summary>
		/// Vlastni poplatek za dopravu s DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double PostagePriceWithVAT
		{
			get 
			{                
				CheckAttributes("PostagePriceWithVAT");
                return _Attributes.PostagePriceWithVAT;                        
				
			}
			set
			{
                _Attributes.PostagePriceWithVAT = SetAttrribute(ref _Attributes.PostagePriceWithVAT, value);
			}
		}

		/// <summary>
		/// Vlastni poplatek za Balne
		/// </summary>
		[ExchangeAttrs(true)]
		public double PackingPrice
		{
			get 
			{
				CheckAttributes("PackingPrice");
				return _Attributes.PackingPrice;                        
				
			}
			set
			{
                _Attributes.PackingPrice = SetAttrribute(ref _Attributes.PackingPrice, value);
			}
		}

		/// <summary>
		/// Vlastni poplatek za Balne s DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double PackingPriceWithVAT
		{
			get 
			{                
				CheckAttributes("PackingPriceWithVAT");
				return _Attributes.PackingPriceWithVAT;                        
				
			}
			set
			{
                _Attributes.PackingPriceWithVAT = SetAttrribute(ref _Attributes.PackingPriceWithVAT, value);
			}
		}


		/// <summary>
		/// Soucet se vsemi poplatky
		/// </summary>
		[ExchangeAttrs(true)]
		public double SumPrice
		{
			get 
			{
				CheckAttributes("SumPrice");
				return _Attributes.SumPrice;                        
				
			}
			set
			{
                _Attributes.SumPrice = SetAttrribute(ref _Attributes.SumPrice, value);
			}
		}

		/// <summary>
		/// Soucet se vsemi poplatky S DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double SumPriceWithVAT
		{
			get 
			{                
				CheckAttributes("SumPriceWithVAT");
				return _Attributes.SumPriceWithVAT;                        
				
			}
			set
			{
                _Attributes.SumPriceWithVAT = SetAttrribute(ref _Attributes.SumPriceWithVAT, value);
			}
		}

		/// <summary>
		/// Stav dodavky
		/// </summary>
		[ExchangeAttrs(true)]
		public short DeliveryState
		{
			get 
			{
                CheckAttributes("DeliveryState");
                return _Attributes.DeliveryState;

            }
            set
			{
                CheckAttributes("DeliveryState");
                short oldval = _Attributes.DeliveryState;
                // The order log records the change only when the value really differs; it gets
                // both the numeric states and their display names.
                if (oldval != value)
                {//logging ... jen v pripade, ze doslo ke skutecne zmene - lisi se stave stavech			
                    string oldName = _BusinessCore.getDeliveryStateName((EnumDeliveryState)oldval);
                    string newName = _BusinessCore.getDeliveryStateName((EnumDeliveryState)value);
                    // Reading Order here may load the order through GetPropertyValue, so an order
                    // must be reachable from IDOrder before the state is changed.
                    Order.LogDeliveryStateChange(
                        _BusinessCore.LogSourceType,
                        oldval,
                        oldName,
                        value,
                        newName);
                    _stateLogged = true;
                }

                // The old value is read before this assignment; doing the assignment first would
                // make the logged old and new states equal.
                _Attributes.DeliveryState = SetAttrribute(ref _Attributes.DeliveryState, value);
			}
		}

		/// <summary>
		/// Zprava o zabalenych baliccich a jejich cislech
		/// </summary>
		[ExchangeAttrs(true)]
		public string PackagesInfo
		{
			get 
			{
				CheckAttributes("PackagesInfo");
				return _Attributes.PackagesInfo;                        
				
			}
			set
			{
                _Attributes.PackagesInfo = SetAttrribute(ref _Attributes.PackagesInfo, value);
			}
		}

		/// <summary>
		/// Indikuje, zda je pouziti tohoto zpusobu dopravy originalni od zakaznika (pri zpetnem prebirani objednavky ze sysytemu - zda se jedna o vybrany zpusob dopravy a nebo posilani platby prikazem atp)
		/// </summary>
		[ExchangeAttrs(true)]
		public bool OriginallyConfirmedByCustomer
		{
			get 
			{
                CheckAttributes("OriginallyConfirmedByCustomer");
				return _Attributes.OriginallyConfirmedByCustomer;                        
				
			}
			set
			{
                _Attributes.OriginallyConfirmedByCustomer = SetAttrribute(ref _Attributes.OriginallyConfirmedByCustomer, value);
			}
		}

		/// <summary>
		/// Indikuje, zda je tento možný způsob doručení zrušen skladem
		/// </summary>
		[ExchangeAttrs(true)]
		public bool DeliveryCancelled
		{
			get 
			{
				CheckAttributes("DeliveryCancelled");
				return _Attributes.DeliveryCancelled;                        
				
			}
			set
			{
                _Attributes.DeliveryCancelled = SetAttrribute(ref _Attributes.DeliveryCancelled, value);
			}
		}

		public int IDOrder
		{
			get 
			{
				CheckAttributes("IDOrder");
				return _Attributes.IDOrder;                        
				
			}
			set
			{
                _Attributes.IDOrder = SetAttrribute(ref _Attributes.IDOrder, value);
			}
		}

		public int IDDeliveryMethod
		{
			get 
			{
				CheckAttributes("IDDeliveryMethod");
				return _Attributes.IDDeliveryMethod;                        
				
			}
			set
			{
                _Attributes.IDDeliveryMethod = SetAttrribute(ref _Attributes.IDDeliveryMethod, value);
			}
		}

		public string IDDeliveryPoint
		{
			get 
			{				
				CheckAttributes("IDDeliveryPoint");
				return _Attributes.IDDeliveryPoint;                        
				
			}
			set
			{
                _Attributes.IDDeliveryPoint = SetAttrribute(ref _Attributes.IDDeliveryPoint, value);
			}
		}		

		/// <summary>
		/// Pole se zkracenym nazvem pobocky 
		/// </summary>
		public string DeliveryPointName
		{
			get 
			{				
				CheckAttributes("DeliveryPointName");
				return _Attributes.DeliveryPointName;                        
				
			}
			set
			{               
                _Attributes.DeliveryPointName = SetAttrribute(ref _Attributes.DeliveryPointName, value);
            }
		}

		/// <summary>
		/// Obsahuje objekt vyjadrujici zaznam HOEDER
		/// </summary>
		public Order Order
		{
			get
			{				
				// Caches the order loaded from IDOrder in _Order so later reads reuse it.
				return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder);                        
				
			}
			set
			{
				// A null order is rejected before SetProperty, so IDOrder is never set to
				// int.MinValue through this setter.
				if(value == null)
					throw new OrderMissingException("OrderDeliveryMethod: Order cannot be empty!");

				// SetProperty keeps the cached _Order and the IDOrder attribute in step.
				_Order = (Order)base.SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue);
			}
		}


		/// <summary>
		/// Obsahuje objekt vyjadrujici provozovatele pobocky a jeji informace
		/// </summary>
		[ExchangeAttrs(true)]
		public DeliveryMethod DeliveryMethod
		{
			get
			{
				return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);                        
				
			}
			set
			{
				// A null delivery method is allowed here and stores int.MinValue as
				// IDDeliveryMethod.
				_DeliveryMethod = (DeliveryMethod)base.SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue);
			}
		}

		/// <summary>
		/// Returns string with the delivery details
		/// </summary>
		public string DeliveryDetails
		{
			get
			{				
				CheckAttributes("DeliveryDetails");
				return _Attributes.DeliveryDetails;                        
				
			}
			set
			{				
                _Attributes.DeliveryDetails = SetAttrribute(ref _Attributes.DeliveryDetails, value);
			}
		}

		/// <summary>
		/// Returns string serialized options (separated by ;)
		/// </summary>
		public string DeliveryOption
		{
			get
			{
                CheckAttributes("DeliveryOption");
				return _Attributes.DeliveryOption;                        								
			}
			set
			{
                _Attributes.DeliveryOption = SetAttrribute(ref _Attributes.DeliveryOption, value);
			}
		}

		protected override BaseAttributes Attributes { get { return _Attributes; } }
		# endregion

		#region Own Methods


		// po ulozeni je treba zkontrolovat, zda neni zmeneno stav dodaciho listu, napr dodo a nebyla ulcena atrinutim zile navazna objednavak 
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);

			// The order is saved only when it is already loaded, a change was logged, its state is
			// UPDATED, and this object started the save; without the last check the order could be
			// saved twice when it drives the save itself.
			if (this._Order != null && this._stateLogged && this._Order.ISObject.SaveState == EnumSaveState.UPDATED && this._BusinessCore.MainSavingObject == this)
			{
				this._Order.Save(CheckVersion);				
			}
		}		

		internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{
			// Returning false keeps this object from being saved while it is loaded from XML.
			return false;
		}

        /// <summary>
        /// Invokes the method to multipy the storing prices by the constant rate (in case the selected currenct is not equal to Order's currency)
        /// </summary>
        /// <param name="rate"></param>
        /// <param name="targetCurrency"></param>
        internal void MultiplyPricesWithRate(double rate, Currency targetCurrency)
        {
            // Loads the attributes first so the multiplication does not run on values that were
            // never read.
            CheckAttributes();

            _Attributes.PackingPrice = roundPrice(_Attributes.PackingPrice * rate, targetCurrency);
            _Attributes.PackingPriceWithVAT = roundPrice(_Attributes.PackingPriceWithVAT * rate, targetCurrency);

            _Attributes.PostagePrice = roundPrice(_Attributes.PostagePrice * rate, targetCurrency);
            _Attributes.PostagePriceWithVAT = roundPrice(_Attributes.PostagePriceWithVAT * rate, targetCurrency);

            _Attributes.SumPrice = roundPrice(_Attributes.SumPrice * rate, targetCurrency);
            _Attributes.SumPriceWithVAT = roundPrice(_Attributes.SumPriceWithVAT * rate, targetCurrency);
        }


        /// <summary>
        /// Rounds the price from the not rounded price to the price taking into account the target currency, precision and rounding
        /// </summary>
        /// <param name="value"></param>
        /// <param name="currency"></param>
        /// <returns></returns>
        private double roundPrice(double value, Currency currency)
        {
            // Always rounds in ROUND mode, using the precision and rounding set for the target
            // currency.
            double retval = CalcPrice.RoundPrice(true,
                CalcPrice.EnumRoundType.ROUND, currency, value);

            return retval;
        }



        /// <summary>
        /// Finds an option by name in DeliveryOption, which holds entries separated by ";". Names
        /// are compared without regard to case and the first match wins. Returns null when the
        /// options are empty or no name matches.
        /// </summary>
        public string getDeliveryOption(string name)
        {
            if ((!string.IsNullOrEmpty(this.DeliveryOption)))
            {
                string[] values = this.DeliveryOption.Split(new char[] { ';' });

                foreach (string sValue in values)
                {
                    string[] nameValue = StaticFunctions.SplitNameValue(sValue);
                    string option = sValue;
                    string value = string.Empty;
                    // An entry that SplitNameValue does not split into two parts is taken whole as
                    // the name and gives an empty value, so a bare flag found this way returns ""
                    // rather than null.
                    if (nameValue.Length == 2)
                    {
                        option = nameValue[0];
                        value = nameValue[1];
                    }

                    if (string.Compare(option, name, true) == 0)
                        return value;
                }
            }

            return null;
        }

		#endregion
	}


	/// <summary>
	/// Kolekce Zpusobu doruceni za Objednavku
	/// </summary>
	public class OrderDeliveryMethodCollection : BasicCollection
	{
		/// <summary>
		/// Construct a new collection, which have for parrent collection, object, which isnt in collection
		/// </summary>
		public OrderDeliveryMethodCollection (BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner):base(inpBussinessCore, inpName, Owner)
		{
		}
		
		/// <summary>
		/// Construct a new collection, which have for parrent collection, object, which is in collection
		/// </summary>
		public OrderDeliveryMethodCollection(BasicCollection inParentCollection):base(inParentCollection) 
		{
		}

		/// <summary>
		/// metoda, ktera vraci odkaz na datovy modul accesoru
		/// </summary>
		/// <returns></returns>
		internal override BaseModule Get_Module()
		{
			// This collection takes its data module from Orders.PaymentMethod.
			return this._BusinessCore.MicroCore.Orders.PaymentMethod;
		}
		/// <summary>
		/// Indexer kolekce
		/// </summary>
		public OrderDeliveryMethod this[int index] {get {return (OrderDeliveryMethod) this.GetObject(index);}}

        /// <summary>
        /// Gets first Originaly confirmed delivery method. Might return null - for example, if customer has decided "personal collection" but someone else collected it...
        /// </summary>
        /// <returns>should be only one, so return the first</returns>
        public OrderDeliveryMethod GetFirstOriginallyConfirmed()
        {
            // Walks the methods in collection order and returns the first one the customer
            // confirmed; returns null when none is confirmed or the collection is empty.
            for(int i = 0; i < Count; i++)
            {
                if (this[i].OriginallyConfirmedByCustomer) return this[i];
            }
            return null;
        }
	}


	/// <summary>
	/// Kolekce Zpusobu doruceni za Objednavku
	/// </summary>
	public class OrderDeliveryMethodCollectionForExchange : BasicCollection
	{
		/// <summary>
		/// Construct a new collection, which have for parrent collection, object, which isnt in collection
		/// </summary>
		public OrderDeliveryMethodCollectionForExchange (BusinessCore inpBussinessCore, string inpName):base(inpBussinessCore, inpName)
		{
		}
		
		/// <summary>
		/// Construct a new collection, which have for parrent collection, object, which is in collection
		/// </summary>
		public OrderDeliveryMethodCollectionForExchange(BasicCollection inParentCollection):base(inParentCollection) 
		{
		}

		/// <summary>
		/// metoda, ktera vraci odkaz na datovy modul accesoru
		/// </summary>
		/// <returns></returns>
		internal override BaseModule Get_Module()
		{
			return this._BusinessCore.MicroCore.Orders.PaymentMethod;
		}
		/// <summary>
		/// Indexer kolekce
		/// </summary>
		public OrderDeliveryMethod this[int index] {get {return (OrderDeliveryMethod) this.GetObject(index);}}
	}
}
