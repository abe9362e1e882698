/*
 * Represents an invoice as a business object over one InvoiceAttributes record. Scalar properties
 * read and write fields of that record. Related currency, address, account and VAT-summary objects
 * are loaded lazily from their ID fields and cached. Item and order collections are created on
 * first access. SaveAttrs saves cached related objects first so their IDs can be copied into the
 * invoice's own ID fields, then saves the invoice record, then both collections.
 * GetPropertiesState combines the change state of the record, the cached objects and the
 * collections, and each method has a reentrancy flag against nested calls.
 */
using System;

using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Invoices;

namespace Quaretix.InShop.BusinessLayer.Invoices
{
	//Invoice
	public class Invoice : ISObjectBase
	{
        #region vyclenene enumy
        /// <summary>
        /// The unnumbered members after ECONOMIC_SYSTEM continue the count from 3, so they take 4
        /// through 8 in declared order. Inserting a member in the middle would shift every later
        /// value already stored as a short.
        /// </summary>
        public enum EnumInvoiceCreator
        {
            UNDEFINED = 0
            , INSHOP_SERVER = 1
            , INSHOP_MANAGER = 2
            , ECONOMIC_SYSTEM = 3
            , ECONOMIC_SYSTEM_POHODA
            , ECONOMIC_SYSTEM_MONEYS3
            , ECONOMIC_SYSTEM_MONEYS4
            , ECONOMIC_SYSTEM_MONEYS5
            , ECONOMIC_SYSTEM_MONEYSX
        }
        /// <summary>
        /// Values go into the record as a short and are cast back on read without a range check. A
        /// stored number with no named member comes back as an unnamed enum value, not UNDEFINED.
        /// </summary>
        public enum EnumInvoiceType
        {
            UNDEFINED = 0
            , PROFORMA = 1
            , ISSUED = 2
            , RECEIVED = 3
        }
        public enum EnumPaymentType
        {
            UNDEFINED = 0
            , BANK_TRANSFER = 1
            , CASH = 2
        }
        #endregion

        #region Public attributes    
        /// <summary>
        /// Has no setter here, so callers cannot change the key through this class.
        /// </summary>
        public int IDInvoice
        {
            get
            {
                // Each getter calls CheckAttributes with its property name before reading the
                // backing record.
                CheckAttributes("IDInvoice");
                return _Attributes.IDInvoice;
            }
        }

