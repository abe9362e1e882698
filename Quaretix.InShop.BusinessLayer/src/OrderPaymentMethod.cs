/*
 * Represents one payment on an order. It wraps an OrderPaymentMethodAttributes record that every
 * property reads and writes; most properties call CheckAttributes before reading and store through
 * SetAttrribute. The Order and PaymentMethod objects are resolved on demand from their ID fields,
 * and the EET transfer records are built lazily. Changing PaymentState on an object that is not
 * INSERTED logs the change through the owning Order and sets a flag. SaveAttrs reads that flag to
 * save the Order as well. Helper members give status checks, the allowed next states, a generated
 * variable symbol and currency conversion of prices.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{	
	public class OrderPaymentMethod:ISObjectBase
	{
		/// <summary>
		/// Result codes stored in the short InnerPaymentState field and read back by casting. The
		/// values are not consecutive. In this class only payResult_Reserved is tested, by
		/// IsPaymentAcceptedButNotFinished.
		/// </summary>
		public enum EnumInnerPaymentState
		{
			PAYResult_Request_Approved = 6,
			PAYResult_Request_PreApproved = 5,
			PAYResult_CHARGE_ACCEPTED = 4,
			PAYResult_CHARGE_PASSED = 3,
			payResult_Reserved = 2,
			payResult_Request_Accepted = 1,
			payresult_Unknown = 0,
			payResult_Not_Accepted = -1,
			payResult_Refused = -2,
			payResult_Cancelled = -3,
			PAYResult_ERROR_NOT_VALID_RESPONSE = -4,
			PAYResult_ERROR_ON_GATEWAY = -5,
			PAYResult_ERROR_PAYMENT_NOT_FOUND = -6,
			
			PAY_CARDBLOCKED = -9,
			PAY_DUPLICATE_ORDER = -8,
			PAY_UNKNOWN_ERROR = -10,

			PayResult_CHARGE_REVERSED = -12,
			PayResult_CHARGE_RETURNED=-11,
			PayResult_SESSION_EXPIRED=-13,
			PAY_NULL=666,
		}

		#region Attributes
		/// <summary>
		/// Backing record for every persisted field. Property setters store values through
		/// SetAttrribute, but MultiplyPricesWithRate writes to this record directly.
		/// </summary>
		OrderPaymentMethodAttributes _Attributes = new OrderPaymentMethodAttributes();
		#endregion
        /// <summary>
        /// Stays null until EETTransferRecords is first read, and is then reused for the life of
        /// this object.
        /// </summary>
        EetTransferRecordCollection _EETTransferRecords;
        public int IDOrderPaymentMethod { get { return _Attributes.IDOrderPaymentMethod; } }
		
		/// <summary>
		/// Like most properties below, the getter calls CheckAttributes with the field name before
		/// reading. The setter stores whatever SetAttrribute returns for the backing field.
		/// </summary>
		[ExchangeAttrs(true)]
		public string NameForCust 
		{ 
			get { CheckAttributes("NameForCust"); return _Attributes.NameForCust; } 
			set { _Attributes.NameForCust = SetAttrribute(ref _Attributes.NameForCust,value);  }
		}
		
		[ExchangeAttrs(true)]
		public bool Refused 
		{ 
			get { CheckAttributes("Refused"); return _Attributes.Refused; } 
			set { _Attributes.Refused = SetAttrribute(ref _Attributes.Refused,value);  }
		}
		
		[ExchangeAttrs(true)]
		public string NameForMerch 
		{ 
			get { CheckAttributes("NameForMerch"); return _Attributes.NameForMerch; } 
			set { _Attributes.NameForMerch = SetAttrribute(ref _Attributes.NameForMerch,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double PriceExcludingFee 
		{ 
			get { CheckAttributes("PriceExcludingFee"); return _Attributes.PriceExcludingFee; } 
			set { _Attributes.PriceExcludingFee = SetAttrribute(ref _Attributes.PriceExcludingFee,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double PriceExcludingFeeWithVAT 
		{ 
			get { CheckAttributes("PriceExcludingFeeWithVAT"); return _Attributes.PriceExcludingFeeWithVAT; } 
			set { _Attributes.PriceExcludingFeeWithVAT = SetAttrribute(ref _Attributes.PriceExcludingFeeWithVAT,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double Fee 
		{ 
			get { CheckAttributes("Fee"); return _Attributes.Fee; } 
			set { _Attributes.Fee = SetAttrribute(ref _Attributes.Fee,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double FeeWithVAT 
		{ 
			get { CheckAttributes("FeeWithVAT"); return _Attributes.FeeWithVAT; } 
			set { _Attributes.FeeWithVAT = SetAttrribute(ref _Attributes.FeeWithVAT,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double VATRate 
		{ 
			get { CheckAttributes("VATRate"); return _Attributes.VATRate; } 
			set { _Attributes.VATRate = SetAttrribute(ref _Attributes.VATRate,value);  }
		}
		
		[ExchangeAttrs(true)]
		public double PaidAmount 
		{ 
			get { CheckAttributes("PaidAmount"); return _Attributes.PaidAmount; } 
			set { _Attributes.PaidAmount = SetAttrribute(ref _Attributes.PaidAmount,value);  }
		}
		
		[ExchangeAttrs(true)]
		public DateTime PaymentIssuedOn 
		{ 
			get { CheckAttributes("PaymentIssuedOn"); return _Attributes.PaymentIssuedOn; } 
			set { _Attributes.PaymentIssuedOn = SetAttrribute(ref _Attributes.PaymentIssuedOn,value);  }
		}
		
		[ExchangeAttrs(true)]
		public DateTime PaymentAcceptedOn 
		{ 
			get { CheckAttributes("PaymentAcceptedOn"); return _Attributes.PaymentAcceptedOn; } 
			set { _Attributes.PaymentAcceptedOn = SetAttrribute(ref _Attributes.PaymentAcceptedOn,value);  }
		}
		
		[ExchangeAttrs(true)]
		public string VarSymbol 
		{ 
			get { CheckAttributes("VarSymbol"); return _Attributes.VarSymbol; } 
			set { _Attributes.VarSymbol = SetAttrribute(ref _Attributes.VarSymbol,value);  }
		}

		/// <summary>
		/// Set by the PaymentState setter when it logs a change. SaveAttrs checks it to decide
		/// whether the owning Order must be saved too.
		/// </summary>
		bool _stateLogged=false;


		[ExchangeAttrs(true)]
		public short PaymentState
		{ 
			get { CheckAttributes("PaymentState"); return _Attributes.PaymentState; } 
			set { 
				CheckAttributes("PaymentState");
				short PreviousState=_Attributes.PaymentState;
				// The change is logged only when the value really differs and SaveState is not
				// INSERTED. For example, setting ISSUED over NOTISSUEDYET on a loaded payment logs
				// both state names through Order, while the same change on an INSERTED object only
				// stores the value.
				if (PreviousState!=value && SaveState!=EnumSaveState.INSERTED)
					{

						String PreviousStateName=_BusinessCore.getPaymentStateName((EnumPaymentState)PreviousState);
						String CurrentStateName=_BusinessCore.getPaymentStateName((EnumPaymentState)value);
						// Goes through the Order property, which resolves the order from IDOrder,
						// so the order must be resolvable whenever a logged state change happens.
						this.Order.LogPaymentStateChange(_BusinessCore.LogSourceType, PreviousState, PreviousStateName, value, CurrentStateName);
						_stateLogged=true;
					}
					// The new value is stored whether or not the change was logged.
					_Attributes.PaymentState = SetAttrribute(ref _Attributes.PaymentState,value);  
				}
		}
		
		[ExchangeAttrs(true)]
		public short InnerPaymentState
		{ 
			get { CheckAttributes("InnerPaymentState"); return _Attributes.InnerPaymentState; } 
			set { _Attributes.InnerPaymentState = SetAttrribute(ref _Attributes.InnerPaymentState,value);  }
		}
		
		[ExchangeAttrs(true)]
		public bool IssuedByCustomer 
		{ 
			get { CheckAttributes("IssuedByCustomer"); return _Attributes.IssuedByCustomer; } 
			set { _Attributes.IssuedByCustomer = SetAttrribute(ref _Attributes.IssuedByCustomer,value);  }
		}
		
		[ExchangeAttrs(true)]
		public int IDOrder { get { CheckAttributes("IDOrder"); return _Attributes.IDOrder; } }
		public int IDPaymentMethod 
		{ 
			get { CheckAttributes("IDPaymentMethod"); return _Attributes.IDPaymentMethod; } 
			set { _Attributes.IDPaymentMethod = SetAttrribute(ref _Attributes.IDPaymentMethod,value);  }
		}
        public bool IsEETTransferRecord
        {
            // Reading this property creates the EET collection if it does not exist yet.
            get { return EETTransferRecords.Count > 0; }
        }
        public EetTransferRecord LastEETTransferRecord
        {
            get {
				// Returns the element at the end of the collection, whose order comes from the
				// DateCreated ordering set up in EETTransferRecords. Returns null when the
				// collection is empty.
				if (EETTransferRecords.Count > 0)
				{

					return EETTransferRecords[EETTransferRecords.Count - 1];
				}
				else return null;
			}
        }
		public String TransactionID
        {
            get { CheckAttributes("TransactionID"); return this._Attributes.TransactionID; }
            set { this._Attributes.TransactionID = SetAttrribute(ref this._Attributes.TransactionID, value); }
        }
		/// <summary>
		/// Exposes the stored semicolon-separated string as an array, so the stored value "a;b"
		/// reads as {"a","b"}. A null or empty stored value reads as an empty array, not null.
		/// </summary>
		public String[] TransactionParams
        {
            get {
					CheckAttributes("TransactionParams");
					if (!string.IsNullOrEmpty(this._Attributes.TransactionParams))
						return this._Attributes.TransactionParams.Split(';');
					else return new String[0];
			}
            set {
					// A null array stores null. Otherwise the elements are joined with ';', so an
					// element that itself contains ';' reads back as several elements.
					if (value == null)
						this._Attributes.TransactionParams = base.SetAttrribute(ref this._Attributes.TransactionParams, null);
					else
						this._Attributes.TransactionParams = SetAttrribute(ref this._Attributes.TransactionParams, string.Join(";", value));
			}
        }
        /// <summary>
        /// Raw access to the same field as TransactionParams, with no splitting or joining. It
        /// checks attributes under the name "TransactionParams".
        /// </summary>
        public String StrTransactionParams
        {
            get { CheckAttributes("TransactionParams"); return this._Attributes.TransactionParams; }
            set { this._Attributes.TransactionParams = SetAttrribute(ref this._Attributes.TransactionParams, value); }
        }
        public String Token
        {
            get { CheckAttributes("Token"); return this._Attributes.Token; }
            set { this._Attributes.Token = SetAttrribute(ref this._Attributes.Token, value); }
        }
        public DateTime TokenValidTo
        {
            get { CheckAttributes("TokenValidTo"); return this._Attributes.TokenValidTo; }
            set { this._Attributes.TokenValidTo = SetAttrribute(ref this._Attributes.TokenValidTo, value); }
        }
        public bool AdditionalPayment
        {
            get { CheckAttributes("AdditionalPayment"); return this._Attributes.AdditionalPayment; }
            set { this._Attributes.AdditionalPayment = SetAttrribute(ref this._Attributes.AdditionalPayment, value); }
        }
        public string IDPaymentSubmethod
        {
            get { CheckAttributes("IDPaymentSubmethod"); return this._Attributes.IDPaymentSubmethod; }
            set { this._Attributes.IDPaymentSubmethod = SetAttrribute(ref this._Attributes.IDPaymentSubmethod, value); }
        }
		public Guid PaymentGUID
		{
            get { CheckAttributes("PaymentGUID"); return this._Attributes.PaymentGUID; }
            set { this._Attributes.PaymentGUID = SetAttrribute(ref this._Attributes.PaymentGUID, value); }
		}
		public DateTime PaymentAddedOn
		{
            get { CheckAttributes("PaymentAddedOn"); return this._Attributes.PaymentAddedOn; }
            set { this._Attributes.PaymentAddedOn = SetAttrribute(ref this._Attributes.PaymentAddedOn, value); }
		}
		#region Properties
		PaymentMethod _PaymentMethod=null;
		[ExchangeAttrs(true)]
		public PaymentMethod PaymentMethod
		{
			// GetPropertyValue receives the cached object and IDPaymentMethod, and its result is
			// cached back in _PaymentMethod.
			get { return _PaymentMethod = (PaymentMethod)GetPropertyValue("PaymentMethod", _PaymentMethod, IDPaymentMethod); }
			// Besides caching the object, SetProperty updates _Attributes.IDPaymentMethod, using
			// int.MinValue as the ID when null is assigned.
			set { _PaymentMethod = (PaymentMethod)SetProperty(_PaymentMethod, value, ref _Attributes.IDPaymentMethod, value != null ? value.IDPaymentMethod : int.MinValue); } 
		}

		Order _Order=null;
		public Order Order
		{
			get { return _Order = (Order)GetPropertyValue("Order", _Order, IDOrder); }
			set { 
				// Null is rejected with OrderMissingException before SetProperty runs, so IDOrder
				// and the cached order keep their previous values.
				if (value==null)
				{
					throw new OrderMissingException("OrderPaymentMethod: Order cannot be null!");
				}
				_Order = (Order)SetProperty(_Order, value, ref _Attributes.IDOrder, value != null ? value.IDOrder : int.MinValue); } 
		}
		#endregion

		public OrderPaymentMethod(BusinessCore inBusinessCore, int PrimaryKey):base(inBusinessCore, PrimaryKey)
		{
		}

		/// <summary>
		/// Looks the payment up by external ID through the base class, passing the
		/// ORDERPAYMENTMETHOD object type. NestID and InvokeErrorOnMissing are passed on unchanged.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing):base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing){}
		
		/// <summary>
		///  constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore instance</param>
		/// <param name="Data">MicroCore.ObjectData instance</param>
		/// <param name="Property">string contain property name</param>
		public OrderPaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property){	}

		/// <summary>
		///  constructor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore instance</param>
		public OrderPaymentMethod(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDERPAYMENTMETHOD,inBusinessCore){}

		/// <summary>
		/// Builds a new payment through the one-argument constructor. It then assigns Order first,
		/// which throws on null, and PaymentMethod second.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, Order order, PaymentMethod paymentMethod):this(inBusinessCore)
		{
			Order = order;
			PaymentMethod = paymentMethod;
		}

		/// <summary>
		/// Loads an existing payment by variable symbol and payment ID. It passes no arguments to a
		/// base constructor, so it sets the core and creates the attribute record itself. Only then
		/// does it load the data and mark the object UNREAD.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string VarSymbol, int PaymentID)
		{
			_BusinessCore=inBusinessCore;
			CreateAttributes();
			LoadByUserVarSymbol(VarSymbol, PaymentID);
			_SaveState=EnumSaveState.UNREAD;
		}

		/// <summary>
		/// Same sequence as the previous constructor, except the lookup also uses a transaction ID.
		/// </summary>
		public OrderPaymentMethod(BusinessCore inBusinessCore, string transactionId, string VarSymbol, int PaymentID)
		{
			_BusinessCore=inBusinessCore;
			CreateAttributes();
			LoadByTransactionIdVarSymbol(transactionId, VarSymbol, PaymentID);
			_SaveState=EnumSaveState.UNREAD;
		}


		/// <summary>
		/// Reads the row through the order module, using the SQL name of the "VarSymbol" procedure.
		/// On STATE_OK it maps the procedure's tables onto the data, sets the data prefix if none
		/// is set yet, takes the primary key from the data and caches it. Any other result throws
		/// the exception chosen by GetExceptionByResult.
		/// </summary>
		protected void LoadByUserVarSymbol(string VarSymbol, int IDPayment)
		{
			RESULT_STATE result;

			BaseData ObjectData = AssignDataToMicroCore();
			Quaretix.InShop.MicroCore.Orders.OrderModule Module = _BusinessCore.MicroCore.Orders.Order;
			SimpleProcedure Proc = GetProcedure("VarSymbol");
			result = Module.ReadOrderPaymentByVarSymbol(VarSymbol, IDPayment, ref ObjectData, Proc.SqlName);

			if(result == RESULT_STATE.STATE_OK)
			{
				ObjectData.Data.Tables = Proc.MappedTables;
				if (Prefix==null) _Prefix=GetDataPrefix(ObjectData);
				SetPrimaryKey(ObjectData.Data);
				SaveDataToCache(ObjectData.Data);
			}
			else
				throw _BusinessCore.GetExceptionByResult(result);	
		}

		/// <summary>
		/// Works like LoadByUserVarSymbol, except that it uses the "TransactionId" procedure and
		/// also passes transactionId to the read.
		/// </summary>
		protected void LoadByTransactionIdVarSymbol(string transactionId, string VarSymbol, int IDPayment)
		{
			RESULT_STATE result;

			BaseData ObjectData = AssignDataToMicroCore();
			Quaretix.InShop.MicroCore.Orders.OrderModule Module = _BusinessCore.MicroCore.Orders.Order;
			SimpleProcedure Proc = GetProcedure("TransactionId");
			result = Module.ReadOrderPaymentByTransactionId(transactionId, VarSymbol, IDPayment, ref ObjectData, Proc.SqlName);

			if (result == RESULT_STATE.STATE_OK)
			{
				ObjectData.Data.Tables = Proc.MappedTables;
				if (Prefix == null) _Prefix = GetDataPrefix(ObjectData);
				SetPrimaryKey(ObjectData.Data);
				SaveDataToCache(ObjectData.Data);
			}
			else
				throw _BusinessCore.GetExceptionByResult(result);	
		}
		/// <summary>
		/// Return reference to Attributes
		/// </summary>
		protected override BaseAttributes Attributes
		{
			get{
				return _Attributes;
			}
		}

		#region Overrides
		/// <summary>
		/// Saves this record first. It then saves the owning Order only when that order is already
		/// loaded, a state change was logged, and this object is the main saving object. When the
		/// Order itself is the main saving object, this step is skipped.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			base.SaveAttrs(CheckVersion);
			if (_Order!=null && _stateLogged && _BusinessCore.MainSavingObject == this)
			{
				// If the Order has no changes of its own, DisableChangeMark is called on it before
				// Save.
				if (_Order.ISObject.SaveState == EnumSaveState.UNCHANGED)
					_Order.DisableChangeMark();
				_Order.Save(CheckVersion);
			}
		}

		/// <summary>
		/// Returns false for any parent.
		/// </summary>
		internal override bool CanSaveInLoadFromXml(BaseBusinessObject parent)
		{		
			return false;
		}
		#endregion

        /// <summary>
        /// Builds a numeric string from the time elapsed since a fixed start point. Whole seconds
        /// are padded to eight digits, followed by hundredths of a second as two digits, and only
        /// the last ten characters are kept. For example, 12345678 seconds and 456 ms give
        /// "12345678" + "45" = "1234567845". With a nine-digit seconds count, the eleven-character
        /// result loses its first digit.
        /// </summary>
        public static string GenerateVarSymbol()
        {
            DateTime startPoint = new DateTime(2006, 01, 01);
            TimeSpan ts = DateTime.Now - startPoint;
            string VarSymbol = String.Format(((int)ts.TotalSeconds).ToString()).PadLeft(8, '0');
            VarSymbol += ((int)(ts.Milliseconds * 0.1)).ToString().PadLeft(2, '0');
            if (VarSymbol.Length > 10)
                VarSymbol = VarSymbol.Substring(VarSymbol.Length - 10);
            return VarSymbol;
        }

        /// <summary>
        /// Compares the discount, price and price with VAT of this payment's current PaymentMethod
        /// with those of method, using exact equality. method must not be null, and PaymentMethod
        /// must resolve.
        /// </summary>
        public bool IsSamePaymentFee(PaymentMethod method)
        {
            return this.PaymentMethod.PaymentDiscount == method.PaymentDiscount
                && this.PaymentMethod.PaymentPrice == method.PaymentPrice
                && this.PaymentMethod.PaymentPriceWithVat == method.PaymentPriceWithVat;
        }
        /// <summary>
        /// Lists the states the payment may move to next from its current PaymentState.
        /// NOTISSUEDYET allows six states, ISSUED five and REQUEST_ACCEPTED four; each list drops
        /// the earlier stages. Every other state, ACCEPTED included, gives an empty array.
        /// </summary>
        public EnumPaymentState[] AvalaiblePaymentStates()
        {
            System.Collections.ArrayList retVal = new System.Collections.ArrayList();

            switch (this.PaymentState)
            {
                case (int)EnumPaymentState.NOTISSUEDYET:

                    retVal.Add(EnumPaymentState.ISSUED);
                    retVal.Add(EnumPaymentState.REQUEST_ACCEPTED);
                    retVal.Add(EnumPaymentState.ACCEPTED);
                    retVal.Add(EnumPaymentState.CANCELLED);
                    retVal.Add(EnumPaymentState.REFUSED);
                    retVal.Add(EnumPaymentState.FINISHED);

                    break;
                case (int)EnumPaymentState.ISSUED:

                    retVal.Add(EnumPaymentState.REQUEST_ACCEPTED);
                    retVal.Add(EnumPaymentState.ACCEPTED);
                    retVal.Add(EnumPaymentState.CANCELLED);
                    retVal.Add(EnumPaymentState.REFUSED);
                    retVal.Add(EnumPaymentState.FINISHED);

                    break;
                case (int)EnumPaymentState.REQUEST_ACCEPTED:

                    retVal.Add(EnumPaymentState.ACCEPTED);
                    retVal.Add(EnumPaymentState.CANCELLED);
                    retVal.Add(EnumPaymentState.REFUSED);
                    retVal.Add(EnumPaymentState.FINISHED);

                    break;
                case (int)EnumPaymentState.CANCELLED:

                    break;
                case (int)EnumPaymentState.REFUSED:

                    break;
                case (int)EnumPaymentState.FINISHED:

                    break;
                default:

                    break;
            }
            

            return (EnumPaymentState[])retVal.ToArray(typeof(EnumPaymentState));
        }
     
        /// <summary>
        /// Created on first access with an ordering by the configured DateCreated constraint, which
        /// LastEETTransferRecord relies on.
        /// </summary>
        public EetTransferRecordCollection EETTransferRecords
        {
            get
            {
                if (_EETTransferRecords == null)
                {
					_EETTransferRecords = new EetTransferRecordCollectionForOrderPaymentMethod(_BusinessCore, "TransferRecordsForPayment", this);
                    Ordering ordering = new Ordering(
                        _BusinessCore.Config.GetConstraint("DateCreated"));
                    _EETTransferRecords.DynamicSql.Ordering.Add(ordering);
                }
                return _EETTransferRecords;
            }
        }

		public bool IsOnlinePayment
		{
			// Delegates to PaymentMethod, so the payment method must resolve for this to answer.
			get { return this.PaymentMethod.getIsOnlinePayment();}
		}

        public bool IsAccepted
        {
            // REQUEST_ACCEPTED counts as accepted here, as do ACCEPTED and FINISHED.
            get {
                EnumPaymentState state = (EnumPaymentState)this.PaymentState;
                return state == EnumPaymentState.ACCEPTED
                    || state == EnumPaymentState.FINISHED
                    || state == EnumPaymentState.REQUEST_ACCEPTED;
            }
        }

        public bool IsPaymentAcceptedButNotFinished
        {
            get
            {
                EnumPaymentState state = (EnumPaymentState)this.PaymentState;
                OrderPaymentMethod.EnumInnerPaymentState innerState = (EnumInnerPaymentState)this.InnerPaymentState;
                // True only when the outer state is ACCEPTED and the inner state is
                // payResult_Reserved (2). For example, ACCEPTED with inner PAYResult_CHARGE_PASSED
                // (3) gives false.
                if (state == EnumPaymentState.ACCEPTED && innerState == OrderPaymentMethod.EnumInnerPaymentState.payResult_Reserved)
                    return true;
                else return false;
            }
        }

        public bool IsIssued
        {
            get
            {
                EnumPaymentState state = (EnumPaymentState)this.PaymentState;
                // Every state except NOTISSUEDYET counts as issued, including CANCELLED and
                // REFUSED.
                return state != EnumPaymentState.NOTISSUEDYET;
            }
        }

        public bool IsFailed
        {
            get
            {
                EnumPaymentState state = (EnumPaymentState)this.PaymentState;
                // Only CANCELLED and REFUSED count as failed.
                return state == EnumPaymentState.CANCELLED
                    || state == EnumPaymentState.REFUSED;
            }
        }

		/// <summary>
		/// Multiplies each amount by rate and rounds it for targetCurrency, so Fee 4.0 at rate 25
		/// becomes 100.0 after rounding. Fee and FeeWithVAT are left alone while they hold the
		/// unset value double.MinValue, but both price-excluding-fee fields are always converted.
		/// Fields are written directly, not through SetAttrribute.
		/// </summary>
		internal void MultiplyPricesWithRate(double rate, Currency targetCurrency)
		{
            CheckAttributes();

            if (_Attributes.Fee != double.MinValue)
                _Attributes.Fee = roundPrice(_Attributes.Fee * rate, targetCurrency);
            
            if (_Attributes.FeeWithVAT != double.MinValue)
                _Attributes.FeeWithVAT = roundPrice(_Attributes.FeeWithVAT * rate, targetCurrency);
            
            _Attributes.PriceExcludingFee = roundPrice(_Attributes.PriceExcludingFee * rate, targetCurrency);
            _Attributes.PriceExcludingFeeWithVAT = roundPrice(_Attributes.PriceExcludingFeeWithVAT * rate, targetCurrency);
		}

        /// <summary>
        /// Rounds with CalcPrice in ROUND mode for the given currency.
        /// </summary>
        private double roundPrice(double value, Currency currency)
        {
            return CalcPrice.RoundPrice(true, CalcPrice.EnumRoundType.ROUND, currency, value);
        }
    }
}