        /// <summary>
        /// Marked for exchange, whereas IDInvoice and the other ID properties carry no
        /// ExchangeAttrs; the object properties that resolve those IDs do.
        /// </summary>
        [ExchangeAttrs(true)]
        public Invoice.EnumInvoiceCreator InvoiceCreator
        {
            get
            {
                CheckAttributes("IvoiceCreator");
                return (Invoice.EnumInvoiceCreator)_Attributes.InvoiceCreator;
            }
            set
            {
                // Each setter passes the record field by ref to SetAttrribute and assigns the
                // returned value back to that same field.
                _Attributes.InvoiceCreator = SetAttrribute(ref _Attributes.InvoiceCreator, (short)value);
            }
        }
        /// <summary>
        /// This is the key the Currency getter resolves. When a Currency object is cached,
        /// SaveAttrs overwrites this value with that object's ID.
        /// </summary>
        public int IDCurrency
        {
            get
            {
                CheckAttributes("IDCurrency");
                return _Attributes.IDCurrency;
            }
            set
            {
                _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, value);
            }
        }
        [ExchangeAttrs(true)]
        public string InvoiceNumber
        {
            get
            {
                CheckAttributes("InvoiceNumber");
                return _Attributes.InvoiceNumber;
            }
            set
            {
                _Attributes.InvoiceNumber = SetAttrribute(ref _Attributes.InvoiceNumber, value);
            }
        }
        public int IDIssuerAddress
        {
            get
            {
                CheckAttributes("IDIssuerAddress");
                return _Attributes.IDIssuerAddress;
            }
            set
            {
                _Attributes.IDIssuerAddress = SetAttrribute(ref _Attributes.IDIssuerAddress, value);
            }
        }
        public int IDReceiverAddress
        {
            get
            {
                CheckAttributes("IDReceiverAddress");
                return _Attributes.IDReceiverAddress;
            }
            set
            {
                _Attributes.IDReceiverAddress = SetAttrribute(ref _Attributes.IDReceiverAddress, value);
            }
        }
        public int IDReceiverAccount
        {
            get
            {
                CheckAttributes("IDReceiverAccount");
                return _Attributes.IDReceiverAccount;
            }
            set
            {
                _Attributes.IDReceiverAccount = SetAttrribute(ref _Attributes.IDReceiverAccount, value);
            }
        }
        public int IDVATSummary
        {
            get
            {
                CheckAttributes("IDVATSummary");
                return _Attributes.IDVATSummary;
            }
            set
            {
                _Attributes.IDVATSummary = SetAttrribute(ref _Attributes.IDVATSummary, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime FulfillmentDate
        {
            get
            {
                CheckAttributes("FulfillmentDate");
                return _Attributes.FulfillmentDate;
            }
            set
            {
                _Attributes.FulfillmentDate = SetAttrribute(ref _Attributes.FulfillmentDate, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime IssuedOn
        {
            get
            {
                CheckAttributes("IssuedOn");
                return _Attributes.IssuedOn;
            }
            set
            {
                _Attributes.IssuedOn = SetAttrribute(ref _Attributes.IssuedOn, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime SentOn
        {
            get
            {
                CheckAttributes("SentOn");
                return _Attributes.SentOn;
            }
            set
            {
                _Attributes.SentOn = SetAttrribute(ref _Attributes.SentOn, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime ReceivedOn
        {
            get
            {
                CheckAttributes("ReceivedOn");
                return _Attributes.ReceivedOn;
            }
            set
            {
                _Attributes.ReceivedOn = SetAttrribute(ref _Attributes.ReceivedOn, value);
            }
        }
        [ExchangeAttrs(true)]
        public DateTime Due
        {
            get
            {
                CheckAttributes("Due");
                return _Attributes.Due;
            }
            set
            {
                _Attributes.Due = SetAttrribute(ref _Attributes.Due, value);
            }
        }
        /// <summary>
        /// Both amounts are stored independently; nothing in this class derives one from the other
        /// or checks them against VATSummary.
        /// </summary>
        [ExchangeAttrs(true)]
        public double AmountWithoutVat
        {
            get
            {
                CheckAttributes("AmountWithoutVat");
                return _Attributes.AmountWithoutVat;
            }
            set
            {
                _Attributes.AmountWithoutVat = SetAttrribute(ref _Attributes.AmountWithoutVat, value);
            }
        }
        [ExchangeAttrs(true)]
        public double AmountWithVat
        {
            get
            {
                CheckAttributes("AmountWithVat");
                return _Attributes.AmountWithVat;
            }
            set
            {
                _Attributes.AmountWithVat = SetAttrribute(ref _Attributes.AmountWithVat, value);
            }
        }
        [ExchangeAttrs(true)]
        public Invoice.EnumInvoiceType InvoiceType
        {
            get
            {
                CheckAttributes("InvoiceType");
                return (Invoice.EnumInvoiceType)_Attributes.InvoiceType;
            }
            set
            {
                _Attributes.InvoiceType = SetAttrribute(ref _Attributes.InvoiceType, (short)value);
            }
        }
        [ExchangeAttrs(true)]
        public Invoice.EnumPaymentType PaymentType
        {
            get
            {
                CheckAttributes("PaymentType");
                return (Invoice.EnumPaymentType)_Attributes.PaymentType;
            }
            set
            {
                _Attributes.PaymentType = SetAttrribute(ref _Attributes.PaymentType, (short)value);
            }
        }
        [ExchangeAttrs(true)]
        public string PaymentForm
        {
            get
            {
                CheckAttributes("PaymentForm");
                return _Attributes.PaymentForm;
            }
            set
            {
                _Attributes.PaymentForm = SetAttrribute(ref _Attributes.PaymentForm, value);
            }
        }
        [ExchangeAttrs(true)]
        public string VariableCode
        {
            get
            {
                CheckAttributes("VariableCode");
                return _Attributes.VariableCode;
            }
            set
            {
                _Attributes.VariableCode = SetAttrribute(ref _Attributes.VariableCode, value);
            }
        }
        [ExchangeAttrs(true)]
        public string ConstantCode
        {
            get
            {
                CheckAttributes("ConstantCode");
                return _Attributes.ConstantCode;
            }
            set
            {
                _Attributes.ConstantCode = SetAttrribute(ref _Attributes.ConstantCode, value);
            }
        }
        [ExchangeAttrs(true)]
        public string TextBeforeItems
        {
            get
            {
                CheckAttributes("TextBeforeItems");
                return _Attributes.TextBeforeItems;
            }
            set
            {
                _Attributes.TextBeforeItems = SetAttrribute(ref _Attributes.TextBeforeItems, value);
            }
        }
        [ExchangeAttrs(true)]
        public string TextAfterItems
        {
            get
            {
                CheckAttributes("TextAfterItems");
                return _Attributes.TextAfterItems;
            }
            set
            {
                _Attributes.TextAfterItems = SetAttrribute(ref _Attributes.TextAfterItems, value);
            }
        }
        [ExchangeAttrs(true)]
        public string Comment
        {
            get
            {
                CheckAttributes("Comment");
                return _Attributes.Comment;
            }
            set
            {
                _Attributes.Comment = SetAttrribute(ref _Attributes.Comment, value);
            }
        }
        #endregion

        #region Public attribute objects
        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                // Passes the property name, the cached object and the current ID to
                // GetPropertyValue, and keeps the returned object as the new cache for later
                // reads.
                _Currency = (Currency)GetPropertyValue("Currency", _Currency, this.IDCurrency);
                return _Currency;
            }
            set
            {
                // SetProperty gets the old and new objects, the ID field by ref and the new ID. A
                // null value passes int.MinValue as the ID.
                _Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
                // Setting Currency to a currency with code c calls the CurrencyCode setter with c.
                // That setter sees Currency.Code already equals c and does not assign again, so
                // the two setters do not loop. A null currency leaves the code unchanged.
                if (_Currency != null) CurrencyCode = _Currency.Code;
            }
        }

        public string CurrencyCode
        {
            get
            {
                CheckAttributes("CurrencyCode");
                return _Attributes.CurrencyCode;
            }
            set
            {
                // The code is stored first, even when it is null or empty. In that case no
                // currency lookup follows and the cached Currency stays as it was.
                _Attributes.CurrencyCode = SetAttrribute(ref _Attributes.CurrencyCode, value);
                if(!string.IsNullOrEmpty(value))
                {
                    // The lookup runs only when no currency is loaded or its code differs.
                    // Assigning the result goes back through the Currency setter, which sets this
                    // code again from the found currency. If GetCurrency returns null, the ID
                    // becomes int.MinValue and the stored code stays as given.
                    if(this.Currency == null || this.Currency.Code != value)
                    {
                        this.Currency = _BusinessCore.GetCurrency(value);
                    }
                }
            }
        }

        /// <summary>
        /// CreateObjectMethod names EnsureIssuerAddress, the method below that supplies an empty
        /// address when none can be loaded.
        /// </summary>
        [ExchangeAttrs(true, CreateObjectMethod = "EnsureIssuerAddress")]
        public Address IssuerAddress
        {
            get
            {
                _IssuerAddress = (Address)GetPropertyValue("IssuerAddress", _IssuerAddress, this.IDIssuerAddress);
                return _IssuerAddress;
            }
            set
            {
                _IssuerAddress = (Address)SetProperty(_IssuerAddress, value, ref _Attributes.IDIssuerAddress, value != null ? value.IDAddress : int.MinValue);
            }
        }

        [ExchangeAttrs(true, CreateObjectMethod = "EnsureReceiverAddress")]
        public Address ReceiverAddress
        {
            get
            {
                _ReceiverAddress = (Address)GetPropertyValue("ReceiverAddress", _ReceiverAddress, this.IDReceiverAddress);
                return _ReceiverAddress;
            }
            set
            {
                _ReceiverAddress = (Address)SetProperty(_ReceiverAddress, value, ref _Attributes.IDReceiverAddress, value != null ? value.IDAddress : int.MinValue);
            }
        }

        /// <summary>
        /// Calls the getter first, so an address reachable through IDReceiverAddress is loaded
        /// rather than replaced. Only a null result gets a new Address on the same core. It is
        /// written to the field directly, so IDReceiverAddress stays unchanged until SaveAttrs
        /// saves the address and copies its ID.
        /// </summary>
        public void EnsureReceiverAddress()
        {
            if (ReceiverAddress == null)
            {
                _ReceiverAddress = new Address(_BusinessCore);
            }
        }
        /// <summary>
        /// Same pattern as EnsureReceiverAddress, for the issuer side.
        /// </summary>
        public void EnsureIssuerAddress()
        {
            if (IssuerAddress == null)
            {
                _IssuerAddress = new Address(_BusinessCore);
            }
        }

        [ExchangeAttrs(true)]
        public Account ReceiverAccount
        {
            get
            {
                _ReceiverAccount = (Account)GetPropertyValue("ReceiverAccount", _ReceiverAccount, this.IDReceiverAccount);
                return _ReceiverAccount;
            }
            set
            {
                _ReceiverAccount = (Account)SetProperty(_ReceiverAccount, value, ref _Attributes.IDReceiverAccount, value != null ? value.IDAccount : int.MinValue);
            }
        }

        [ExchangeAttrs(true, CreateObjectMethod="EnsureVATSummary")]
        public VATSummary VATSummary
        {
            get
            {
                _VATSummary = (VATSummary)GetPropertyValue("VATSummary", _VATSummary, this.IDVATSummary);
                return _VATSummary;
            }
            set
            {
                _VATSummary = (VATSummary)SetProperty(_VATSummary, value, ref _Attributes.IDVATSummary, value != null ? value.IDVATSummary : int.MinValue);
            }
        }
        /// <summary>
        /// Loads through the getter first. Only if that yields null does it create a new
        /// VATSummary, whose ID reaches IDVATSummary when SaveAttrs saves it.
        /// </summary>
        public void EnsureVATSummary()
        {
            if (this.VATSummary == null)
            {
                _VATSummary = new VATSummary(_BusinessCore);
            }
        }
        #endregion

        #region Public collections
        /// <summary>
        /// Created on first read with this invoice as owner. The setter stores any value unchecked;
        /// assigning null makes the next read create a fresh empty collection.
        /// </summary>
        [ExchangeAttrs(true, "Invoice")]
		public InvoiceItemCollection InvoiceItems
		{
			get
			{
				if(_InvoiceItems == null)
				{
					_InvoiceItems = new InvoiceItemCollectionForInvoice(_BusinessCore,"InvoiceItems", this);
				}
				return _InvoiceItems;
            }
            set
            {
                _InvoiceItems = value;
            }
        }
        /// <summary>
        /// Same lazy creation as InvoiceItems, with this invoice as owner.
        /// </summary>
        [ExchangeAttrs(true, "Invoice")]
        public OrderInInvoiceCollection OrdersInInvoice
        {
            get
            {
                if (_OrdersInInvoice == null)
                {
                    _OrdersInInvoice = new OrderInInvoiceCollectionForInvoice(_BusinessCore, "OrdersInInvoice", this);
                }
                return _OrdersInInvoice;
            }
            set
            {
                _OrdersInInvoice = value;
            }
        }
        #endregion

        #region BaseBusinessObject members
        /// <summary>
        /// The record is created with the object, so CreateAttributes below only replaces it if it
        /// has become null.
        /// </summary>
        private Quaretix.InShop.MicroCore.Users.Invoices.InvoiceAttributes _Attributes
            = new Quaretix.InShop.MicroCore.Users.Invoices.InvoiceAttributes();
		protected override BaseAttributes Attributes { get { return _Attributes; } }
		protected override void CreateAttributes()
		{
			if(_Attributes == null) _Attributes = new Quaretix.InShop.MicroCore.Users.Invoices.InvoiceAttributes();
		}

        /// <summary>
        /// Set while SaveAttrs runs, so a call that comes back to this invoice during the cascade
        /// of related and collection saves returns at once instead of recursing.
        /// </summary>
        bool _savingInvoice = false;
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_savingInvoice) return;

            _savingInvoice = true;
            try
            {
                // Related objects are saved before base.SaveAttrs so that new ones have IDs to
                // copy into the invoice's ID fields before the record itself is written. Only
                // cached objects are saved; an object never read or assigned is left alone and its
                // ID field kept.
                if (_Currency != null)
                {
                    _Currency.Save(CheckVersion);
                    this.IDCurrency = _Currency.IDCurrency;
                    // Written to the record field directly rather than through CurrencyCode, which
                    // would trigger the currency lookup and reassignment.
                    _Attributes.CurrencyCode = _Currency.Code;
                }
                if (_IssuerAddress != null)
                {
                    _IssuerAddress.Save(CheckVersion);
                    this.IDIssuerAddress = _IssuerAddress.IDAddress;
                }
                if (_ReceiverAddress != null)
                {
                    _ReceiverAddress.Save(CheckVersion);
                    this.IDReceiverAddress = _ReceiverAddress.IDAddress;
                }
                if (_ReceiverAccount != null)
                {
                    // An account with a positive ID is only linked, not saved, so changes made to
                    // such an account are not stored by saving the invoice.
                    if (!(_ReceiverAccount.IDAccount > 0))
                        _ReceiverAccount.Save(CheckVersion);
                    this.IDReceiverAccount = _ReceiverAccount.IDAccount;
                }
                if (_VATSummary != null)
                {
                    _VATSummary.Save(CheckVersion);
                    this.IDVATSummary = _VATSummary.IDVATSummary;
                }
                // The collections are saved after the invoice record, once the record itself has
                // been written.
                base.SaveAttrs(CheckVersion);
                if (_InvoiceItems != null) _InvoiceItems.SaveCollection(CheckVersion);
                if (_OrdersInInvoice != null) _OrdersInInvoice.SaveCollection(CheckVersion);
            }
            finally
            {
                // Cleared in finally so that a save which throws does not leave every later save
                // of this invoice silently skipped.
                _savingInvoice = false;
            }
        }
        bool _gettingSaveState = false;
		/// <summary>
		/// Starts from the base state and never lowers it. Any cached object or collection
		/// reporting something other than UNCHANGED raises the result to MODIFIED. For example,
		/// base UNCHANGED and addresses UNCHANGED but InvoiceItems INSERTED gives MODIFIED. Every
		/// Write call still runs after the result is already MODIFIED, so each part is written to
		/// the save infos in this fixed order.
		/// </summary>
		protected override EnumSaveState GetPropertiesState()
		{
            EnumSaveState ret = base.GetPropertiesState();
            // The base state is computed before the guard check, so a nested call during the scan
            // still returns the record's own state.
            if (_gettingSaveState) return ret;

            try
            {
                _gettingSaveState = true;

                ret = WriteSinglePropertyToSaveInfos(_IssuerAddress, "IssuerAddress") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                ret = WriteSinglePropertyToSaveInfos(_ReceiverAddress, "ReceiverAddress") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                ret = WriteSinglePropertyToSaveInfos(_VATSummary, "VATSummary") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                // The account is included only when its ID is negative; an account with a positive
                // ID is treated as unchanged here, which matches SaveAttrs linking it without
                // saving it.
                if (_ReceiverAccount != null && _ReceiverAccount.IDAccount < 0)
                    ret = WriteSinglePropertyToSaveInfos(_ReceiverAccount, "ReceiverAccount") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                ret = WriteSinglePropertyToSaveInfos(_Currency, "Currency") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                ret = WriteCollectionToSaveInfos(_InvoiceItems, "InvoiceItems") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;
                ret = WriteCollectionToSaveInfos(_OrdersInInvoice, "OrdersInInvoice") == EnumSaveState.UNCHANGED ? ret : EnumSaveState.MODIFIED;

                return ret;
            }
            finally
            {
                _gettingSaveState = false;
            }
		}
		/// <summary>
		/// Adds the currency and both addresses only when they are cached, followed by both
		/// collections.
		/// </summary>
		protected override void RegisterInnerObjects()
		{
			base.RegisterInnerObjects ();

			if(_Currency != null) _innerObjects.Add(_Currency);
			if(_IssuerAddress != null) _innerObjects.Add(_IssuerAddress);
			if(_ReceiverAddress != null) _innerObjects.Add(_ReceiverAddress);
            RegisterInnerCollection(_InvoiceItems);
            RegisterInnerCollection(_OrdersInInvoice);
		}
		#endregion
	
		#region BussinesObject members
        private Currency _Currency = null;
		private Address _IssuerAddress = null;
		private Address _ReceiverAddress = null;
		private Account _ReceiverAccount = null;
		private VATSummary _VATSummary = null;
		private InvoiceItemCollection _InvoiceItems = null;
		private OrderInInvoiceCollection _OrdersInInvoice = null;
		#endregion

		#region Constructors
		/// <summary>
		/// Binds to an existing record by key. Related objects and collections remain unloaded
		/// until their getters run.
		/// </summary>
		public Invoice(BusinessCore inBusinessCore, int PrimaryKey):
			base(inBusinessCore, PrimaryKey){}
        /// <summary>
        /// A new invoice starts with two empty addresses, so SaveAttrs saves both and links their
        /// IDs even if the caller never touches them.
        /// </summary>
        public Invoice(BusinessCore inBusinessCore)
            : base(200, inBusinessCore)
        {
            _IssuerAddress = new Address(inBusinessCore);
            _ReceiverAddress = new Address(inBusinessCore);
        }

		/// <summary>
		/// Passes the data object and the property name through to the base constructor; no related
		/// objects are created here.
		/// </summary>
		public Invoice(BusinessCore inBusinessCore, ObjectData Data, string Property):
			base(inBusinessCore, Data, Property){}
		/// <summary>
		/// Looks the invoice up by external ID and NestID. InvokeErrorOnMissing is passed to the
		/// base constructor unchanged.
		/// </summary>
		public Invoice(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) :
			base(200, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			if(this._SaveState == EnumSaveState.INSERTED)
			{
			}
        }
		#endregion
	
		#region Base members
        /// <summary>
        /// Applies the base update first, then passes the same path to ISObject.
        /// </summary>
        public override void ReUpdateFilePaths(string AbsolutePath)
        {
            base.ReUpdateFilePaths(AbsolutePath);
            ISObject.ReUpdateFilePaths(AbsolutePath);
        }
        #endregion

        #region override canSetParentPropertyByXML
        /// <summary>
        /// Matches the name case-insensitively through ToLower, so "ReceiverAccount" and
        /// "receiveraccount" both return true. Any other name gets the base class answer.
        /// </summary>
        internal override bool CanSetParentPropertyByXML(string parentProperty)
        {
            if (parentProperty.ToLower() == "receiveraccount")
                return true;
            return base.CanSetParentPropertyByXML(parentProperty);
        }
        #endregion
    }
}
