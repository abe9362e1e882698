/*
 * Represents one order as a persistent business object: scalar fields live in one attributes
 * record, and related objects (addresses, currencies, accounts, personal data holders) are loaded
 * lazily from the IDs stored there and kept in step with them by their setters. Child collections
 * such as ordered products, payment and delivery methods, optional fields, EET records and applied
 * discounts are created on first access and saved only if they were touched. Saving runs in a
 * fixed order: addresses and holders first, then the order row, then a generated document number
 * for new orders, then the child collections. On top of this the class derives totals, VAT splits
 * per rate, amounts still to pay and the filtered list of allowed payment methods. It also writes
 * state-change log entries and routes GDPR consent and anonymization requests to the main and aux
 * personal data holders.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Linq;
	using System.Globalization;

	using Quaretix.InShop.Misc;
	using Quaretix.InShop.Misc.General;
	using Quaretix.InShop.Misc.Exceptions;
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.MicroCore.Orders;
	using Quaretix.InShop.DatabaseLayer;
	using Quaretix.InShop.BusinessLayer.BusinessConfig;
	using Quaretix.InShop.BusinessLayer.ParcelServices;
	using Quaretix.InShop.Modules;
	using Quaretix.InShop.Modules.PriceModule;
	using Quaretix.InShop.BusinessLayer.GDPR;
    using Quaretix.InShop.BusinessLayer.DynSql;
    using Quaretix.InShop.BusinessLayer.Invoices;

    using static Quaretix.InShop.BusinessLayer.ParcelServices.DeliveringParcelCollectionForOrder;

	/// <summary>
	/// Reprezentuje jeden atomicky dokument
	/// s daty k objednavce.
	/// </summary>
	public class Order : ISObjectBase, IAuxPersonalDataOwner, IPersonalDataOwner, IGetMaxVATRate, IContainsFreeShipping
    {

		#region StaticVars

		#endregion StaticVars

		#region LocalVars

		/// <summary>
		/// Holds every persisted scalar and foreign-key ID of the order. Getters call
		/// CheckAttributes with the field name before reading. Setters pass the current field by
		/// ref to SetAttrribute and store its return value back into the same field.
		/// </summary>
		Quaretix.InShop.MicroCore.Orders.OrderAttributes _Attributes = new OrderAttributes();

		/// <summary>
		/// Cached related objects. Each getter fills its cache through GetPropertyValue from the
		/// matching ID in _Attributes. Each setter goes through SetProperty, which updates the
		/// cache and the ID together; null writes int.MinValue as the ID.
		/// </summary>
		Order _MergingOrder;
		Address _DeliveryAddress = null;
		Address _InvoiceAddress = null;

		Currency _Currency;
		Currency _RootCurrency;
		Country _VATCountry;

		Account _OrderingAccount;
		Account _AccountPartner;

		/// <summary>
		/// True only while SaveAttrsOnly runs, and reset in its finally block. While set, SaveAttrs
		/// skips addresses, personal data holders and all child collections and writes only the
		/// order row and, when due, the document number.
		/// </summary>
		bool _saveOnlyAttrs = false;

		/// <summary>
		/// Parsed form of the ExtraPay string. The ExtraPay setter clears it, so the next
		/// ExtraPayXml read parses the new text again.
		/// </summary>
		Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist _OrderExtraPaylist = null;

		/// <summary>
		/// Main holder, created with group 0.
		/// </summary>
		private PersonalDataHolder _PersonalDataHolder;
		/// <summary>
		/// Aux holder, created with group 1. The consent and anonymization methods further down
		/// always handle the aux holder after the main one.
		/// </summary>
		private PersonalDataHolder _AuxPersonalDataHolder;

		/// <summary>
		/// Cached auction provider. It is loaded only when IDAuctionProvider is greater than zero;
		/// a null result is not remembered, so later reads try again.
		/// </summary>
		ISObjectBase _AuctionProvider = null;

		/// <summary>
		/// Lazily created child collections. Each stays null until its property is first read.
		/// SaveAttrs and DisableRemovingFromCache act only on collections that are not null, so an
		/// untouched collection is never saved.
		/// </summary>
		private OrderAppliedDiscountCollection _AppliedDiscounts;
		private OrderOptionalFieldCollection _OrderOptionalFields;
		private OrderPaymentMethodCollection _OrderPaymentMethods;
		private OrderedProductCollection _OrderedProducts;
		private OrderCollection _MergedOrders;
		private DeliveringParcelCollection _DeliveringParcels;
		private OrderDeliveryMethodCollection _OrderDeliveryMethods;

		/// <summary>
		/// Built once from OrderPaymentMethods by the AdditionalPayments getter and kept
		/// afterwards; nothing in this class clears it.
		/// </summary>
		private OrderPaymentMethodCollection _AdditionalPayments;
		private EetTransferRecordCollection _EETTransferRecords;
		private InvoiceCollection _Invoices;
		/// <summary>
		/// Log views filtered from the object log by record type. Each is built on first read and
		/// cached.
		/// </summary>
		private ObjectLogCollection _StateChangeLog;
		private ObjectLogCollection _PaymentStateChangeLog;
		private ObjectLogCollection _DeliveryStateChangeLog;
		private ObjectLogCollection _ContentChangeLog;
		private ObjectLogCollection _AllStateChangeLog;

		#endregion LocalVars

		#region static templates
		public const string ACCOUNT_GUEST = "ACCOUNT_GUEST";
        #endregion static templates
        /// <summary>
        /// The state that LogStateChange last wrote an entry for. The OrderState setter skips
        /// logging when the new value equals it, and SaveAttrs clears it after the row is saved, so
        /// each save cycle logs a given state at most once.
        /// </summary>
        private short? _stateLogged = null;
        /// <summary>
        /// The filter mode that was in force when _OrderedProducts was built. The
        /// OrderedProductsMode setter compares against it to decide whether the collection has to
        /// be rebuilt.
        /// </summary>
        private EnumOrderedProductsMode? _LastUsedOrderedProductsMode = null;
        /// <summary>
        /// Cached newest parcel and the group of parcels sharing its Guid. RefreshDeliveringParcels
        /// clears both.
        /// </summary>
        private DeliveringParcel _LastDeliveringParcel = null;
        private DeliveringParcelCollection _LastDeliveringParcels = null;
        #region Constructors

        /// <summary>
        /// This constructor loads all properties from DB by primary key!
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="PrimaryKey"></param>
        public Order(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{ }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="inExternalID"></param>
		/// <param name="NestID"></param>
		/// <param name="InvokeErrorOnMissing"></param>
		public Order(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
		{
			// Only a new (INSERTED) order gets fresh main (group 0) and aux (group 1) holders
			// here. A loaded order gets its holders through the PersonalDataHolder getters from
			// the stored IDs.
			if (_SaveState == EnumSaveState.INSERTED)
			{
                // The third argument is the holder group: 0 for the main holder, 1 for the aux
                // holder. The same numbering is used everywhere in this class.
                _PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 0);
                _AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 1);
            }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="inBusinessCore"></param>
		/// <param name="Data"></param>
		/// <param name="Property"></param>
		public Order(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		/// <summary>
		/// Constructor - creates ne order object within session
		/// </summary>
		/// <param name="inBusinessCore"></param>
		public Order(BusinessCore inBusinessCore) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
		{
		}

        /// <summary>
        /// Used by account to create order
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="Account">order holder</param>
        internal Order(BusinessCore inBusinessCore, Account Account) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
		{
			// Assigning through the property stores the account ID in the attributes and sets the
			// account's FromOrder flag.
			OrderingAccount = Account;

			// A new order built for an account always gets both holders, so SaveAttrs can save
			// them and copy their IDs into the order.
			_PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 0);
            _AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 1);
		}

        /// <summary>
        /// used by cart item
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="Account"></param>
        /// <param name="Partner"></param>
        internal Order(BusinessCore inBusinessCore, Account Account, Account Partner) : base((int)ISObjectTypeEnum.ORDER, inBusinessCore)
		{
			// Stores both the ordering account and the partner account as IDs through their
			// property setters.
			OrderingAccount = Account;
			AccountPartner = Partner;

            _PersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 0);
            _AuxPersonalDataHolder = new PersonalDataHolder(inBusinessCore, EnumPersonalDataHolderType.ORDER, 1);
        }

        /// <summary>
        /// Loads the order which belongs to the personal data holder
        /// </summary>
        /// <param name="_BusinessCore"></param>
        /// <param name="personalDataHolder"></param>
        /// <param name="isAux"></param>
        public Order(BusinessCore _BusinessCore, PersonalDataHolder personalDataHolder, bool isAux)
        {
            // This constructor does not chain to a loading base constructor, so the core must be
            // set before LoadByPersonalDataHolder uses it.
            this._BusinessCore = _BusinessCore;
            // Looks the order up by the holder's ID and group, so the same constructor works for a
            // main holder (group 0) or an aux holder (group 1).
            LoadByPersonalDataHolder(personalDataHolder.IDPersonalDataHolder, personalDataHolder.Group);
        }

        /// <summary>
        /// Reads the order data by the personal data holder
        /// </summary>
        /// <param name="idPersonalDataHolder"></param>
        /// <param name="group"></param>
        protected void LoadByPersonalDataHolder(int idPersonalDataHolder, int group)
        {
            // Provides the data container that the read fills. After a successful read it is
            // mapped, cached and used to set the primary key.
            BaseData data = AssignDataToMicroCore();
            OrderModule orderModule = _BusinessCore.MicroCore.Orders.Order;
            // The procedure supplies both the SQL name passed to the read and the table mapping
            // applied to the result.
            SimpleProcedure procedure = GetProcedure("READBYPERSONALDATAHOLDER");
            string keyName = "PersonalDataKey";
            string certName = "PersonalDataCert";
            bool keyOpened = false;
            // When personal data is stored encrypted, the key is opened before the read and the
            // key name is passed along. The finally block closes it again even if the read throws.
            if (_BusinessCore.IsDataEncrypted)
            {
                _BusinessCore.OpenKey(keyName, certName, _BusinessCore.PersonalDataKeyPassword);
                keyOpened = true;
            }
            try
            {
                RESULT_STATE result = orderModule.ReadOrderByPersonalDataHolder(idPersonalDataHolder, group, ref data, procedure.SqlName, _BusinessCore.IsDataEncrypted, keyName);
                // Only FINISHED counts as success. Any other result is turned into an exception by
                // the core, together with the module's last exception.
                if (result == RESULT_STATE.FINISHED)
                {
                    _BusinessCore.DebugToDB("ReadOrderByPersonalDataHolder status=finished");
                    // The table mapping has to be applied before the prefix, the primary key and
                    // the cache are derived from the data. The DebugToDB calls trace each of these
                    // steps.
                    data.Data.Tables = procedure.MappedTables;
                    _Prefix = BaseBusinessObject.GetDataPrefix(data);
                    _BusinessCore.DebugToDB("GetDataPrefix completed");
                    SetPrimaryKey(data.Data);
                    _BusinessCore.DebugToDB("SetPrimaryKey completed");
                    SaveDataToCache(data.Data);
                    _BusinessCore.DebugToDB("SaveDataToCache completed");
                }
                else
                    throw _BusinessCore.GetExceptionByResult(result, orderModule.LastException);
            }
            finally
            {
                // keyOpened is set only after OpenKey returns, so a key that failed to open is
                // never closed here.
                if (keyOpened)
                    _BusinessCore.CloseKey(keyName);
            }
        }
		#endregion Constructors

		#region ISObject interface

		/// <summary>
		/// Primary key
		/// </summary>
		public int IDOrder
		{
			get
			{
				// Returned without CheckAttributes, unlike the other getters.
				return _Attributes.IDOrder;
			}
		}


		/// <summary>
		/// Is this a pre order?
		/// </summary>
		[ExchangeAttrs(true)]
		public bool PreOrder
		{
			get
			{
				CheckAttributes("PreOrder");
				return _Attributes.PreOrder;
			} 
			set
			{
                // Setting a value goes through SetAttrribute; every setter in this class writes
                // its result back into the same field.
                _Attributes.PreOrder = SetAttrribute(ref _Attributes.PreOrder, value);
			}

		}

		/// <summary>
		/// exchanged
		/// </summary>
		[ExchangeAttrs(true)]
		public bool CreatedByAdmin
		{
			get
			{
				CheckAttributes("CreatedByAdmin");
				return _Attributes.CreatedByAdmin;
			}
			set
			{
                _Attributes.CreatedByAdmin = SetAttrribute(ref _Attributes.CreatedByAdmin, value);
			}
		}

		/// <summary>
		/// Was order created with VAT - xchange
		/// </summary>
		[ExchangeAttrs(true)]
		public bool VATFree
		{
			get
			{
				CheckAttributes("VATFree");
				return _Attributes.VATFree;
			}
			set
			{
                _Attributes.VATFree = SetAttrribute(ref _Attributes.VATFree, value);
			}
		}

		/// <summary>
		/// Description of the VATFree state of the Order.
		/// If whole order is not VATFree, it still can contain non-vat items!!! 
		/// </summary>
		[ExchangeAttrs(true)]
		public string VATInfo
		{
			get
			{
				CheckAttributes("VATInfo");
				return _Attributes.VATInfo;
			}
			set
			{
                _Attributes.VATInfo = SetAttrribute(ref _Attributes.VATInfo, value);
			}
		}

		/// <summary>
		/// Country from a IP address
		/// </summary>
		[ExchangeAttrs(true)]
		public string CountryByIP
		{
			get
			{
				CheckAttributes("CountryByIP");
				return _Attributes.CountryByIP;
			}
			set
			{
                _Attributes.CountryByIP = SetAttrribute(ref _Attributes.CountryByIP, value);
			}
		}

		/// <summary>
		/// Obsoleted
		/// Document number. 
		/// </summary>
		[ExchangeAttrs(true)]
		public string DocumentNumber
		{
			get
			{
				CheckAttributes("DocumentNumber");
				return _Attributes.DocumentNumber;
			}
			set
			{
                _Attributes.DocumentNumber = SetAttrribute(ref _Attributes.DocumentNumber, value);
            }
		}

        /// <summary>
        /// Digits-only form of DocumentNumber. For example "AB-12/034" gives "12034". A null or
        /// empty number is returned unchanged.
        /// </summary>
        public string DocumentNumberAsVS
        {
            get
            {
                CheckAttributes("DocumentNumber");
                return onlyNumbers(_Attributes.DocumentNumber);
            }
        }
        /// <summary>
        /// Order extra pays
        /// </summary>
        [ExchangeAttrs(true)]
		public string ExtraPay
		{
			get
			{
				CheckAttributes("ExtraPay");
				return _Attributes.ExtraPay;
			}
			set
			{
                _Attributes.ExtraPay = SetAttrribute(ref _Attributes.ExtraPay, value);
				// Drops the parsed extra-pay list so ExtraPayXml reparses the new text.
				_OrderExtraPaylist = null;
			}
		}

		/// <summary>
		/// Accessor for profile
		/// </summary>
		public Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist ExtraPayXml
		{
			get
			{
				// Parsed on first read after each change of ExtraPay.
				if(_OrderExtraPaylist == null)
					_OrderExtraPaylist = Quaretix.InShop.Modules.PriceModule.ExtraPay.ParseExtraPay(ExtraPay);
				return _OrderExtraPaylist;
			}
			set
			{
				// Serializes the list into ExtraPay; that setter clears the cache. The next line
				// then caches the given list again, so the two steps must stay in this order.
				ExtraPay = Quaretix.InShop.Modules.PriceModule.ExtraPay.CreateExtraPayXml(value).OuterXml;
				_OrderExtraPaylist = value;
			}
		}

		/// <summary>
		/// Static, so one answer is shared by every Order instance and every core in the process.
		/// It is filled on first use by IsOrderAppliedDiscountSupported.
		/// </summary>
		private static bool? _IsOrderAppliedDiscountSupported = null;

		[ExchangeAttrs(true)]
		public string SubjectInfo
		{
			get
			{
				CheckAttributes("SubjectInfo");
				return _Attributes.SubjectInfo;
			}
			set
			{
                _Attributes.SubjectInfo = SetAttrribute(ref _Attributes.SubjectInfo, value);
			}
		}

		/// <summary>
		/// Date order was created. 
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime CreatedOn
		{
			get
			{
				CheckAttributes("CreatedOn");
				return _Attributes.CreatedOn;
			}
			set
			{
                _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value);
			}
		}

		/// <summary>
		/// When the state was changed
		/// </summary>
		public DateTime DateStateChanged
		{
			get
			{
				CheckAttributes("DateStateChanged");
				return _Attributes.DateStateChanged;
			}
		}

		/// <summary>
		/// Date of ordering
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime AcceptedOn
		{
			get
			{
				CheckAttributes("AcceptedOn");
				return _Attributes.AcceptedOn;
			}
			set
			{
                _Attributes.AcceptedOn = SetAttrribute(ref _Attributes.AcceptedOn, value);
			}
		}

		/// <summary>
		/// Datum vyrizeni objednavky 
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime ExecutedOn
		{
			get
			{
				CheckAttributes("ExecutedOn");
				return _Attributes.ExecutedOn;
			}
			set
			{
                _Attributes.ExecutedOn = SetAttrribute(ref _Attributes.ExecutedOn, value);
			}
		}

		/// <summary>
		/// Order Cancel date. After that, it cant be cancelled. 
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime CancelPossibleTill
		{
			get
			{
				CheckAttributes("CancelPossibleTill");
				return _Attributes.CancelPossibleTill;
			}
			set
			{
                _Attributes.CancelPossibleTill = SetAttrribute(ref _Attributes.CancelPossibleTill, value);
			}
		}

		/// <summary>
		/// Does not have to be set :-)
		/// </summary>
		[ExchangeAttrs(true)]
		public DateTime ExpiresOn
		{
			get
			{
				CheckAttributes("ExpiresOn");
				return _Attributes.ExpiresOn;
			}
			set
			{
                _Attributes.ExpiresOn = SetAttrribute(ref _Attributes.ExpiresOn, value);
			}
		}

		/// <summary>
		/// State mapping
		/// </summary>
		public OrderStateMappings StateMappings
		{
			get
			{
				return _BusinessCore.OrderStateMappings;
			}
		}

		/// <summary>
		/// Vraci jeden z enumerovanych stavu objednavky. Pouzivat pokud je to mozne.
		/// </summary>
		[ExchangeAttrs(true)]
		public Int16 OrderState
		{
			get
			{
				this.CheckAttributes("OrderState");
				return _Attributes.OrderState;
			}
			set
			{
				// Setting the current value again does nothing, so no log entry and no GDPR hook
				// are triggered.
				CheckAttributes("OrderState");
				if (value != _Attributes.OrderState)
				{
					// The old state is kept before the update so the log entry can name both
					// states.
					short prevState = _Attributes.OrderState;
					// Values up to 100 are stored as both public and inner state. Larger values
					// are custom states that StateMappings maps to an inner state. For example 5
					// stores 5 and 5; a mapped custom state stores the custom value publicly and
					// its mapped inner value internally.
					if (value <= 100)
					{
                        _Attributes.OrderState = SetAttrribute(ref _Attributes.OrderState, value);
                        _Attributes.InnerOrderState = SetAttrribute(ref _Attributes.InnerOrderState, value);
                    }
					else
					{
						short innerState = StateMappings.GetInnerState(value);
						// -1 from the mapping means the state is unknown. The setter throws before
						// changing anything.
						if (innerState == -1)
							throw new ArgumentException(String.Format("Unknown order state supplied: {0}", value));

                        _Attributes.OrderState = SetAttrribute(ref _Attributes.OrderState, value);
                        _Attributes.InnerOrderState = SetAttrribute(ref _Attributes.InnerOrderState,  innerState);
					}

					// New orders are not logged. An existing order logs unless this exact state
					// was already logged since the last save.
					if (this.SaveState != EnumSaveState.INSERTED
						&& (!_stateLogged.HasValue || !(_stateLogged.Value == value)))
					{
                        string prevStateName = getOrderStateName(prevState);
                        string newStateName = getOrderStateName(value);
                        LogStateChange(_BusinessCore.LogSourceType, prevState, prevStateName, value, newStateName);
                    }

                    // The GDPR hook runs on every real state change except during an import from
                    // the server.
                    if (!_BusinessCore.ImportFromServer)
                    {
                        GDPRHelper.OnOrderStateChanged(this);
                    }
				}
			}
		}

        /// <summary>
        /// Resolves the display name through the core, for use in log texts.
        /// </summary>
        private string getOrderStateName(short state)
        {
            return _BusinessCore.getOrderStateName(state);
        }

		/// <summary>
		/// Hlavne pouzivat interni low-level stav v logice eshopu. vic nez 10 stavu je na nic.
		/// Not for client use!
		/// </summary>
		public short PreviousInnerOrderState
		{
			get
			{
				CheckAttributes("PreviousInnerOrderState");
				return _Attributes.PreviousInnerOrderState;
			}
		}

		/// <summary>
		/// Hlavne pouzivat interni low-level stav v logice eshopu. vic nez 10 stavu je na nic.
		/// Not for client use!
		/// </summary>
		[ExchangeAttrs(true)]
		public short InnerOrderState
		{
			get
			{
				CheckAttributes("InnerOrderState");
				return _Attributes.InnerOrderState;
			}
		}

		/// <summary>
		/// Pozadavek na zruseni  objednavky ze strany klienta
		/// </summary>
		[ExchangeAttrs(true)]
		public bool CancelRequested
		{
			get
			{
				CheckAttributes("CancelRequested");
				return _Attributes.CancelRequested;
			}
			set
			{
                _Attributes.CancelRequested = SetAttrribute(ref _Attributes.CancelRequested, value);
			}
		}

		/// <summary>
		/// cancel due to merge
		/// </summary>
		[ExchangeAttrs(true)]
		public bool CancelDueToMergeRequested
		{
			get
			{
				CheckAttributes("CancelDueToMergeRequested");
				return _Attributes.CancelDueToMergeRequested;
			}
			set
			{
                _Attributes.CancelDueToMergeRequested = SetAttrribute(ref _Attributes.CancelDueToMergeRequested, value);
			}
		}

		/// <summary>
		/// po provedeni vsech zadosti 
		/// </summary>
		[ExchangeAttrs(true)]
		public bool SequentialExecutionRequested
		{
			get
			{
				CheckAttributes("SequentialExecutionRequested");
				return _Attributes.SequentialExecutionRequested;
			}
			set
			{
                _Attributes.SequentialExecutionRequested = SetAttrribute(ref _Attributes.SequentialExecutionRequested, value);
			}
		}

		/// <summary>
		/// pokud je vice objednavek provest jednu po druhe
		/// </summary>
		[ExchangeAttrs(true)]
		public bool ExecuteSequentially
		{
			get
			{
				CheckAttributes("ExecuteSequentially");
				return _Attributes.ExecuteSequentially;
			}
			set
			{
                _Attributes.ExecuteSequentially = SetAttrribute(ref _Attributes.ExecuteSequentially, value);
			}
		}

		/// <summary>
		/// Ucetni doklad vystaven
		/// </summary>
		[ExchangeAttrs(true)]
		public bool Accounted
		{
			get
			{
				CheckAttributes("Accounted");
				return _Attributes.Accounted;
			}
			set
			{
                _Attributes.Accounted = SetAttrribute(ref _Attributes.Accounted, value);
			}
		}

		/// <summary>
		/// Exchange rate used for conversion
		/// </summary>
		[ExchangeAttrs(true)]
		public double ExchangeRateUsedForConversion
		{
			get
			{
				CheckAttributes("ExchangeRateUsedForConversion");
				return _Attributes.ExchangeRateUsedForConversion;
			}
			set
			{
                _Attributes.ExchangeRateUsedForConversion = SetAttrribute(ref _Attributes.ExchangeRateUsedForConversion, value);
			}
		}

		/// <summary>
		/// Zakaznikuv komentar k objednavce 
		/// </summary>
		[ExchangeAttrs(true)]
		[CanBeAnonymized(true)]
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

		/// <summary>
		/// Poznamka, ktera jde z interne aplikace (klient ji nevidi) 
		/// </summary>
		[ExchangeAttrs(true)]
		public string Report
		{
			get
			{
				CheckAttributes("Report");
				return _Attributes.Report;
			}
			set
			{
                _Attributes.Report = SetAttrribute(ref _Attributes.Report, value);
			}
		}

        /// <summary>
        /// Zeme z ktere byla objednavka provedena - 2 znaky, CS, DE, GB
        /// </summary>
        [ExchangeAttrs(true)]
        public string LanguageCode
		{
			get
			{
				CheckAttributes("LanguageCode");
				return _Attributes.LanguageCode;
			}
			set
			{
                _Attributes.LanguageCode = SetAttrribute(ref _Attributes.LanguageCode, value);
			}
		}

		/// <summary>
		/// IP adresa ze ktere byla provedena 
		/// </summary>
		[ExchangeAttrs(true)]
		public string IPAddress
		{
			get
			{
				CheckAttributes("IPAddress");
				return _Attributes.IPAddress;
			}
			set
			{
                _Attributes.IPAddress = SetAttrribute(ref _Attributes.IPAddress, value);
			}
		}

		[ExchangeAttrs(true)]
		public long IDVisit
		{
			get
			{
				CheckAttributes("IDVisit");
				return _Attributes.IDVisit;
			}
			set
			{
                _Attributes.IDVisit = SetAttrribute(ref _Attributes.IDVisit, value);
			}
		}

		[ExchangeAttrs(true)]
		public String Domain
		{
			get
			{
				CheckAttributes("Domain");
				return _Attributes.Domain;
			}
			set
			{
                _Attributes.Domain = SetAttrribute(ref _Attributes.Domain, value);
			}
		}

		[ExchangeAttrs(true)]
		public int IDAuctionProvider
		{
			get
			{
				CheckAttributes("IDAuctionProvider");
				return _Attributes.IDAuctionProvider;
			}
			set
			{
                _Attributes.IDAuctionProvider = SetAttrribute(ref _Attributes.IDAuctionProvider, value);
			}
		}

		[ExchangeAttrs(true)]
		public int IDAuctionTransaction
		{
			get
			{
				CheckAttributes("IDAuctionTransaction");
				return _Attributes.IDAuctionTransaction;
			}
			set
			{
                _Attributes.IDAuctionTransaction = SetAttrribute(ref _Attributes.IDAuctionTransaction, value);
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o zadne slevy. Jde o cenu, kterou zakaznik zaplati (bez postovneho a zpusobu platby). 
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPrice
		{
			get
			{
				CheckAttributes("CustomerPrice");
				return _Attributes.CustomerPrice;
			}
			set
			{
                _Attributes.CustomerPrice = SetAttrribute(ref _Attributes.CustomerPrice, value);
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o zadne slevy + DPH. Jde o cenu, kterou zakaznik zaplati (bez postovneho a zpusobu platby). 
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPriceWithVAT
		{
			get
			{
				CheckAttributes("CustomerPriceWithVAT");
				return _Attributes.CustomerPriceWithVAT;
			}
			set
			{
                _Attributes.CustomerPriceWithVAT = SetAttrribute(ref _Attributes.CustomerPriceWithVAT, value);
			}
		}

		/// <summary>
		/// Za kolik zaslouzenych bodu se vytvarela objednavka
		/// </summary>
		[ExchangeAttrs(true)]
		public double UsedPoints
		{
			get
			{
				CheckAttributes("UsedPoints");
				return _Attributes.UsedPoints;
			}
			set
			{
                _Attributes.UsedPoints = SetAttrribute(ref _Attributes.UsedPoints, value);
			}
		}

		[ExchangeAttrs(true)]
		public double GainedPoints
		{
			get
			{
				CheckAttributes("GainedPoints");
				return _Attributes.GainedPoints;
			}
			set
			{
                _Attributes.GainedPoints = SetAttrribute(ref _Attributes.GainedPoints, value);
			}
		}

		/// <summary>
		/// Vyse slevy za celou vec 
		/// </summary>
		[ExchangeAttrs(true)]
		public double VolumeDiscountValue
		{
			get
			{
				CheckAttributes("VolumeDiscountValue");
				return _Attributes.VolumeDiscountValue;
			}
			set
			{
                _Attributes.VolumeDiscountValue = SetAttrribute(ref _Attributes.VolumeDiscountValue, value);
			}
		}

		/// <summary>
		/// Vyse slevy za celou objednavku + DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double VolumeDiscountValueWithVat
		{
			get
			{
				CheckAttributes("VolumeDiscountValueWithVat");
				return _Attributes.VolumeDiscountValueWithVat;
			}
			set
			{
                _Attributes.VolumeDiscountValueWithVat = SetAttrribute(ref _Attributes.VolumeDiscountValueWithVat, value);
			}
		}

		/// <summary>
		/// Vyse slevy za celou vec 
		/// </summary>
		[ExchangeAttrs(true)]
		public double OtherDiscountsValue
		{
			get
			{
				CheckAttributes("OtherDiscountsValue");
				return _Attributes.OtherDiscountsValue;
			}
			set
			{
                _Attributes.OtherDiscountsValue = SetAttrribute(ref _Attributes.OtherDiscountsValue, value);
			}
		}

		/// <summary>
		/// Vyse slevy za celou objednavku + DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double OtherDiscountsValueWithVat
		{
			get
			{
				CheckAttributes("OtherDiscountsValueWithVat");
				return _Attributes.OtherDiscountsValueWithVat;
			}
			set
			{
                _Attributes.OtherDiscountsValueWithVat = SetAttrribute(ref _Attributes.OtherDiscountsValueWithVat, value);
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o slevy  - bez DPH. Jde o cenu, kterou zakaznik zaplati (vcetne postovneho a zpusobu platby) za objednavku
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPriceAndPostagePacking
		{
			get
			{
				CheckAttributes("CustomerPriceAndPostagePacking");
				return _Attributes.CustomerPriceAndPostagePacking;
			}
			set
			{
                _Attributes.CustomerPriceAndPostagePacking = SetAttrribute(ref _Attributes.CustomerPriceAndPostagePacking, value);
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o slevy + DPH. Jde o cenu, kterou zakaznik zaplati (vcetne postovneho a zpusobu platby) za objednavku 
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPriceAndPostagePackingWithVAT
		{
			get
			{
				CheckAttributes("CustomerPriceAndPostagePackingWithVAT");
				return _Attributes.CustomerPriceAndPostagePackingWithVAT;
			}
			set
			{
                _Attributes.CustomerPriceAndPostagePackingWithVAT = SetAttrribute(ref _Attributes.CustomerPriceAndPostagePackingWithVAT, value);
			}
		}

		/// <summary>
		/// VAT part of the final price: with-VAT minus without-VAT total including payment. For
		/// example 121 minus 100 gives 21.
		/// </summary>
		public double CustomerVatRateValue
		{
			get
			{
				return CustomerPriceAndPaymentWithVAT - CustomerPriceAndPayment;
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o slevy  - bez DPH. Jde o cenu, kterou zakaznik zaplati (vcetne postovneho a zpusobu platby) za objednavku
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPriceAndPayment
		{
			get
			{
				CheckAttributes("CustomerPriceAndPayment");
				return _Attributes.CustomerPriceAndPayment;
			}
			set
			{
                _Attributes.CustomerPriceAndPayment = SetAttrribute(ref _Attributes.CustomerPriceAndPayment, value);
			}
		}

		/// <summary>
		/// without vat, transfer to google format
		/// </summary>
		public string GoogleCustomerPriceAndPayment
		{
			get
			{
				// int.MinValue marks an unset price and is reported as "0.00". Otherwise the
				// culture-dependent ToString output has its commas replaced by dots, so "123,5"
				// becomes "123.5".
				if (CustomerPriceAndPayment != int.MinValue)
					return CustomerPriceAndPayment.ToString().Replace(",",".");
				else
					return "0.00";
			}
		}

		/// <summary>
		/// Cena zakaznika - jiz snizena o slevy + DPH. Jde o cenu, kterou zakaznik zaplati (vcetne postovneho a zpusobu platby) za objednavku 
		/// </summary>
		[ExchangeAttrs(true)]
		public double CustomerPriceAndPaymentWithVAT
		{
			get
			{
				CheckAttributes("CustomerPriceAndPaymentWithVAT");
				return _Attributes.CustomerPriceAndPaymentWithVAT;
			}
			set
			{
                _Attributes.CustomerPriceAndPaymentWithVAT = SetAttrribute(ref _Attributes.CustomerPriceAndPaymentWithVAT, value);
			}
		}
			   		
		[ExchangeAttrs(true)]
		public double MerchantPrice
		{
			get
			{
				CheckAttributes("MerchantPrice");
				return _Attributes.MerchantPrice;
			}
			set
			{
                _Attributes.MerchantPrice = SetAttrribute(ref _Attributes.MerchantPrice, value);
			}
		}

        /// <summary>
        /// Aktuální hodnota sumy cen zboží do objednávky - zboží!
        /// </summary>
		public double ItemSumPrice
		{
			get
			{
				double retval = 0.0;
                // Cancelled items are skipped. The sum is rounded once, with the price module's
                // round type, in the order currency.
                for (int i = 0; i < OrderedProducts.Count; i++)
                {
                    OrderedProduct op = OrderedProducts[i];
                    if(!op.Cancelled)
				        retval += OrderedProducts[i].AllPiecesPrice;
                }
                retval = CalcPrice.RoundPrice(false, _BusinessCore.PriceModule.RoundType, this.Currency, retval);
                return retval;
			}
		}

        /// <summary>
        /// Aktuální hodnota sumy cen zboží včetně DPH do objednávky - zboží!
        /// </summary>
		public double ItemSumPriceWithVat
		{
			get
			{
				double retval = 0.0;
                
                // Same as ItemSumPrice but adds the with-VAT prices of the non-cancelled items,
                // rounded once at the end.
                for(int i = 0; i < OrderedProducts.Count; i++)
                {
                    OrderedProduct op = OrderedProducts[i];
                    if(!op.Cancelled)
				        retval += OrderedProducts[i].AllPiecesPriceWithVAT;
				}
                retval = CalcPrice.RoundPrice(false, _BusinessCore.PriceModule.RoundType, this.Currency, retval);
                return retval;
			}
		}

		/// <summary>
		/// Aktuální hodnota sumy body gain
		/// </summary>
		/// <returns></returns>
		public double GetItemPriceSumWithVatWithPointsGain()
		{
			// Adds the with-VAT price of each item whose product has PointsGain set, meaning not
			// int.MinValue, and rounds the total.
			double retval = 0.0;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				if(OrderedProducts[i].Product.PointsGain != int.MinValue)
					retval += OrderedProducts[i].AllPiecesPriceWithVAT;
			}
			retval = CalcPrice.RoundPrice(false, _BusinessCore.PriceModule.RoundType, this.Currency, retval);
			return retval;
		}

		/// <summary>
		/// Aktuální hodnota sumy body gain
		/// </summary>
		/// <returns></returns>
		public double GetItemPointsGainSumWithPointsGain()
		{
			double retval = 0.0;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				if (OrderedProducts[i].Product.PointsGain != int.MinValue)
                {
					// Points for an item are PointsGain times Pieces divided by AmountUnit, with
					// AmountUnit taken as 1 when it is 0 or unset. For example PointsGain 10,
					// Pieces 6 and AmountUnit 3 give 20 points. The result is not rounded.
					double au = 1;
					if (OrderedProducts[i].Product.AmountUnit != 0 && OrderedProducts[i].Product.AmountUnit != int.MinValue)
						au = OrderedProducts[i].Product.AmountUnit;

					retval += OrderedProducts[i].Product.PointsGain * OrderedProducts[i].Pieces / au;
				}
			}

			return retval;
		}

		/// <summary>
		/// rozdil mezi cenou pres produkty a merchatnprice = sleva na
		/// objednavku
		/// </summary>
		public double OrderDiscount
		{
			get
			{
				// Order-level discount as the gap between the item sum and MerchantPrice. For
				// example items worth 1000 and MerchantPrice 900 give 100.
				return ItemSumPrice - MerchantPrice;
			}
		}

		/// <summary>
		/// rozdil mezi cenou pres produkty a merchatnprice = sleva na
		/// objednavku + DPH
		/// </summary>
		public double OrderDiscountWithVat
		{
			get
			{
				return ItemSumPriceWithVat - MerchantPriceWithVAT;
			}
		}

		/// <summary>
		/// pomerna sleva na objednavku vuci cene produktu s DPH
		/// </summary>
		public double OrderDiscountProcentual
		{
			get
			{
                // Returns a fraction, not a percentage. For example an item sum of 1210 and
                // MerchantPriceWithVAT of 1089 give 0.1. An empty order with no difference returns
                // 0.
                if ((ItemSumPriceWithVat - MerchantPriceWithVAT) == 0 && ItemSumPriceWithVat == 0)
                    return 0;
                else
				    return (ItemSumPriceWithVat - MerchantPriceWithVAT) /  ItemSumPriceWithVat;
			}
		}


		/// <summary>
		/// Výsledná cena v merchant měně - která se má zaplatit za objednávku s DPH
		/// </summary>
		[ExchangeAttrs(true)]
		public double MerchantPriceWithVAT
		{
			get
			{
				CheckAttributes("MerchantPriceWithVAT");
				return _Attributes.MerchantPriceWithVAT;
			}
			set
			{
                _Attributes.MerchantPriceWithVAT = SetAttrribute(ref _Attributes.MerchantPriceWithVAT, value);
			}
		}

		/// <summary>
		/// vystupni cena 
		/// </summary>
		[ExchangeAttrs(true)]
		public double MerchantPriceAndPostagePacking
		{
			get
			{
				CheckAttributes("MerchantPriceAndPostagePacking");
				return _Attributes.MerchantPriceAndPostagePacking;
			}
			set
			{
                _Attributes.MerchantPriceAndPostagePacking = SetAttrribute(ref _Attributes.MerchantPriceAndPostagePacking, value);
			}
		}

		/// <summary>
		/// vystupni cena 
		/// </summary>
		[ExchangeAttrs(true)]
		public double MerchantPriceAndPostagePackingWithVAT
		{
			get
			{
				CheckAttributes("MerchantPriceAndPostagePackingWithVAT");
				return _Attributes.MerchantPriceAndPostagePackingWithVAT;
			}
			set
			{
                _Attributes.MerchantPriceAndPostagePackingWithVAT = SetAttrribute(ref _Attributes.MerchantPriceAndPostagePackingWithVAT, value);
			}
		}

        /// <summary>
		/// vystupni cena 
		/// </summary>
		[ExchangeAttrs(true)]
		public double MerchantPriceAndPayment
		{
			get
			{
				CheckAttributes("MerchantPriceAndPayment");
				return _Attributes.MerchantPriceAndPayment;
			}
			set
			{
                _Attributes.MerchantPriceAndPayment = SetAttrribute(ref _Attributes.MerchantPriceAndPayment, value);
			}
		}

        /// <summary>
        /// Writes a STATECHANGE log entry. The event data is the document number and both state
        /// names joined with semicolons; the notes carry a readable Czech message.
        /// </summary>
        public void LogStateChange(EnumLogSourceType sourceType, short prevState, string prevStateName, short newState, string newStateName)
        {
            string eventInstanceType = "OrderStateChanged";
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, prevStateName, newStateName });
            string notes = String.Format("Stav objednávky \"{0}\" změněn z {1} na {2}",
                                         this.DocumentNumber, prevStateName, newStateName);
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);
            // Remembering the state lets the OrderState setter skip a second entry for the same
            // state before the next save.
            _stateLogged = newState;
        }

        /// <summary>
        /// Same layout as LogStateChange but with the DELIVERYSTATECHANGE record type. It does not
        /// touch _stateLogged.
        /// </summary>
        public void LogDeliveryStateChange(EnumLogSourceType sourceType, short prevState, string prevStateName,
            short newState, string newStateName)
        {
            string eventInstanceType = "OrderDeliveryStateChanged";
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, prevStateName, newStateName });
            string notes = String.Format("Stav dopravy objednávky \"{0}\" změněn z {1} na {2}",
                                         this.DocumentNumber, prevStateName, newStateName);
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.DELIVERYSTATECHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);

            // Outside server mode the order is also passed through MarkAsSend after logging. The
            // other delivery and payment log methods below do the same.
            if (!_BusinessCore.ServerMode)
                MarkAsSend();
        }

        /// <summary>
        /// Logs a shipping code change under the DELIVERYSTATECHANGE record type.
        /// </summary>
        public void LogDeliveryShippingCodeChange(EnumLogSourceType sourceType, string prevCode, string newCode)
        {
            string eventInstanceType = "OrderDeliveryShippingCodeChanged";
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, prevCode, newCode });
            string notes = String.Format("Expediční kód objednávky \"{0}\" byl změněn z '{1}' na '{2}'",
                                         this.DocumentNumber, prevCode, newCode);
            // With no previous code the entry becomes a "Set" event whose data holds only the
            // document number and the new code.
            if (String.IsNullOrEmpty(prevCode))
            {
                eventInstanceType = "OrderDeliveryShippingCodeSet";
                eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, newCode });
                notes = String.Format("Expediční kód objednávky \"{0}\" byl nastaven na '{1}'",
                                         this.DocumentNumber, newCode);
            }
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.DELIVERYSTATECHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);

            if (!_BusinessCore.ServerMode)
                MarkAsSend();
        }

        /// <summary>
        /// Logs a payment state change under PAYMENTSTATECHANGE, with the same data layout as the
        /// order state log.
        /// </summary>
        public void LogPaymentStateChange(EnumLogSourceType sourceType, short prevState, string prevStateName, 
            short newState, string newStateName)
        {
            string eventInstanceType = "OrderPaymentStateChanged";
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, prevStateName, newStateName });
            string notes = String.Format("Stav platby objednávky \"{0}\" změněn z {1} na {2}",
                                         this.DocumentNumber, prevStateName, newStateName);
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.PAYMENTSTATECHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);

            if (!_BusinessCore.ServerMode)
                MarkAsSend();
        }

        /// <summary>
        /// Logs a change of payment method, using the names passed in for the old and new method.
        /// </summary>
        public void LogPaymentMethodChange(EnumLogSourceType sourceType, string prevPayment, 
            string newPayment)
        {
            string eventInstanceType = "OrderPaymentMethodChanged";
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber, prevPayment, newPayment });
            string notes = String.Format("Způsob platby objednávky \"{0}\" změněn z {1} na {2}",
                                         this.DocumentNumber, prevPayment, newPayment);
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.PAYMENTMETHODCHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);

            if (!_BusinessCore.ServerMode)
                MarkAsSend();
        }

        /// <summary>
        /// Logs a change of the payment fee with VAT.
        /// </summary>
        public void LogPaymentFeeChange(EnumLogSourceType sourceType, double prevFeeWithVAT,
            double newFeeWithVAT)
        {
            string eventInstanceType = "OrderPaymentFeeChanged";
            // The "r" round-trip format keeps the fees exact in the event data so they can be
            // parsed back. The notes use default formatting for display only.
            string eventInstanceData = String.Join(";", new string[] { this.DocumentNumber,
                prevFeeWithVAT.ToString("r"), newFeeWithVAT.ToString("r") });
            string notes = String.Format("Poplatek za platbu objednávky \"{0}\" změněn z {1} na {2}",
                                         this.DocumentNumber, prevFeeWithVAT, newFeeWithVAT);
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.PAYMENTFEECHANGE,
                    sourceType, eventInstanceType, eventInstanceData, notes);
            
            if(!_BusinessCore.ServerMode)
                MarkAsSend();
        }

        /// <summary>
        /// Logs which fields of one address changed compared with a copy taken before editing. Call
        /// it after the edit, since the current address is read from the order.
        /// </summary>
        public void LogUpdatedAddress(string addressType, Address original, string langCode)
        {
            Address updated = null;
            // The type name is compared case-insensitively with "invoiceaddress". Any other value
            // selects the delivery address.
            if (addressType.ToLower() == "invoiceaddress")
                updated = InvoiceAddress;
            else
                updated = DeliveryAddress;

            string changes = string.Empty;
            string compressed = string.Empty;
            // GetChanges returns, per changed field key, a pair of original and updated values.
            var dict = Address.GetChanges(original, updated);
            foreach (var key in dict.Keys)
            {
                var tpl = dict[key];
                string orig = tpl.Item1;
                string upd = tpl.Item2;
                string fldName = Address.GetFieldName(key, langCode);

                if (!string.IsNullOrEmpty(changes))
                    changes += ", ";
                // Readable list such as "City: A—>B, Zip: 1—>2", with field names localized
                // through GetFieldName.
                changes += fldName + ": " + orig + "—>" + upd;

                if (!string.IsNullOrEmpty(compressed))
                    compressed += ";";
                // Compact form adds three semicolon-separated parts per change, for example
                // "City;A;B;Zip;1;2". This becomes the event data.
                compressed += key + ";" + orig + ";" + upd;
            }
            // Nothing is logged when no field changed.
            if (!string.IsNullOrEmpty(changes))
            {
                string addrName = Address.GetFieldName(addressType, langCode);
                string eventType = addressType + "Changed"; // InvoiceAddresChanged, DeliveryAddressChanged
                string eng = "byla změměna";
                // The message is English only for the exact code "EN"; every other code gets the
                // Czech text.
                if (langCode == "EN")
                    eng = "was changed";
                string msg = addrName +" "+ eng;
                ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.CONTENTCHANGE,
                    _BusinessCore.LogSourceType, eventType, compressed, msg, changes);
            }
        }

        /// <summary>
        /// Reads the current ShippingCode from the selected delivery method, so call it after the
        /// new code is set. An empty original logs an "Inserted" event instead of a change.
        /// </summary>
        public void LogUpdatedShippingCode(string originalShippingCode)
        {
            string eventType = "ShippingCodeChanged";
            string msg;
            if (string.IsNullOrEmpty(originalShippingCode))
            {
                msg = "Byl zadán expediční kód: " + ShippingCode;
                eventType = "ShippingCodeInserted";
            }
            else
                msg = "Byl změněn expediční kód: " + originalShippingCode + "—>" + ShippingCode;
            ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.DELIVERYSTATECHANGE,
                    _BusinessCore.LogSourceType, eventType, null, msg, null);
        }

        /// <summary>
        /// vystupni cena 
        /// </summary>
        [ExchangeAttrs(true)]
		public double MerchantPriceAndPaymentWithVAT
		{
			get
			{
				CheckAttributes("MerchantPriceAndPaymentWithVAT");
				return _Attributes.MerchantPriceAndPaymentWithVAT;
			}
			set
			{
                _Attributes.MerchantPriceAndPaymentWithVAT = SetAttrribute(ref _Attributes.MerchantPriceAndPaymentWithVAT, value);
			}
		}

		/// <summary>
		/// Raw foreign-key IDs. The matching object properties load from these, and int.MinValue
		/// means not set.
		/// </summary>
		public Int32 IDDeliveryAddress
		{
			get
			{
				CheckAttributes("IDDeliveryAddress");
				return _Attributes.IDDeliveryAddress;
			}
		}

		public Int32 IDInvoiceAddress
		{
			get
			{
				CheckAttributes("IDInvoiceAddress");
				return _Attributes.IDInvoiceAddress;
			}
		}

		public Int32 IDCurrency
		{
			get
			{
				CheckAttributes("IDCurrency");
				return _Attributes.IDCurrency;
			}
		}

		public Int32 IDRootCurrency
		{
			get
			{
				CheckAttributes("IDRootCurrency");
				return _Attributes.IDRootCurrency;
			}
		}

		public Int32 IDVATCountry
		{
			get
			{
				CheckAttributes("IDVATCountry");
				return _Attributes.IDVATCountry;
			}
		}

        public int IDOrderingAccount
		{
			get
			{
				// The attribute name passed to CheckAttributes here differs from the property
				// name.
				CheckAttributes("IDAccount");
				return _Attributes.IDOrderingAccount;
			}
		}

		public Int32 IDAccountPartner
		{
			get
			{
				CheckAttributes("IDAccountPartner");
				return _Attributes.IDAccountPartner;
			}
		}
		
		public Int32 IDMergingOrder
		{
			get
			{
				CheckAttributes("IDMergingOrder");
				return _Attributes.IDMergingOrder;
			}
		}

        /// <summary>
        /// Je ucastnikem EET ?
        /// </summary>
        public bool IsEETDue
        {
            get
            {
                CheckAttributes("IsEETDue");
                return _Attributes.IsEETDue;
            }
            set
            {
                _Attributes.IsEETDue = SetAttrribute(ref _Attributes.IsEETDue, value);
            }
        }

        /// <summary>
        /// Sdělení OpenReg
        /// </summary>
        public string EETRemark
        {
            get
            {
                CheckAttributes("EETRemark");
                return _Attributes.EETRemark;
            }
            set
            {
                _Attributes.EETRemark = SetAttrribute(ref _Attributes.EETRemark, value);
            }
        }

        public int IDPersonalDataHolder
        {
            get
            {
                CheckAttributes("IDPersonalDataHolder");
                return _Attributes.IDPersonalDataHolder;
            }
        }
        
        public int IDAuxPersonalDataHolder
        {
            get
            {
                CheckAttributes("IDAuxPersonalDataHolder");
                return _Attributes.IDAuxPersonalDataHolder;
            }
        }

        public bool IsChangedByMerchant
        {
            get
            {
                CheckAttributes("IsChangedByMerchant");
                return _Attributes.IsChangedByMerchant;
            }
            set
            {
                _Attributes.IsChangedByMerchant = SetAttrribute(ref _Attributes.IsChangedByMerchant, value);
            }
        }

        public DateTime ChangedByMerchantOn
        {
            get
            {
                CheckAttributes("ChangedByMerchantOn");
                return _Attributes.ChangedByMerchantOn;
            }
            set
            {
                _Attributes.ChangedByMerchantOn = SetAttrribute(ref _Attributes.ChangedByMerchantOn, value);
            }
        }

        public string MessageForCustomer
        {
            get
            {
                CheckAttributes("MessageForCustomer");
                return _Attributes.MessageForCustomer;
            }
            set
            {
                _Attributes.MessageForCustomer = SetAttrribute(ref _Attributes.MessageForCustomer, value);
            }
        }

        public string ExternalOrderId
        {
            get
            {
                CheckAttributes("ExternalOrderId");
                return _Attributes.ExternalOrderId;
            }
            set
            {
                _Attributes.ExternalOrderId = SetAttrribute(ref _Attributes.ExternalOrderId, value);
            }
        }

        /// <summary>
        /// o kterou objednavku bylo rozsireno
        /// </summary>
        [ExchangeAttrs(true)]
		public Order MergingOrder
		{
			get
			{
				// Loads the merging order from IDMergingOrder on first read and caches it. The
				// setter stores its IDOrder, or int.MinValue for null.
				return _MergingOrder = (Order) GetPropertyValue("MergingOrder", _MergingOrder, IDMergingOrder);
			}
			set
			{
				_MergingOrder = (Order) SetProperty(_MergingOrder, value, ref _Attributes.IDMergingOrder, value != null ? value.IDOrder : int.MinValue);
			}
		}

		[ExchangeAttrs(true)]
		public Address InvoiceAddress
		{
			get
			{
				// Same lazy load and cache pattern for the invoice address, keyed by
				// IDInvoiceAddress.
				return _InvoiceAddress = (Address) GetPropertyValue("InvoiceAddress", _InvoiceAddress, IDInvoiceAddress);
			}
			set
			{
				_InvoiceAddress = (Address) SetProperty(_InvoiceAddress, value, ref _Attributes.IDInvoiceAddress, value != null ? value.IDAddress : int.MinValue);
			}
		}

		[ExchangeAttrs(true)]
		public Address DeliveryAddress
		{
			get
			{
				// Same pattern for the delivery address, keyed by IDDeliveryAddress.
				return _DeliveryAddress = (Address) GetPropertyValue("DeliveryAddress", _DeliveryAddress, IDDeliveryAddress);
			}
			set
			{
				_DeliveryAddress = (Address) SetProperty(_DeliveryAddress, value, ref _Attributes.IDDeliveryAddress, value != null ? value.IDAddress : int.MinValue);
			}
		}

		/// <summary>
		/// Modifierova mena
		/// </summary>
		[ExchangeAttrs(true)]
		public Currency Currency
		{
			get
			{
				// Same pattern for the currency, keyed by IDCurrency.
				return _Currency = (Currency) GetPropertyValue("Currency", _Currency, IDCurrency);
			}
			set
			{
				_Currency = (Currency) SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
			}
		}

		/// <summary>
		/// Pristup k textovemu kodu mena
		/// A cislem v hashtablu
		/// </summary>
		public string RootCurrencyTextCode
		{
			get
			{
				if(RootCurrency != null)
					return RootCurrency.UniqueID;
				else
					return null;
			}
			set
			{
				// Only acts when the code differs case-insensitively from the current root
				// currency's UniqueID, or when no root currency is set yet.
				bool change = true;
				if(RootCurrency != null)
					change = RootCurrency.UniqueID.ToLower() != value.ToLower();

				if( change )
				{
                    // Looks for the first currency of the core whose UniqueID matches
                    // case-insensitively.
                    bool found = false; //element doesnt exists in cachees list
                    // search in stores
					CurrencyCollection currencies =  _BusinessCore.GetCurrencies();
					for(int i = 0; i < currencies.Count; i++)
					{
						if(currencies[i].UniqueID.ToLower() == value.ToLower())
						{
							found = true;
							RootCurrency = currencies[i];
							break;
						}
					}

					//if new, create a new one
					if(!found)
					{
						// When no currency matches, a new one is created and saved at once. Its
						// code, symbol, external ID, text ID and default-language name are all set
						// to the given string.
						Currency c = _BusinessCore.CreateCurrency();
						c.Code = value;
						c.Symbol = value;
						c.PrefillValues();
						c.PrepareForUpdate();
						c.ISObject.ExternalID = value;
						c.TextID = c.Code;
						LanguageAttrs la = c.AddLanguageAttrs(_BusinessCore.GetDefaultLanguage());
						la.Name = c.TextID;
						c.Save();
						RootCurrency = c;
					}
				}
			}
		}

		/// <summary>
		/// Pristup k textovemu kodu mena
		/// A cislem v hashtablu
		/// </summary>
		public string CurrencyTextCode
		{
			get
			{
				if(this.Currency != null)
					return Currency.UniqueID;
				else
					return null;
			}
			set
			{
				// A null or empty code only matters for a new order, which then gets the price
				// module's default currency. An existing order keeps its currency.
				if(value == string.Empty || value == null)
				{
					if(SaveState ==  EnumSaveState.INSERTED )
						Currency = _BusinessCore.PriceModule.DefaultCurrency;
				}
				else
				{
					bool change = true;
					if(this.Currency != null)
						change = this.Currency.UniqueID.ToLower() != value.ToLower();

					if( change )
					{
						// Same lookup-or-create steps as RootCurrencyTextCode, but the result is
						// assigned to Currency.
						bool found = false; //element doesnt exists in cachees list
						// search in stores
						CurrencyCollection currencies =  _BusinessCore.GetCurrencies();
						for(int i = 0; i < currencies.Count; i++)
						{
							if(currencies[i].UniqueID.ToLower() == value.ToLower())
							{
								found = true;
								Currency = currencies[i];
								break;
							}
						}

						//if new, create a new one
						if(!found)
						{
							Currency c = _BusinessCore.CreateCurrency();
							c.Code = value;
							c.PrefillValues();
							c.PrepareForUpdate();
							c.ISObject.ExternalID = value;
							c.TextID = c.Code;
							c.Symbol = value;
							LanguageAttrs la = c.AddLanguageAttrs(_BusinessCore.GetDefaultLanguage());
							la.Name = c.TextID;
							c.Save();
							Currency = c;
						}
					}
				}
			}
		}

		[ExchangeAttrs(true)]
		public Currency RootCurrency
		{
			get
			{
				// Lazy load and cache of the root currency, keyed by IDRootCurrency.
				return _RootCurrency = (Currency) GetPropertyValue("RootCurrency", _RootCurrency, IDRootCurrency);
			}
			set
			{
				_RootCurrency = (Currency) SetProperty(_RootCurrency, value, ref _Attributes.IDRootCurrency, value != null ? value.IDCurrency : int.MinValue);
			}
		}

		/// <summary>
		/// zeme pro ktery spocteno VAT
		/// </summary>
		[ExchangeAttrs(true)]
		public Country VATCountry
		{
			get
			{
				// Lazy load and cache of the VAT country, keyed by IDVATCountry. GetCountryVatRate
				// prefers this country when picking VAT rates.
				return _VATCountry = (Country) GetPropertyValue("VATCountry", _VATCountry, IDVATCountry);
			}
			set
			{
				_VATCountry = (Country) SetProperty(_VATCountry, value, ref _Attributes.IDVATCountry, value != null ? value.IDCountry : int.MinValue);
			}
		}

		/// <summary>
		/// Account objednavajiciho
		/// </summary>
		[ExchangeAttrs(true)]
		public Account OrderingAccount
		{
			get
			{
				// The FromOrder flag is set on the account on every read and every write.
				_OrderingAccount = (Account) GetPropertyValue("OrderingAccount", _OrderingAccount, IDOrderingAccount);
				if(_OrderingAccount != null)
					_OrderingAccount.FromOrder = true;
				return _OrderingAccount;
			}
			set
			{
				_OrderingAccount = (Account) SetProperty(_OrderingAccount, value, ref _Attributes.IDOrderingAccount, value != null ? value.IDAccount : int.MinValue);
				if(_OrderingAccount != null)
					_OrderingAccount.FromOrder = true;
			}
		}

		/// <summary>
		/// aukci provider
		/// </summary>
		[ExchangeAttrs(true)]
		public ISObjectBase AuctionProvider
		{
			get
			{
				if(_AuctionProvider != null)
					return _AuctionProvider;
				else
				{
					// Only a positive ID is looked up. Otherwise the getter returns null without
					// caching it.
					if(IDAuctionProvider > 0)
					{
						_AuctionProvider = _BusinessCore.GetISObjectByType((int)ISObjectTypeEnum.AUCTION_PROVIDER, IDAuctionProvider) as ISObjectBase;
					}
					return _AuctionProvider;
				}
			}
			set
			{
				// Stores the provider's PrimaryKey as IDAuctionProvider, or int.MinValue for null.
				_AuctionProvider = (ISObjectBase)SetProperty(_AuctionProvider, value, ref _Attributes.IDAuctionProvider, value != null ? value.PrimaryKey : int.MinValue);
			}
		}

		public string AuctionProviderUID
		{
			get
			{
				if(AuctionProvider == null)
					return null;
				else
					return AuctionProvider.UniqueID;
			}
			set
			{
				// An empty value clears the provider. Otherwise it is looked up by external ID
				// among objects of the auction provider type.
				if(string.IsNullOrEmpty(value))
					AuctionProvider = null;
				else
				{
					ISObjectType objType = _BusinessCore.GetISObjectType((int)ISObjectTypeEnum.AUCTION_PROVIDER);
					AuctionProvider =  _BusinessCore.GetISObjectByExternalID(objType, value);
				}
			}
		}

		/// <summary>
		/// Pokud je Order.AccountPartner = 0, pak slouzi funkce optional attrs
		/// </summary>
		[ExchangeAttrs(true)]
		public Account AccountPartner
		{
			get
			{
				// Lazy load and cache of the partner account, keyed by IDAccountPartner.
				return _AccountPartner = (Account) GetPropertyValue("AccountPartner", _AccountPartner, IDAccountPartner);
			}
			set
			{
				_AccountPartner = (Account) SetProperty(_AccountPartner, value, ref _Attributes.IDAccountPartner, value != null ? value.IDAccount : int.MinValue);
			}
		}

        #endregion property accessors

        #region GDPR

        [ExchangeAttrs(false)]
        public PersonalDataHolder PersonalDataHolder
        {
            get
            {
                // Loads the main holder from IDPersonalDataHolder unless one is already cached,
                // for example one created by a constructor.
                return _PersonalDataHolder = (PersonalDataHolder)GetPropertyValue("PersonalDataHolder",
                        _PersonalDataHolder, IDPersonalDataHolder);
            }
            set
            {
                _PersonalDataHolder = (PersonalDataHolder)SetProperty(_PersonalDataHolder, value,
                        ref _Attributes.IDPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue);
            }
        }

        [ExchangeAttrs(false)]
        public PersonalDataHolder AuxPersonalDataHolder
        {
            get
            {
                // Same for the aux holder, keyed by IDAuxPersonalDataHolder.
                return _AuxPersonalDataHolder = (PersonalDataHolder)GetPropertyValue("AuxPersonalDataHolder",
                        _AuxPersonalDataHolder, IDAuxPersonalDataHolder);
            }
            set
            {
                _AuxPersonalDataHolder = (PersonalDataHolder)SetProperty(_AuxPersonalDataHolder, value,
                        ref _Attributes.IDAuxPersonalDataHolder, value != null ? value.IDPersonalDataHolder : int.MinValue);
            }
        }

        /// <summary>
        /// The attribute names EnsureMainPersonalDataHolder as the method that creates the holder
        /// before this collection is needed.
        /// </summary>
        [ExchangeAttrs(true, "PersonalDataHolder", "PersonalDataHolder", CreateCollectionMethod = "EnsureMainPersonalDataHolder")]
        public AssignedProcessingReasonCollection MainProcessingReasons
        {
            get
            {
                // Returns null when the order has no main holder.
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.ProcessingReasons;
                else
                    return null;
            }
        }

        public void EnsureMainPersonalDataHolder()
        {
            // Creates a group 0 holder only when none can be loaded or is cached.
            if (PersonalDataHolder == null)
            {
                _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 0);
            }
        }

        /// <summary>
        /// Creates a group 1 holder only when none can be loaded or is cached.
        /// </summary>
        public void EnsureAuxPersonalDataHolder()
        {
            if (AuxPersonalDataHolder == null)
            {
                _AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 1);
            }
        }

        public bool MainPersonalDataIsErased
        {
            get
            {
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.IsDataErased;
                else
                    return false;
            }
            set
            {
                // Writing the flag creates the main holder first, so the value is kept and saved
                // with the order.
                if (PersonalDataHolder == null)
                    _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 0);
                    
                if (PersonalDataHolder != null)
                    PersonalDataHolder.IsDataErased = value;

            }
        }

        public bool MainPersonalDataIsLegacy
        {
            get
            {
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.IsLegacy;
                else
                    return false;
            }
            set
            {
                // Same pattern as MainPersonalDataIsErased, using EnsureMainPersonalDataHolder to
                // create the holder.
                EnsureMainPersonalDataHolder();
                
                if (PersonalDataHolder != null)
                    PersonalDataHolder.IsLegacy = value;

            }
        }

        public DateTime MainPersonalDataErasedOn
        {
            // Returns DateTime.MinValue when there is no main holder.
            get
            {
                if (PersonalDataHolder != null)
                    return PersonalDataHolder.DataErasedOn;
                else
                    return DateTime.MinValue;
            }
            set
            {
                if (PersonalDataHolder == null)
                    _PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 0);
                if (PersonalDataHolder != null)
                    PersonalDataHolder.DataErasedOn = value;
            }
        }


        /// <summary>
        /// The attribute names EnsureAuxPersonalDataHolder as the method that creates the aux
        /// holder.
        /// </summary>
        [ExchangeAttrs(true, "PersonalDataHolder", "AuxPersonalDataHolder", 
            CreateCollectionMethod = "EnsureAuxPersonalDataHolder")]
        public AssignedProcessingReasonCollection AuxProcessingReasons
        {
            get
            {
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.ProcessingReasons;
                else
                    return null;
            }
        }

        public bool AuxPersonalDataIsErased
        {
            get
            {
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.IsDataErased;
                else
                    return false;
            }
            set
            {
                // Writing the flag creates the aux holder (group 1) first, so the value is not
                // lost.
                if (AuxPersonalDataHolder == null)
                    _AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 1);

                if (AuxPersonalDataHolder != null)
                    AuxPersonalDataHolder.IsDataErased = value;
            }
        }

        public DateTime AuxPersonalDataErasedOn
        {
            get
            {
                if (AuxPersonalDataHolder != null)
                    return AuxPersonalDataHolder.DataErasedOn;
                else
                    return DateTime.MinValue;
            }
            set
            {
                // Same for the erase date of the aux holder.
                if (AuxPersonalDataHolder == null)
                    _AuxPersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 1);
                if (AuxPersonalDataHolder != null)
                    AuxPersonalDataHolder.DataErasedOn = value;
            }
        }
        #endregion

        #region OrderOptionalFields holder

		[ExchangeAttrs(false, "Order")]
		public OrderOptionalFieldCollection OrderOptionalFields
		{
			get
			{
				// Created on first access and then bound to this order.
				if(_OrderOptionalFields == null)
					_OrderOptionalFields = new OrderOptionalFieldCollection(_BusinessCore, "OrderOptionalFields", this);
				return _OrderOptionalFields;
			}
		}

        /// <summary>
        /// Creates and add new attribute, which is not saved
        /// </summary>
		public OrderOptionalField AddNewOrderOptionalField()
		{
			// The new field is added to the collection but only saved when the order is saved.
			OrderOptionalField res = new OrderOptionalField(_BusinessCore, this);
			OrderOptionalFields.Add (res);
			return res;
		}

        /// <summary>
        /// Creates and add new attribute, which is not saved
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
		public OrderOptionalField AddNewOrderOptionalField(string name, string value)
		{
			// Works as an upsert: an existing field with this name gets the new value, so no
			// duplicate names are added.
			OrderOptionalField res = OrderOptionalFields.FindField (name);
			if (res == null)
			{
				res = new OrderOptionalField (_BusinessCore, this);
				res.Name = name;
				res.Value = value;
				OrderOptionalFields.Add(res);
			}
			else
				res.Value = value;
			return res;
		}

        /// <summary>
        /// Creates and add new attribute, which is not saved
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
		public OrderOptionalField AddNewOrderOptionalField(string name)
		{
            for (int i = 0; i < OrderOptionalFields.Count; i++)
            {
                // A case-insensitive name match returns the existing field instead of adding a new
                // one.
                if (OrderOptionalFields[i].Name.ToLower().CompareTo(name.ToLower()) == 0)
                {
                    return OrderOptionalFields[i];
                }
            }

			OrderOptionalField res = new OrderOptionalField(_BusinessCore, this);
			OrderOptionalFields.Add(res); 
			return res;
		}
		#endregion OrderOptionalFields collection property accessors

		#region OrderPaymentMethod holder

		[ExchangeAttrs(true, "Order", ExportableISObject = true)]
		public OrderPaymentMethodCollection OrderPaymentMethods
		{
			get
			{
				if(_OrderPaymentMethods == null)
					_OrderPaymentMethods = new OrderPaymentMethodCollection(_BusinessCore, "OrderPaymentMethods", this);
				return _OrderPaymentMethods;
			}
		}

		public OrderPaymentMethod AddNewOrderPaymentMethod(PaymentMethod paymentMethod)
		{
			// Wraps the payment method in an order-bound entry and appends it.
			// SelectedPaymentMethod decides which entry counts as current.
			OrderPaymentMethod res = new OrderPaymentMethod(_BusinessCore, this, paymentMethod);
			OrderPaymentMethods.Add (res);
			return res;
		}

		#endregion OrderPaymentMethod collection property accessors

		#region OrderedProducts holder

		[ExchangeAttrs(true, "Order", ExportableISObject = true)]
		public OrderedProductCollection OrderedProducts
		{
			get
			{
				// Built on first access using the current mode. WITHOUTCANCELLED adds a filter on
				// Cancelled = false, and the mode is remembered so a later mode change can be
				// detected.
				if(_OrderedProducts == null)
                {
                    _OrderedProducts = new OrderedProductCollection(_BusinessCore, "OrderedProducts", this);
                    _LastUsedOrderedProductsMode = _OrderedProductsMode;

                    if (_OrderedProductsMode == EnumOrderedProductsMode.WITHOUTCANCELLED)
                        _OrderedProducts.setBoolFilterConditionNullable("Cancelled", false);
                }
				return _OrderedProducts;
			}

		}

        /// <summary>
        /// WITHCANCELLED loads all items. WITHOUTCANCELLED loads only items that are not cancelled.
        /// </summary>
        public enum EnumOrderedProductsMode { WITHCANCELLED, WITHOUTCANCELLED}

        EnumOrderedProductsMode _OrderedProductsMode = EnumOrderedProductsMode.WITHCANCELLED;
        /// <summary>
        /// Lze nastavit mod, ktery filtruje kolekci orderedproduct o stornovane polozky
        /// </summary>
        public EnumOrderedProductsMode OrderedProductsMode
        {
            get { return _OrderedProductsMode; }
            // The cached collection is dropped when it was built with a different mode, so the
            // next read reloads with the new filter. For example, switching from WITHCANCELLED to
            // WITHOUTCANCELLED after a load forces a reload.
            set
            {
                //reset, pokud se zmenil filter
                if (!_LastUsedOrderedProductsMode.HasValue || _LastUsedOrderedProductsMode.Value != value)
                    _OrderedProducts = null; 
                _OrderedProductsMode = value;
            }
        }

        /// <summary>
        /// Objednavky, ktere byly pred pripravene (input objednavky)
        /// </summary>
        public OrderCollection MergedOrders
        {
            get
            {
                // Created as a MergedOrderCollection bound to this order on first access.
                if (_MergedOrders == null)
                    _MergedOrders = new MergedOrderCollection(_BusinessCore, "MergedOrders", this);
                return _MergedOrders;
            }
        }

		/// <summary>
		/// The new item is added to OrderedProducts, so it is saved with the next full save of the
		/// order.
		/// </summary>
		public OrderedProduct AddNewOrderedProduct()
		{
            OrderedProduct res = new OrderedProduct(_BusinessCore, this);
			OrderedProducts.Add (res);
			return res;
		}

		#endregion OrderedProducts collection property accessors  

		#region OrderDeliveryMethods holder

		[ExchangeAttrs(true, "Order", ExportableISObject = true)]
		public OrderDeliveryMethodCollection OrderDeliveryMethods
		{
			get
			{
				if(_OrderDeliveryMethods == null)
					_OrderDeliveryMethods = new OrderDeliveryMethodCollection(_BusinessCore, "OrderDeliveryMethods", this);
				return _OrderDeliveryMethods;
			}
		}

		public OrderDeliveryMethod AddNewOrderDeliveryMethod(DeliveryMethod deliveryMethod)
		{
            // A null method throws EdbItmNotExists before anything is added.
            if (deliveryMethod == null)
            {
                throw new EdbItmNotExists("Neexistujici druh dopravy");
            }

            OrderDeliveryMethod res = new OrderDeliveryMethod(_BusinessCore, this, deliveryMethod);
			OrderDeliveryMethods.Add (res);
			return res;
		}

        #endregion OrderDeliveryMethods collection property accessors
        
        #region Delivering Parcel

        public DeliveringParcelCollection DeliveringParcels
        {
            get
            {
                if (_DeliveringParcels == null)
                {
                    // Parcel collection bound to this order, created on first access.
                    _DeliveringParcels = new DeliveringParcelCollectionForOrder(_BusinessCore, "DeliveringParcelsForOrder", this);
                }
                return _DeliveringParcels;
            }           
        }

        public DeliveringParcel LastDeliveringParcel
        {
            get
            {
                if (_LastDeliveringParcel == null)
                {
                    // A view over the parcels, ordered by ID, capped at one row and with caching
                    // off. Only when exactly one row comes back is it cached as the last parcel;
                    // otherwise the next read queries again.
                    DeliveringParcelCollection pal = DeliveringParcels.GetView() as DeliveringParcelCollection;
                    pal.setOrdering("ID", true);
                    pal.MaxCount = 1; //only one
                    pal.CacheEnabled = false;
                    if (pal.Count == 1)
                        _LastDeliveringParcel = pal[0];
                }
                return _LastDeliveringParcel;
            }
        }

        public DeliveringParcelCollection LastDeliveringParcels
        {
            get
            {
                if (_LastDeliveringParcels == null)
                {
                    DeliveringParcelCollection pal = DeliveringParcels.GetView() as DeliveringParcelCollection;
                    // With no last parcel the view is marked ManuallyFilled instead of being
                    // filtered. Otherwise it is filtered to the parcels that share the last
                    // parcel's Guid.
                    if (LastDeliveringParcel == null)
                        pal.ManuallyFilled = true;
                    else
                        pal.setFilterCondition("Guid", LastDeliveringParcel.Guid);
                    _LastDeliveringParcels = pal;
                }
                return _LastDeliveringParcels;
            }           
        }


        /// <summary>
        /// Reloads the parcels and clears both derived caches, so the last parcel and its group are
        /// found again on the next read.
        /// </summary>
        public void RefreshDeliveringParcels()
        {
            DeliveringParcels.Refresh();
            _LastDeliveringParcels = null; 
            _LastDeliveringParcel = null;
        }

        #endregion Delivering Parcel

        #region save, prepareforupdate
        /// <summary>
        /// Returns primary key atributes
        /// </summary>
        protected override BaseAttributes Attributes
		{
			get
			{
				// Hands the order's attributes record to the base class, which uses it for loading
				// and saving.
				return _Attributes; 
			}
		}

        #endregion accessors

        #region CacheManager

        #endregion

        #region save load operations
		public override void PrefillValues()
		{
			// Only a new order gets its creation time and a fresh read of the document number
			// settings. Calling this on a loaded order changes nothing.
			if(_SaveState == EnumSaveState.INSERTED)
			{
				_Attributes.CreatedOn = DateTime.Now;
                _BusinessCore.ReadOrdernumberClass();
			}
		}

        /// <summary>
        /// Saves only the order row (plus a new document number if due) and skips dependents and
        /// collections. The finally block resets the flag even if the save throws.
        /// </summary>
        public void SaveAttrsOnly()
        {
            _saveOnlyAttrs = true;
            try
            {
                SaveAttrs(false);
            }
            finally
            {
                _saveOnlyAttrs = false;
            }
        }

        /// <summary>
        /// deactivates removing before any update
        /// </summary>
        /// <param name="onlyInternals"></param>
        public override void DisableRemovingFromCache(bool onlyInternals)
		{
			// With onlyInternals true the order itself is left out. The call is always passed on
			// to every dependent object and collection that is already loaded.
			if(!onlyInternals)
				base.DisableRemovingFromCache (onlyInternals);
			if(_DeliveryAddress != null)
				_DeliveryAddress.DisableRemovingFromCache (false);
			if(_InvoiceAddress != null)
				_InvoiceAddress.DisableRemovingFromCache(false);
            if(_PersonalDataHolder != null)
                _PersonalDataHolder.DisableRemovingFromCache(false);
            if(_AuxPersonalDataHolder != null)
                _AuxPersonalDataHolder.DisableRemovingFromCache(false);
            if (_OrderedProducts != null)
				_OrderedProducts.DisableRemovingFromCache();
			if(_OrderDeliveryMethods != null)
				_OrderDeliveryMethods.DisableRemovingFromCache ();
			if(_OrderOptionalFields != null)
				_OrderOptionalFields.DisableRemovingFromCache ();
			if(_OrderPaymentMethods != null)
				_OrderPaymentMethods.DisableRemovingFromCache ();
			if(_EETTransferRecords != null)
				_EETTransferRecords.DisableRemovingFromCache();
			if (_AppliedDiscounts != null)
				_AppliedDiscounts.DisableRemovingFromCache();
		}

        // viz funkce PrepareForUpdate() tato logika se pouziva az dve urovneni k bazovym dependantum
		public override bool MarkAsChangedByDependantISObjectBases()
		{
			// Reports true when a loaded address has unsaved changes and then passes the order
			// through MarkAsSend. Addresses that were never loaded are not checked.
			bool rslt = false;

			if(_DeliveryAddress != null)
			{
				if(_DeliveryAddress.ObjectNotSaved)
					rslt = true;
			}

			if(_InvoiceAddress != null)
			{
				if(_InvoiceAddress.ObjectNotSaved)
					rslt = true;
			}

            if (rslt == true)
                MarkAsSend();

            return rslt;
		}

		/// <summary>
		/// Saves the order together with its dependents in a fixed order; each step below needs the
		/// keys written by the earlier ones.
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			if(!_saveOnlyAttrs)
			{
				// For an already saved order, address changes are checked first so the order is
				// marked as well.
				if(!ObjectNotSaved)
					MarkAsChangedByDependantISObjectBases();

				// Addresses and holders are saved before the order row so their IDs exist when the
				// order row is written.
				if(_DeliveryAddress != null)
				{
					_DeliveryAddress.Save(CheckVersion);
				}

				if(_InvoiceAddress != null)
				{
					_InvoiceAddress.Save(CheckVersion);
				}

                if (_PersonalDataHolder != null)
                {
                    PersonalDataHolder.Save(CheckVersion);
                    // The holder's ID is known only after its save, so it is copied into the order
                    // attributes before the base save writes the row.
                    _Attributes.IDPersonalDataHolder = SetAttrribute(ref _Attributes.IDPersonalDataHolder, PersonalDataHolder.IDPersonalDataHolder);
                }

                if (_AuxPersonalDataHolder != null)
                {
                    AuxPersonalDataHolder.Save(CheckVersion);
                    _Attributes.IDAuxPersonalDataHolder = SetAttrribute(ref _Attributes.IDAuxPersonalDataHolder, AuxPersonalDataHolder.IDPersonalDataHolder);
                }
            }

			// Decided before the base save, from the state the order had when saving began. Only a
			// new order without a document number gets one.
			bool changeOrderNumber = (SaveState == EnumSaveState.INSERTED &&
				(_Attributes.DocumentNumber == null || _Attributes.DocumentNumber == String.Empty ));

			base.SaveAttrs (CheckVersion);

            // Clears the last logged state, so a later change to any state is logged again.
            _stateLogged = null; 

            // The number is generated after the base save because the counter lookup and the
            // update procedure both need the order's primary key.
            if (changeOrderNumber)
			{
                int counter;
                string docNum = GetDocumentNumber(out counter);

                SqlParameter[] vals = new SqlParameter[3];
                vals[0] = new SqlParameter("@DocNum", docNum);
                vals[1] = new SqlParameter("@Counter", counter);
                vals[2] = new SqlParameter("@idorder", Attributes.GetPrimaryKey());

                // Writes the number and counter directly to the database. The in-memory field is
                // then set without SetAttrribute.
                _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("spUpdateDocumentNumber", vals); 
                _Attributes.DocumentNumber = docNum;
            }

            // Child collections are saved after the order row so they can refer to its key.
            if (!_saveOnlyAttrs)
            {
                if (_OrderedProducts != null)
                    _OrderedProducts.SaveCollection(CheckVersion);

                if (_OrderDeliveryMethods != null)
                    _OrderDeliveryMethods.SaveCollection(CheckVersion);

                if (_OrderOptionalFields != null)
                    _OrderOptionalFields.SaveCollection(CheckVersion);

                if (_OrderPaymentMethods != null)
                    _OrderPaymentMethods.SaveCollection(CheckVersion);

                if (_EETTransferRecords != null)
                    _EETTransferRecords.SaveCollection(CheckVersion);

                if (_AppliedDiscounts != null)
                {
                    // Applied discounts are saved only when the OrderAppliedDiscount table exists.
                    if (IsOrderAppliedDiscountSupported)
                        _AppliedDiscounts.SaveCollection(CheckVersion);
                }
            }
		}

		protected override EnumSaveState GetPropertiesState()
		{
			// Starts from the base state. Any listed dependent whose save info is not UNCHANGED
			// turns the result into UPDATED.
			EnumSaveState retVal = base.GetPropertiesState();

			retVal = (WriteSinglePropertyToSaveInfos(_DeliveryAddress, "DeliveryAddress") == EnumSaveState.UNCHANGED
				? retVal : EnumSaveState.UPDATED);

			retVal = (WriteSinglePropertyToSaveInfos(_InvoiceAddress, "InvoiceAddress") == EnumSaveState.UNCHANGED
				? retVal : EnumSaveState.UPDATED);

            retVal = (WriteSinglePropertyToSaveInfos(_PersonalDataHolder, "PersonalDataHolder") == EnumSaveState.UNCHANGED
                ? retVal : EnumSaveState.UPDATED);

            retVal = (WriteSinglePropertyToSaveInfos(_AuxPersonalDataHolder, "AuxPersonalDataHolder") == EnumSaveState.UNCHANGED
                ? retVal : EnumSaveState.UPDATED);
 
			retVal = (WriteCollectionToSaveInfos(_OrderOptionalFields, "OrderOptionalFields") == EnumSaveState.UNCHANGED
				? retVal : EnumSaveState.UPDATED);

            retVal = (WriteCollectionToSaveInfos(_EETTransferRecords, "EETTransferRecords") == EnumSaveState.UNCHANGED
                ? retVal : EnumSaveState.UPDATED);

            retVal = (WriteCollectionToSaveInfos(_StateChangeLog, "StateChangeLog") == EnumSaveState.UNCHANGED
                ? retVal : EnumSaveState.UPDATED);

            retVal = (WriteCollectionToSaveInfos(_AppliedDiscounts, "AppliedDiscounts") == EnumSaveState.UNCHANGED
                ? retVal : EnumSaveState.UPDATED);

			return retVal;
		}

        /// <summary>
		/// Ziskani platneho cisla objednavky
		/// </summary>
		/// <returns></returns>
		private string GetDocumentNumber(out int Counter)
		{
			// The counter comes from spGetLastOrderCounter, queried with the number type, the
			// reset date, the session's account and this order's key.
			OrderNumberConstructor nOrder = _BusinessCore.OrderNumber;
			DateTime lastOrdDate = nOrder.GetNumericArrayResetDate();
			OrderNumberType orderState = nOrder.GetOrderNumberType();

			int orderId = 0;

            SqlParameter[] pars = new SqlParameter[4];
            pars[0] = new SqlParameter("@OrderType", (int)orderState);
            pars[1] = new SqlParameter("@LastDate", lastOrdDate);
            pars[2] = new SqlParameter("@AccountID", _BusinessCore.UserSession.IDAccount);
            pars[3] = new SqlParameter("@newOrder", Attributes.GetPrimaryKey());

            object res = _BusinessCore.DBEngineMod.ExecuteScalar("spGetLastOrderCounter",
                    CommandType.StoredProcedure, "spGetLastOrderCounter", pars);
			// A null result is treated as counter 0.
			if (res != null)
				orderId = Convert.ToInt32(res);

			// The next counter is the last one plus one. For example a stored 41 gives counter 42,
			// which the number constructor formats together with the session account ID.
			orderId++;
			Counter = orderId;
			return nOrder.GetOrderNumber(orderId, _BusinessCore.UserSession.IDAccount);
        }
		#endregion save load operations

		#region special

		/// <summary>
		/// prepares objects to be updated
		/// </summary>
		public override void PrepareForUpdate()
		{
			// Prepares the loaded addresses together with the order itself.
			base.PrepareForUpdate();
			if(_DeliveryAddress != null)
				_DeliveryAddress.PrepareForUpdate();
			if(_InvoiceAddress != null)
				_InvoiceAddress.PrepareForUpdate();
		}

        /// <summary>
		/// generuje cislo objednavky podle masky 
		/// </summary>
		/// <param name="Masc"></param>
		/// <param name="idaccount"></param>
		public void GenerateDocumentNumber(string Masc, int idaccount)
		{
			// The account ID is zero-padded to five digits, for example 42 becomes "00042".
			string s = idaccount.ToString();
			s = s.PadLeft(5,'0');
			// In the mask, {0} is replaced by the literal text "{0}", {1} by the padded account ID
			// and {2} by today's date as yyyyMMdd. For example the mask "N{1}-{2}" with account 42
			// gives "N00042-" followed by the eight date digits.
			DocumentNumber = string.Format(Masc, "{0}", s, System.DateTime.Now.ToString("yyyyMMdd"));
		}

        
     
		#endregion special

		#region accessors
        

		public bool IsRevocable
		{
			get
			{
				// Revocable only before CancelPossibleTill and only while the inner state is none
				// of the listed states.
				bool rslt = (DateTime.Now < CancelPossibleTill);
				if (rslt)
				{
					rslt = (InnerOrderState != (Int16)EnumOrderState.FINISHED 
						&& InnerOrderState != (Int16)EnumOrderState.PARTIALLY_EXECUTED 
						&& InnerOrderState != (Int16)EnumOrderState.REACTION
						&& InnerOrderState != (Int16)EnumOrderState.SHIPPED
						&& InnerOrderState != (Int16)EnumOrderState.SUCCESSFULLY_DELIVERED
						&& InnerOrderState != (Int16)EnumOrderState.RETURNED_COMPLAINT
						&& InnerOrderState != (Int16)EnumOrderState.RETURNED_TRIALPERIOD
						&& InnerOrderState != (Int16)EnumOrderState.UNDELIVERED
						);
				}
				return rslt;
			}

		}

		/// <summary>
		/// Prejde na dobirku, nebo nastavi cenu na nulu
        /// CustomerPriceAndPaymentWithVAT nevraci platbu, protoze ta uz muze 
        /// (byt false ne vsde ... viz Volume.Order.SearchMethods.FilterOrdersByDisplayStatus)
        /// mit jeden z API statusu. To se kontroluje podle SelectedPaymentMethod.PaymentMethod.PaymentType
		/// </summary>
		public double CODPrice
		{
			get
			{
                // Non-zero only when the selected payment is of the ONDELIVERY type or has
                // UniqueID "PAY_CASHONDELIVERY". The amount is then the merchant price including
                // payment, without VAT.
                if (SelectedPaymentMethod != null &&
                        SelectedPaymentMethod.PaymentMethod != null)
                { 
                    if (SelectedPaymentMethod.PaymentMethod.PaymentType == (int)EnumPaymentType.ONDELIVERY ||
                        SelectedPaymentMethod.PaymentMethod.UniqueID == "PAY_CASHONDELIVERY")
                    {
                        return MerchantPriceAndPayment;
                    }
                }
				return 0;
			}
		}


		/// <summary>
		/// Prejde na dobirku, nebo nastavi cenu na nulu
        /// CustomerPriceAndPaymentWithVAT nevraci platbu, protoze ta uz muze 
        /// (byt false ne vsde ... viz Volume.Order.SearchMethods.FilterOrdersByDisplayStatus)
        /// mit jeden z API statusu. To se kontroluje podle SelectedPaymentMethod.PaymentMethod.PaymentType
		/// </summary>
		public double CODPriceWithVat
		{
			get
			{
                // Same rule as CODPrice, but the amount returned includes VAT.
                if (SelectedPaymentMethod != null &&
                        SelectedPaymentMethod.PaymentMethod != null)
                {
                    if (SelectedPaymentMethod.PaymentMethod.PaymentType == (int)EnumPaymentType.ONDELIVERY ||
                        SelectedPaymentMethod.PaymentMethod.UniqueID == "PAY_CASHONDELIVERY")
                    {
                        return MerchantPriceAndPaymentWithVAT;
                    }
                }
				return 0;
			}
		}

		public OrderPaymentMethod SelectedPaymentMethod
		{
			get
			{
				// The current payment is the first entry that is neither refused nor an additional
				// payment. The order back-reference is set on it before returning.
				for(int i = 0; i < OrderPaymentMethods.Count; i++)
				{
					OrderPaymentMethod orderPaymentMethod = OrderPaymentMethods[i];
					if(!orderPaymentMethod.Refused && !orderPaymentMethod.AdditionalPayment)
					{
						OrderPaymentMethod result = OrderPaymentMethods[i];
						result.Order = this;
						return result;
					}
				}

				// pokud zaklad neexistuje, musime najit posledni vybranou customerem platbu, mela by to byt nejnovejsi
				for (int i = OrderPaymentMethods.Count - 1; i >= 0; i--)
				{
					OrderPaymentMethod orderPaymentMethod = OrderPaymentMethods[i];
					if (orderPaymentMethod.IssuedByCustomer)
					{
						orderPaymentMethod.Order = this;
						return orderPaymentMethod;
					}
				}

				return null;
			}
			set
			{
				// A null value is ignored. An entry with the same UniqueID is not replaced, so the
				// value is added only when no such entry exists yet.
				if(value != null)
				{
					OrderPaymentMethod orderPaymentMethod = OrderPaymentMethods.FindByUniqueID(value.UniqueID) as OrderPaymentMethod;

					if(orderPaymentMethod == null)
					{
						value.Order = this;
						OrderPaymentMethods.Add(value);
					}
				}
			}
		}

        /// <summary>
        /// Abychom nemuseli verzovat zaznam, tak do novych zaznamu dame
        /// vsechny dalsi transakce - tedy jen jedna musi byt 'accepted'
        /// </summary>
        public OrderPaymentMethodCollection AdditionalPayments
		{
			get
			{
                if (_AdditionalPayments == null)
                {
                    // A manually filled collection with the non-refused additional payments, built
                    // once and kept.
                    OrderPaymentMethodCollection payments = new OrderPaymentMethodCollection(_BusinessCore, "AdditionalPayments", this);
                    payments.ManuallyFilled = true;

                    // Turns off caching on the main payment collection as a side effect of
                    // building this list.
                    OrderPaymentMethods.CacheEnabled = false;

                    for (int i = 0; i < OrderPaymentMethods.Count; i++)
                    {
                        OrderPaymentMethod orderPaymentMethod = OrderPaymentMethods[i];
                        if (!orderPaymentMethod.Refused && orderPaymentMethod.AdditionalPayment)
                            payments.Add(orderPaymentMethod);
                    }
                    _AdditionalPayments = payments;
                }
                return _AdditionalPayments;
            }
        }

      	public int IDFirstAdditionalPayment
		{
			get
			{
				// Returns int.MinValue when there are no additional payments.
				if(AdditionalPayments.Count > 0)
					return AdditionalPayments[0].IDOrderPaymentMethod;
				else
					return int.MinValue;
			}
		}

		public int AdditionalPaymentsCount
		{
			get
			{
				return AdditionalPayments.Count;
			}
		}

		public OrderPaymentMethod FirstAdditionalPayment
		{
			get
			{
				if(AdditionalPayments.Count > 0)
					return AdditionalPayments[0];
				else
					return null;
			}
		}

		public OrderDeliveryMethod SelectedDeliveryMethod
		{
			get
			{
				// The first delivery entry that is not cancelled, with its order back-reference
				// set. Returns null when every entry is cancelled or there are none.
				for(int i = 0; i < OrderDeliveryMethods.Count; i++)
				{
					if(!OrderDeliveryMethods[i].DeliveryCancelled)
					{
						OrderDeliveryMethod result = OrderDeliveryMethods[i];
						result.Order = this;
						return result;
					}
				}
				return null;
			}
			set
			{
				// Same rules as the SelectedPaymentMethod setter: null is ignored, and an entry
				// with the same UniqueID is not added twice.
				if (value != null)
				{
					OrderDeliveryMethod orderDeliveryMethod = OrderDeliveryMethods.FindByUniqueID(value.UniqueID) as OrderDeliveryMethod;

					if(orderDeliveryMethod == null)
					{
						value.Order = this;
						OrderDeliveryMethods.Add(value);
					}
				}
			}
		}

		public bool IsEETTransferRecord
		{
			get
			{
				return EETTransferRecords.Count > 0;
			}
		}

		public EetTransferRecord LastEETTransferRecord
		{
			get
	        {
				// Takes the last entry, which is the newest because the collection is ordered by
				// DateCreated.
				if(EETTransferRecords.Count > 0)
				{
					return EETTransferRecords[EETTransferRecords.Count - 1];
                }
                else
                    return null;
            }
		}

        /// <summary>
        /// Useful in cycles
        /// </summary>
        public void RefreshEETTransferRecords()
        {
            // Dropping the cache makes the next EETTransferRecords read query the database again.
            _EETTransferRecords = null;
        }

		[ExchangeAttrs(true, "Order")]
		public EetTransferRecordCollection EETTransferRecords
		{
			get
			{
				// Created on first access with ordering by DateCreated, which
				// LastEETTransferRecord relies on.
				if (_EETTransferRecords == null)
				{
					_EETTransferRecords = new EetTransferRecordCollectionForOrder(_BusinessCore, "TransferRecordsForOrder", this);
					Ordering ordering = new Ordering(_BusinessCore.Config.GetConstraint("DateCreated"));
					_EETTransferRecords.DynamicSql.Ordering.Add(ordering);
				}
				return _EETTransferRecords;
			}
		}

        /// <summary>
        /// Derives avaible order states from the OrderState property.
        /// </summary>
        /// <returns>Array of Enumerated order states</returns>
        public EnumOrderState[] AvalaibleOrderStates()
        {
			// Maps the numeric InnerOrderState to the states that may follow it, using the codes
			// in the case labels. For example inner state 7 gives PARTIALLY_EXECUTED and FINISHED.
			ArrayList result = new ArrayList();

                EnumOrderState state = 0;

				switch(InnerOrderState)
				{
					case 1: //objednavka prijata
						state = EnumOrderState.ACCEPTED;
						result.Add(state);
						state = EnumOrderState.PROCESSING;
						result.Add(state);
						state = EnumOrderState.SHIPPED;
						result.Add(state);
						state = EnumOrderState.CANCELLED;
						result.Add(state);
						state = EnumOrderState.UNEXECUTABLE;
						result.Add(state);
						state = EnumOrderState.PARTIALLY_EXECUTED;
						result.Add(state);
						state = EnumOrderState.FINISHED;
						result.Add(state);
						state = EnumOrderState.REACTION;
						result.Add(state);
						break;
                    case 9: //obj zpracovana
                        state = EnumOrderState.ACCEPTED;
                        result.Add(state);
                        state = EnumOrderState.PROCESSING;
                        result.Add(state);
                        state = EnumOrderState.SHIPPED;
                        result.Add(state);
                        state = EnumOrderState.CANCELLED;
                        result.Add(state);
                        state = EnumOrderState.UNEXECUTABLE;
                        result.Add(state);
                        state = EnumOrderState.PARTIALLY_EXECUTED;
                        result.Add(state);
                        state = EnumOrderState.FINISHED;
                        result.Add(state);
                        break;
                    case 2: //Objednavka vyrizena
						state = EnumOrderState.PROCESSING;
						result.Add(state);
						state = EnumOrderState.SHIPPED;
						result.Add(state);
						state = EnumOrderState.CANCELLED;
						result.Add(state);
						state = EnumOrderState.UNEXECUTABLE;
						result.Add(state);
						state = EnumOrderState.PARTIALLY_EXECUTED;
						result.Add(state);
						state = EnumOrderState.FINISHED;
						result.Add(state);
						state = EnumOrderState.REACTION;
						result.Add(state);
						break;
					case 5: //Objednavka expedovana
						state = EnumOrderState.SHIPPED;
						result.Add(state);
						state = EnumOrderState.CANCELLED;
						result.Add(state);
						state = EnumOrderState.UNEXECUTABLE;
						result.Add(state);
						state = EnumOrderState.PARTIALLY_EXECUTED;
						result.Add(state);
						state = EnumOrderState.FINISHED;
						result.Add(state);
						state = EnumOrderState.REACTION;
						result.Add(state);
						break;
					case 7: //Objednavka neuplne vyrizena
						state = EnumOrderState.PARTIALLY_EXECUTED;
						result.Add(state);
						state = EnumOrderState.FINISHED;
						result.Add(state);
						break;
					//Stornovana objednavka
					case 4:
						// Codes 4 and 3, and any code not listed, give an empty array.
						break;
					case 8: //Dorucena objednavka
						state = EnumOrderState.SUCCESSFULLY_DELIVERED;
						result.Add(state);
						state = EnumOrderState.UNDELIVERED;
						result.Add(state);
						state = EnumOrderState.RETURNED_TRIALPERIOD;
						result.Add(state);
						state = EnumOrderState.RETURNED_COMPLAINT;
						result.Add(state);
						break;
					case 3: //Neuspesne dorucena objednavka
						break;
					case 6: //Objednavka uspesne vyrizena
						state = EnumOrderState.FINISHED;
						result.Add(state);
						state = EnumOrderState.REACTION;
						result.Add(state);
						break;
                    case 11: //Objednavka vyexportovana
                        state = EnumOrderState.FINISHED;
                        result.Add(state);
                        state = EnumOrderState.SUCCESSFULLY_DELIVERED;
                        result.Add(state);
                        break;
                    case 10: //Objednavka vratka na zaklade reklamace
						state = EnumOrderState.RETURNED_TRIALPERIOD;
						result.Add(state);
						state = EnumOrderState.RETURNED_COMPLAINT;
						result.Add(state);
						break;

				}

            return (EnumOrderState[])result.ToArray(typeof(EnumOrderState));
        }

		#region Order Payment State

		/// <summary>
		/// Znovu provedeni platby - v pripade stazene objednavky je vzdy povoleno.
		/// </summary>
		public bool PaymentRepeatEnabled
		{
			get
			{
				// True when the selected payment is INPROGRESS, CHARGED, NotLogged or
				// NOT_AVAILABLE. It assumes the order has a selected payment method.
				return !(SelectedPaymentMethod.PaymentState != (int)EnumPaymentState.INPROGRESS 
					&& SelectedPaymentMethod.PaymentState != (int)EnumPaymentState.CHARGED
					&& SelectedPaymentMethod.PaymentState != (int)EnumPaymentState.NotLogged
					) || SelectedPaymentMethod.PaymentState == (int)EnumPaymentState.NOT_AVAILABLE;
			}
		}

		#endregion Order Payment State

		#region collection dependant properties
		

		/// <summary>
		/// Druh dopravy v kterem se odhlaska pin a dvojite ID oddelene symbolem ##$#
		/// </summary>
		public string DeliveryTextCode
		{
			get
			{
				// Encoded as NameForMerch, "##$#", UniqueID.
				if(SelectedDeliveryMethod != null)
					return  SelectedDeliveryMethod.NameForMerch + "##$#" + SelectedDeliveryMethod.UniqueID; 
				else 
					return string.Empty;
			}
			set
			{
				// Assigning the current value does nothing. Any other value first marks the
				// current delivery as cancelled.
				if(DeliveryTextCode != value)
				{
					if(SelectedDeliveryMethod != null)
						SelectedDeliveryMethod.DeliveryCancelled = true;
					string[] delimiter = new string[]{"##$#"};
					string[] parsed = value.Split(delimiter, StringSplitOptions.None);

					// Needs at least three parts: part 0 is the name, part 1 the delivery method's
					// UniqueID and part 2 the rest of the external ID. For example
					// "Post##$#DM_POST##$#7" adds an entry named Post with external ID
					// "DM_POST##$#7".
					if(parsed.Length >= 3)
					{
						string id = parsed[2];

						DeliveryMethod deliveryMethod = null;
						DeliveryMethodCollection deliveryMethods = _BusinessCore.GetDeliveryMethods(false);
						//fastfind by key

						for(int i = 0; i < deliveryMethods.Count; i++)
						{
							// The delivery method is matched case-insensitively by UniqueID. With
							// no match the new entry is built with a null method.
							if(deliveryMethods[i].UniqueID.ToLower() == parsed[1].ToLower())
							{
								deliveryMethod = deliveryMethods[i];
								break;
							}
						}

						// The new entry becomes the selected delivery because the previous one was
						// cancelled.
						OrderDeliveryMethod odm = new OrderDeliveryMethod(_BusinessCore, this, deliveryMethod);
						odm.PrefillValues();
						odm.PrepareForUpdate();
						odm.ISObject.ExternalID = parsed[1] + "##$#" + parsed[2];
						odm.NameForMerch = parsed[0];
						odm.TextID = parsed[0];
						odm.NameForCust = parsed[0];
						OrderDeliveryMethods.Add(odm);
					}
				}
			}
		}

		/// <summary>
		/// Payment inner state
		/// </summary>
		public short PaymentInnerState
		{
			get
			{
				// The payment state properties below return 0 when no payment is selected, and
				// their setters do nothing in that case.
				return SelectedPaymentMethod != null ? SelectedPaymentMethod.InnerPaymentState : (short)0;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.InnerPaymentState = value;
			}
		}

		public short PaymentState
		{
			get
			{
				return SelectedPaymentMethod != null ? SelectedPaymentMethod.PaymentState : (short)0;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.PaymentState = value;
			}
		}

		public EnumPaymentState? PaymentStateEnum
		{
            get
            {
                // Returns null rather than a default state when no payment is selected.
                if (SelectedPaymentMethod != null)
                    return (EnumPaymentState)SelectedPaymentMethod.PaymentState;
                else
                    return null;
            }
		}

		/// <summary>
		/// Bez DPH
		/// </summary>
		public double PaymentFee
		{
			get
			{
				return SelectedPaymentMethod != null ? SelectedPaymentMethod.Fee : 0.0;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.Fee = value;
			}
		}

        /// <summary>
		/// S DPH
		/// </summary>
		public double PaymentFeeWithVat
		{
			get
			{
				return SelectedPaymentMethod != null ? SelectedPaymentMethod.FeeWithVAT : 0.0;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.FeeWithVAT = value;
			}
		}

        /// <summary>
        ///  VAT rate
        /// </summary>
        public double PaymentFeeVat
        {
            get
            {
                return SelectedPaymentMethod != null ? SelectedPaymentMethod.VATRate : 0.0;
            }
            set
            {
                if (SelectedPaymentMethod != null)
                    SelectedPaymentMethod.VATRate = value;
            }
        }

		public DateTime PaymentAcceptedOn
		{
			get
			{
				// Returns the database null date when no payment is selected.
				return SelectedPaymentMethod != null ? SelectedPaymentMethod.PaymentAcceptedOn : DBEngine.DATETIME_NULL_VALUE;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.PaymentAcceptedOn = value;
			}
		}
		
		public bool IsPaymentAccepted
		{
			get
			{
				if(SelectedPaymentMethod != null)
				{
					// False when no payment is selected.
					return SelectedPaymentMethod.IsAccepted;
				}
				return false;
			}
		}

		public bool IsAnyAdditionalPaymentAccepted
		{
			get
			{
				// True as soon as one additional payment is accepted.
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if(op.IsAccepted)
						return true;
				}
				return false;
			}
		}

		public double AdditionalPaymentsUnpaidSum
		{
			get
			{
                // Sums the amounts of additional payments that are neither refused nor accepted.
                // For example open payments of 100 and 50 give 150.
                double res = 0;
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if(!op.Refused && !op.IsAccepted)
						res += op.PaidAmount;
				}
				return res;
			}
		}
 
		public double AdditionalPaymentsPaidSum
		{
			get
			{
                // Sums the amounts of accepted, non-refused additional payments.
                double res = 0;
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if (!op.Refused && op.IsAccepted)
						res += op.PaidAmount;
				}
				return res;
			}
		}

		public double AdditionalPaymentsPaidUnfinishedSum
		{
			get
			{
                // Accepted payments that are still marked as not finished.
                double res = 0;
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if (!op.Refused && op.IsAccepted && op.IsPaymentAcceptedButNotFinished)
						res += op.PaidAmount;
				}
				return res;
			}
		}

		public double AdditionalPaymentsPaidAndFinishedSum
		{
			get
			{
                // Accepted payments that are finished; together with the previous sum this makes
                // up AdditionalPaymentsPaidSum.
                double res = 0;
				for (int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if (!op.Refused && op.IsAccepted && !op.IsPaymentAcceptedButNotFinished)
						res += op.PaidAmount;
				}
				return res;
			}
		}

		public int AdditionalPaymentsAcceptedCount
		{
			get
			{
                // Counts accepted additional payments, including refused ones.
                int res = 0;
				for (int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if (op.IsAccepted)
						res++;
				}
				return res;
			}
		}

		public bool IsAllAdditionalPaymentAccepted
		{
			get
			{
				// Also true when there are no additional payments at all.
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if(!op.IsAccepted)
						return false;
				}
				return true;
			}
		}

		public bool IsAnyAdditionalPaymentIssued
		{
			get
			{
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if(op.IsIssued)
						return true;
				}
				return false;
			}
		}

		public bool IsAnyAdditionalPaymentUncertain
		{
			get
			{
				// A payment counts as uncertain when it was issued but has neither failed nor been
				// accepted.
				for(int i = 0; i < AdditionalPayments.Count; i++)
				{
					OrderPaymentMethod op = AdditionalPayments[i];
					if(op.IsIssued && !op.IsFailed && !op.IsAccepted)
						return true;
				}
				return false;
			}
		}

		public string PaymentVarSymbol
		{
			get
			{
                // Returns an empty string when no payment is selected.
                if (SelectedPaymentMethod != null)
                { 
				    return SelectedPaymentMethod.VarSymbol;
                }
				return string.Empty;
			}
			set
			{
				if(SelectedPaymentMethod != null)
					SelectedPaymentMethod.VarSymbol = value;
			}
		}

		/// <summary>
		/// Payment Method Name
		/// </summary>
		public string PaymentTextCode
		{
			get
			{
				// Returns the selected payment's UniqueID, or an empty string.
				if(SelectedPaymentMethod != null)
					return SelectedPaymentMethod.UniqueID; 
				else
					return string.Empty;
			}
			set
			{
				//ExternalID+##$#+TextID
				string[] delimiter = new string[]{"##$#"};
				// Expects at least two parts separated by "##$#". Values with fewer parts are
				// ignored.
				string[] parsed = value.Split(delimiter, StringSplitOptions.None);

				if(parsed.Length >= 2)
				{
					// The comparison with the current code uses part 1 after it has been passed
					// through RemoveDiacritics, and ignores case.
					string id = StaticFunctions.RemoveDiacritics(parsed[1]);
					if(PaymentTextCode.ToLower() != (parsed[0] + "##$#" + id).ToLower())
					{
						// A real change first marks the current payment as refused, so
						// SelectedPaymentMethod moves on to the new entry.
						if(SelectedPaymentMethod != null)
							SelectedPaymentMethod.Refused = true;

						PaymentMethodCollection paymentMethods = _BusinessCore.GetPayments(false);
						PaymentMethod PayMeth = null;
						//find payment method
						for(int i = 0; i < paymentMethods.Count; i++)
						{
							// The payment method is matched case-insensitively by UniqueID, using
							// part 1 as given.
							if(paymentMethods[i].UniqueID.ToLower() == parsed[1].ToLower())
							{
								PayMeth = paymentMethods[i];
								break;
							}
						}
						OrderPaymentMethod opm = new OrderPaymentMethod(_BusinessCore, this, PayMeth);
						opm.PrepareForUpdate();
						opm.ISObject.ExternalID = parsed[0] + "##$#" + id;
						// Without a matching method the raw part 1 becomes the name. The issue
						// date is set to the order's creation date.
						opm.NameForCust = PayMeth == null ? parsed[1] : PayMeth.Name;
						opm.NameForMerch = opm.NameForCust;
						opm.ISObject.TextID = parsed[1];
						opm.PaymentIssuedOn = CreatedOn;
                        OrderPaymentMethods.Add(opm);
					}
				}
			}
		}

		#endregion collection dependant properties


		#region Post & PAck

		#region postovne

		/// <summary>
		/// Cena postovneho
		/// </summary>
		public double PostagePrice
		{
			get
			{
				// The postage and packing properties below return 0.0 when no delivery is
				// selected, and their setters do nothing in that case.
				return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PostagePrice : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PostagePrice = value;
			}
		}

        /// <summary>
		/// Cena postovneho s DPH
		/// </summary>
		public double PostagePriceWithVat
		{
			get
			{
				return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PostagePriceWithVAT : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PostagePriceWithVAT = value;
			}
		}

		/// <summary>
		/// vat rate 
		/// </summary>
		public double PostageVat
		{
			get
			{
                return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PostageVATRate : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PostageVATRate = value;
			}
		}


		#endregion postovne

		#region zabaleni

		/// <summary>
		/// Cena za zapakovani
		/// </summary>
		public double PackingPrice
		{
			get
			{
				return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PackingPrice : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PackingPrice = value;
			}
		}

		/// <summary>
		/// Cena za zapakovani s DPH
		/// </summary>
		public double PackingPriceWithVat
		{
			get
			{
                return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PackingPriceWithVAT : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PackingPriceWithVAT = value;
			}
		}


		/// <summary>
		/// vat rate 
		/// </summary>
		public double PackingVat
		{
			get
			{
                return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.PackingVATRate : 0.0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.PackingVATRate = value;
			}
		}


		#endregion zabaleni

		#region doprava API

		public short DeliveryState
		{
			get
			{
				// Returns 0 when no delivery is selected.
				return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.DeliveryState : (short)0;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.DeliveryState = value;
			}
		}

		/// <summary>
		/// Kod doporucene zasilky neboli barkod
		/// </summary>
		public string ShippingCode
		{
			get
			{
				// Returns an empty string when no delivery is selected. GetTrackingUrl and
				// LogUpdatedShippingCode read this value.
				return SelectedDeliveryMethod != null ? SelectedDeliveryMethod.ShippingCode : string.Empty;
			}
			set
			{
				if(SelectedDeliveryMethod != null)
					SelectedDeliveryMethod.ShippingCode = value;
			}
		}


		#endregion doprava API  
		#endregion Post & PAck

		#region prodavaji se cislici

		/// <summary>
		/// The extra-pay properties return sums read from the parsed ExtraPayXml, without and with
		/// VAT. They are virtual, so subclasses may replace them.
		/// </summary>
		public virtual double SettlingExtraPay
		{
			get
			{
				return ExtraPayXml.Sum_101;
			}
		}

		public virtual double SettlingExtraPayWithVat
		{
			get
			{
				return ExtraPayXml.SumWithVat_101;
			}
		}

		public virtual double AuthorExtraPay
		{
			get
			{
				return ExtraPayXml.Sum_102;
			}
		}

		public virtual double AuthorExtraPayWithVat
		{
			get
			{
				return ExtraPayXml.SumWithVat_102;
			}
		}

		public virtual double UserExtraPay1
		{
			get
			{
				return ExtraPayXml.Sum_103;
			}
		}

		public virtual double UserExtraPayWithVat1
		{
			get
			{
				return ExtraPayXml.SumWithVat_103;
			}
		}

		public virtual double UserExtraPay2
		{
			get
			{
				return ExtraPayXml.Sum_104;
			}
		}

		public virtual double UserExtraPayWithVat2
		{
			get
			{
				return ExtraPayXml.SumWithVat_104;
			}
		}

		public virtual double UserExtraPay3
		{
			get
			{
				return ExtraPayXml.Sum_105;
			}
		}

		public virtual double UserExtraPayWithVat3
		{
			get
			{
				return ExtraPayXml.SumWithVat_105;
			}
		}

		/// <summary>
		/// The total over all extra-pay entries, without VAT.
		/// </summary>
		public virtual double TotalExtraPay
		{
			get
			{
				return ExtraPayXml.Sum; 
			}
		}

		public virtual double TotalExtraPayWithVat
		{
			get
			{
				return ExtraPayXml.SumWithVat; 
			}
		}

        #endregion prodavaji se cislici

        #region URL resolve

		public string GetTrackingUrl()
		{
			string url = string.Empty;
			// A tracking URL needs a selected delivery with a delivery method and a non-empty
			// shipping code.
			if (SelectedDeliveryMethod != null && SelectedDeliveryMethod.DeliveryMethod != null && !string.IsNullOrEmpty(ShippingCode))
			{
				url = SelectedDeliveryMethod.DeliveryMethod.GetTrackingUrl();
				if (!string.IsNullOrEmpty(url))
				{
					// The method's template gets the shipping code in place of {0}. An empty
					// template gives an empty result.
					url = string.Format(url, ShippingCode);
				}
			}

			return url;
        }			

        #endregion

		#region access page

		/// <summary>
		/// Returns access code.
		/// </summary>
		public string AccessCode
		{
			get
			{
                // Recomputed on every read, so changing the document number, UniqueID or contact
                // email changes the code.
                return getAccessCode();
			}
		}

		#endregion access page


        /// <summary>
        /// Sum of weights of ordered products
        /// </summary>
        public double Weight
        {
            get
            {
                double sum = 0;
                try
                {
                    // Sums the weight of every item. Any exception returns int.MinValue as the
                    // marker for an unknown weight.
                    for (int i = 0; i < OrderedProducts.Count; i++)
                    {
                        sum += OrderedProducts[i].Weight;
                    }
                    return sum;
                }
                catch (Exception e)
                {
                    return int.MinValue;
                }

            }
        }

		// obsahuje el. zbozi
        public bool ContainsElectronicGoods
        {
            get
            {
                try
                {
                    // True on the first electronic item. Any exception gives false.
                    for (int i = 0; i < OrderedProducts.Count; i++)
                    {
						if (OrderedProducts[i].Product != null && OrderedProducts[i].Product.Kind == (int)EnumProductKind.ELECTRONIC_GOOD)
							return true;
                    }
                    return false;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
        }

		//obsahuje el. zbozi
		public bool HasElectronicGoods
		{
			get
			{
				return ContainsElectronicGoods;
			}
		}

		//obsahuje jine nez el.zbozi
		public bool HasNonElectronicGoods
		{
			get
			{
				// True as soon as one item's product is not electronic goods.
				for (int i = 0; i < OrderedProducts.Count; i++)
				{
					if (OrderedProducts[i].Product.Kind != (int)EnumProductKind.ELECTRONIC_GOOD)
						return true;
				}

				return false;
			}
		}


		public bool HasService
		{
			get
			{
				// True as soon as one item's product is a service.
				for (int i = 0; i < OrderedProducts.Count; i++)
				{
					if (OrderedProducts[i].Product.Kind == (int)EnumProductKind.SERVICE)
						return true;
				}
				return false;
			}
		}

        #region ordered references
        OrderedURLReferenceCollection _OrderedURLReferences ;
        public OrderedURLReferenceCollection OrderedURLReferences
        {
            get
            {
                // Created on first access and bound to this order.
                if (_OrderedURLReferences == null)
                    _OrderedURLReferences = new OrderedURLReferenceCollectionForOrder(_BusinessCore, "OrderedURLReferences", this);
                return _OrderedURLReferences;
            }
        }

        #endregion ordered references

        #endregion accessors

        #region internal methods

        /// <summary>
        /// udela z objektu hash pro antihack
        /// Hash string je vypocitan z danych
        /// Jsou vybrany dane informace, abychom mohli sami vypocitat hash
        /// Z takto vypocitaneho hashe zjistit najednou, jestli izmena probehle, tim ze se vytvori novy hashcode a porovnava se.
        /// </summary>
        internal static string getHashStr(string value)
        {
            // Computes the MD5 of the UTF-8 bytes. BitConverter writes the bytes as upper-case hex
            // pairs separated by dashes, and removing the dashes leaves 32 characters.
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(value);
                byte[] hash = md5.ComputeHash(inputBytes);
                return BitConverter.ToString(hash).Replace("-", ""); 
            }
        }
        #endregion methods

        #region private methods

        /// <summary>
		/// Returns access code.
		/// </summary>
		private string getAccessCode()
		{
            // The email comes from the delivery address, then from the invoice address. If neither
            // has one, AcceptedOn in invariant culture stands in.
            string email = string.Empty;
            if(DeliveryAddress != null &&
                    !string.IsNullOrEmpty(DeliveryAddress.Email))
                email = DeliveryAddress.Email;
            else if(InvoiceAddress != null &&
                    !string.IsNullOrEmpty(InvoiceAddress.Email))            
                email = InvoiceAddress.Email; 
            if(string.IsNullOrEmpty(email))
                email = AcceptedOn.ToString(CultureInfo.InvariantCulture);

			// The hashed text joins document number, UniqueID and email with "|".
			string text = DocumentNumber + "|" + UniqueID + "|" + email; //postovni, fakturacni, objednavatel
			string code = getHashStr(text);
			// The 32-character hash is cut to 8 characters, taken from the second character
			// onward.
			if (code.Length > 8)
				code = code.Substring(1, 8);

			return code;
		}

        /// <summary>
        /// Vraci jen cisla, odfiltrovava veskere pripadne ne-cisla, pouze pokud je string not null.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string onlyNumbers(string value)
        {
            // Keeps only characters that char.IsDigit accepts. A null or empty input is returned
            // as it is.
            string result = string.Empty;
            if (string.IsNullOrEmpty(value))
                return value;

            for (int i = 0; i < value.Length; i++)
            {
                char chr = value[i];
                if (char.IsDigit(chr))
                    result += chr.ToString();
            }
            return result; 
        }

		/// <summary>
		/// Cena, ktera prislusi zadanemu VAT rate v maine rate
		/// </summary>
		/// <param name="idVatRate"></param>
		/// <returns></returns>
		public double GetPriceSumWithoutVATForVATRate(int idVatRate)
		{
			// Returns 0 for a merchant who is not a tax payer. Otherwise it adds up everything
			// taxed at this rate, with VAT, and removes the VAT at the end.
			double value = 0;
			if (!_BusinessCore.PriceModule.IAmTaxPayer)
				return 0;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				//elektronicke zbozi bez dane ma 0.0 hodnotu VatRate
                if (op.VATRate != null && op.VATRate.IDVATRate == idVatRate)
				{
					// Only items whose VAT rate has this ID count. Items without a VAT rate are
					// skipped.
					value += op.AllPiecesPriceWithVAT;
				}
			}

			//snizime tuhle cenu o slevu
            if (!double.IsNaN(OrderDiscountProcentual))
            {
                // Applies the order-level discount fraction. For example items of 1210 with a
                // fraction of 0.1 give 1089. A NaN fraction is skipped.
                double disc = OrderDiscountProcentual;
				value *= (1.0 - disc);
			}
			//na zaver odpocitame vat a vratim hodnotu
			double rate = getVATRateValue(idVatRate);

			//extra poplatky : 
			Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist extraPays = ExtraPayXml;
			if (extraPays != null)
			{
				for (int idx = 0; idx < extraPays.Count; idx++)
				{
					Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = extraPays[idx];
					// Extra pays and packing have no stored rate, so their rate is derived from
					// the net/gross pair and matched within one percentage point.
					double vatRateOfPrice = getRateOfPrice(ep.Value, ep.ValueWithVat);
					if (compareRateValue(rate, vatRateOfPrice) == 0)
					{
						value += ep.ValueForAmountWithVat;
					}
				}
			}

			// packing price
			double packingVatRateOfPrice = getRateOfPrice(PackingPrice, PackingPriceWithVat);
			if (compareRateValue(rate, packingVatRateOfPrice) == 0)
			{
				value += PackingPriceWithVat;
			}

			//postage
			double postageVatRateOfPrice = PostageVat;
			if (compareRateValue(rate, postageVatRateOfPrice) == 0)
				value += PostagePriceWithVat;

			// payment Fee
			double paymentVatRateOfPrice = PaymentFeeVat;
			if(compareRateValue(rate, paymentVatRateOfPrice) == 0)
				value += PaymentFeeWithVat;

			// Removes VAT at the end. For example 1089 plus postage 121, both at 21%, gives 1210,
			// and 1210 / 1.21 = 1000.
			value /= (1.0 + rate / 100.0);

			return value;
		}

		/// <summary>
		/// Cena, ktera prislusi zadanym VAT rates v minimal vat - vstupuje idVatRate a vraci {rateValue}
		/// 19% -> 1
		/// 20% -> 1
		/// </summary>
		/// <param name="idVatRates"></param>
		/// <param name="rateValue"></param>
		/// <returns></returns>
		public double GetPriceSumWithoutVATForVATRates(int[] idVatRates, double rateValue)
		{
			// Like GetPriceSumWithoutVATForVATRate, but for a set of rate IDs that the caller
			// treats as one rate value.
			double value = 0;
			if (!_BusinessCore.PriceModule.IAmTaxPayer)
				return 0;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				//elektronicke zbozi bez dane ma 0.0 hodnotu VatRate
				if (op.VATRate != null && Array.IndexOf<int>(idVatRates, op.VATRate.IDVATRate) != -1)
				{
					value += op.AllPiecesPriceWithVAT;
				}
			}

			//snizime tuhle cenu o slevu
			if (!double.IsNaN(OrderDiscountProcentual))
			{
				double disc = OrderDiscountProcentual;
				value *= (1.0 - disc);
			}
			//na zaver odpocitame vat a vratim hodnotu
			double rate = rateValue;

			// pokud ano, pokud zadavane vat usporne s vat rate produktu v rate - tak je to v rate, ostatni musi zkoumat
			if (idVatRates.Length > 0)
			{
				// Extra pays are matched against the rate of the first ID. rateValue is used only
				// when the array is empty.
				rate = getVATRateValue(idVatRates[0]);
			}

			//extra poplatky : 
			Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist extraPays = ExtraPayXml;
			if (extraPays != null)
			{
				for (int idx = 0; idx < extraPays.Count; idx++)
				{
					Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = extraPays[idx];
					double vatRateOfPrice = getRateOfPrice(ep.Value, ep.ValueWithVat);
					if (compareRateValue(rate, vatRateOfPrice) == 0)
					{
						value += ep.ValueForAmountWithVat;
					}
				}
			}

			// packing price
			bool vatPackRateOK = false;
			// Packing is included when its delivery method's configured VAT rate ID is in the set;
			// otherwise the derived rate is compared instead.
			if (SelectedDeliveryMethod != null && SelectedDeliveryMethod.DeliveryMethod != null &&
                    SelectedDeliveryMethod.DeliveryMethod.PackingVATRate != null)
				vatPackRateOK = Array.IndexOf<int>(idVatRates, SelectedDeliveryMethod.DeliveryMethod.PackingVATRate.IDVATRate) != -1;
			if (!vatPackRateOK)
			{
				double packingVatRateOfPrice = getRateOfPrice(PackingPrice, PackingPriceWithVat);
				if (compareRateValue(rate, packingVatRateOfPrice) == 0)
				{
					vatPackRateOK = true;
				}
			}
			if (vatPackRateOK)
				value += PackingPriceWithVat;

			//postage
			bool vatPostageOk = false;
			// Postage follows the same rule, checking the configured rate ID first and the stored
			// rate second.
			if (SelectedDeliveryMethod != null && SelectedDeliveryMethod.DeliveryMethod != null &&
                    SelectedDeliveryMethod.DeliveryMethod.PostageVATRate != null)
				vatPostageOk = (Array.IndexOf<int>(idVatRates, SelectedDeliveryMethod.DeliveryMethod.PostageVATRate.IDVATRate) != -1);

			if (!vatPostageOk)
			{
				double postageVatRateOfPrice = PostageVat;
				if (compareRateValue(rate, postageVatRateOfPrice) == 0)
					vatPostageOk = true;
			}
			if (vatPostageOk)
				value += PostagePriceWithVat;


			// payment Fee
			bool vatPaymentOk = false;
			// The payment fee follows the same rule and reads the selected payment's method.
			if(SelectedPaymentMethod.PaymentMethod != null && SelectedPaymentMethod.PaymentMethod.VATRate != null)
				vatPaymentOk = (Array.IndexOf<int>(idVatRates, SelectedPaymentMethod.PaymentMethod.VATRate.IDVATRate) != -1);
			if (!vatPaymentOk)
			{
				double paymentVatRateOfPrice = PaymentFeeVat;
				if (compareRateValue(rate, paymentVatRateOfPrice) == 0)
					vatPaymentOk = true;
			}
			if (vatPaymentOk)
				value += PaymentFeeWithVat;

			// VAT is removed with the caller's rateValue, not with the rate looked up from the
			// first ID.
			value /= (1.0 + rateValue / 100.0);

			return value;
		}

		private double getRateOfPrice(double Value, double ValueWithVat)
		{
			// Derives a percentage rate from a net/gross pair, for example 100 and 121 give 21. A
			// zero net value gives 0.
			double res = 0.0;
			if (Value != 0)
				res = ((ValueWithVat - Value) / Value) * 100.0;
			return res;
		}

		private int compareRateValue(double rate1, double rate2)
		{
			// Rates within one percentage point count as equal, for example 21 and 20.5 give 0.
			// Otherwise the result is 1 or -1 like a normal comparison.
			if (Math.Abs(rate1 - rate2) < 1)
				return 0;
			else if (rate1 > rate2)
				return 1;
			else
				return -1;
		}

		/// <summary>
		/// Vraci castku spadajici k teto sazbe
		/// </summary>
		/// <param name="idVatRate"></param>
		/// <returns></returns>
		public double GetVATSumForVATRate(int idVatRate)
		{
			// VAT for one rate: the net sum times rate/100. For example 1000 at 21% gives 210.
			double sumWithoutVat = GetPriceSumWithoutVATForVATRate(idVatRate);
			double rateValue = getVATRateValue(idVatRate);

			sumWithoutVat = rateValue / 100.0 * sumWithoutVat;
			return sumWithoutVat;
		}

		/// <summary>
		/// Vraci castku spadajici k teto sazbe
		/// </summary>
		/// <param name="idVatRates"></param>
		/// <returns></returns>
		public double GetVATSumForVATRates(int[] idVatRates, double rateValue)
		{
			// Same calculation for a set of rates, using the caller's rateValue.
			double sumWithoutVat = GetPriceSumWithoutVATForVATRates(idVatRates, rateValue);

			sumWithoutVat = rateValue / 100.0 * sumWithoutVat;
			return sumWithoutVat;
		}

        private double getVATRateValue(int idVatRate)
		{
			// Returns the percentage defined for this rate ID in the chosen country, or 0 when
			// that country has no entry for it.
			VATRate vatRate = new VATRate(_BusinessCore, idVatRate);
			CountryVATRate cvr = GetCountryVatRate(idVatRate);
			double value = 0.0;
			if (cvr != null)
			{
				value = cvr.Rate;
			}
			return value;
		}

		private CountryVATRate GetCountryVatRate(int idVatRate)
		{
			// Country precedence: the order's VATCountry, then the price module's active VAT
			// country, then its target country, then its default country.
			Country country = null;
			//1. best chance: order bought from different country
			if (VATCountry != null)
				country = VATCountry;
			else
				country = _BusinessCore.PriceModule.ActiveVatCountry;

			//2. second chance: target country,
			if (country == null)
				country = _BusinessCore.PriceModule.TargetCountry;

			//3. last chance default country
			if (country == null)
				country = _BusinessCore.PriceModule.DefaultCountry;

			// A linear search of the country's rates by ID. Returns null when none matches.
			for (int i = 0; i < country.CountryVATRates.Count; i++)
			{
				CountryVATRate cvr = country.CountryVATRates[i];
				if (cvr.IDVATRate == idVatRate)
				{
					return cvr;
				}
			}

			return null;
		}

		public double GetPriceWithNoVat()
		{
			// Returns 0 for a merchant who is not a tax payer. Otherwise it sums the zero-VAT
			// parts of the order, all without VAT.
			double value = 0;

			//1.1 if it is not taxpayer, return no vat
			if (!_BusinessCore.PriceModule.IAmTaxPayer)
				return 0;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				//elektronicke zbozi bez dane ma 0.0 hodnotu VatRate
				if (op.VATRateValue == 0)
				{
					value += op.AllPiecesPrice;
				}
			}

			//snizime tuhle cenu o slevu
			double disc = OrderDiscountProcentual;
			// The discount fraction is applied here without a NaN check.
			value *= (1.0 - disc);

			//na zaver pridame  extra pay - mozna odpocitame vat a vratim hodnotu
			double rateBase = 0.0;

            //extra poplatky : 
            Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPaylist extraPays = ExtraPayXml;
            if (extraPays != null)
            {
                for (int idx = 0; idx < extraPays.Count; idx++)
                {
                    Quaretix.InShop.Modules.PriceModule.ExtraPay.OrderExtraPay ep = extraPays[idx];
                    double vatRateOfPrice = getRateOfPrice(ep.Value, ep.ValueWithVat);
                    // With a base rate of 0, extras, packing, postage and the fee count when their
                    // rate is below one percentage point. Their net amounts are added.
                    if (compareRateValue(rateBase, vatRateOfPrice) == 0)
                    {
                        value += ep.ValueForAmount;
                    }
                }
            }

            // packing price
            double packingVatRateOfPrice = getRateOfPrice(PackingPrice, PackingPriceWithVat);
			if (compareRateValue(rateBase, packingVatRateOfPrice) == 0)
			{
				value += PackingPrice;
			}

			//postage
			double postageVatRateOfPrice = PostageVat;
			if (compareRateValue(rateBase, postageVatRateOfPrice) == 0)
				value += PostagePrice;

			// payment Fee
			double paymentVatRateOfPrice = PaymentFeeVat;
			if (compareRateValue(rateBase, paymentVatRateOfPrice) == 0)
				value += PaymentFee;

			return value;
		}

		#region TransferObject methods

		#region Recalculation

        //MerchantPrice - prepocitana se zabalenim, s postovnim = toto je zakaznikova cena

        /// <summary>
		/// Prepocitava castky jen pomoci koeficientu
		/// </summary>
		/// <param name="targetCurrency"></param>
		public void RecalcToCurrency(Currency targetCurrency)
		{
			//recalculates and replaces the currency
			CheckAttributes();

			//If the object is stored in this currency
			//nothing to recalculate. Main idea of this class
			//is that it stores values in internal currency and here 
			//is not difference for mutliple currency supporting
			if(IDCurrency == targetCurrency.IDCurrency)
				return;

			// The factor starts as the stored exchange rate. It is divided by the target's root
			// exchange rate unless the target is the root currency. For example 1 divided by 25
			// gives 0.04, so 2500 becomes 100.
			double conversionCf = ExchangeRateUsedForConversion; 

			//if current is not default, to recalculate to the default, we must 
			//divide by rate
			if (targetCurrency.IDCurrency != IDRootCurrency)
			{
				conversionCf /= targetCurrency.GetRootCurrencyExchangeRate();
			}

			//Prepiseme meny
			_Currency			= targetCurrency;
			// The currency and prices are written straight into the attributes, without
			// SetAttrribute.
			_Attributes.IDCurrency = targetCurrency.IDCurrency;

			// Every merchant price field is scaled by the same factor.
			_Attributes.MerchantPrice				= _Attributes.MerchantPrice							* conversionCf;
			_Attributes.MerchantPriceAndPayment		= _Attributes.MerchantPriceAndPayment				* conversionCf;
			_Attributes.MerchantPriceAndPaymentWithVAT = _Attributes.MerchantPriceAndPaymentWithVAT		* conversionCf;
			_Attributes.MerchantPriceAndPostagePacking = _Attributes.MerchantPriceAndPostagePacking		* conversionCf;
			_Attributes.MerchantPriceAndPostagePackingWithVAT = _Attributes.MerchantPriceAndPostagePackingWithVAT		* conversionCf;
			_Attributes.MerchantPriceWithVAT			= _Attributes.MerchantPriceWithVAT					* conversionCf;
			//ORDEREDPRODUCTS
			//Je potreba updatovat i vsechny kosiky

            if (_Attributes.OtherDiscountsValue != int.MinValue)
            {
                // Other discounts are converted only when set, meaning not int.MinValue.
                _Attributes.OtherDiscountsValue = _Attributes.OtherDiscountsValue * conversionCf;
                _Attributes.OtherDiscountsValueWithVat = _Attributes.OtherDiscountsValueWithVat * conversionCf;
            }

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				// Items, the selected delivery and the selected payment convert their own prices
				// with the same factor and the target currency.
				op.MultiplyPricesWithRate(conversionCf, targetCurrency);
			}

			//Have to change prices in second level to prevent double rounding 
            SelectedDeliveryMethod.MultiplyPricesWithRate(conversionCf, targetCurrency);
			SelectedPaymentMethod.MultiplyPricesWithRate(conversionCf, targetCurrency);
		}

		/// <summary>
		/// Zaokrouhli cenu v dane mene
		/// </summary>
		private double roundPrice(double value, Currency currency)
		{
			// Always uses the plain ROUND type, whatever the price module's round type is.
			double retval;
			retval = CalcPrice.RoundPrice(false, CalcPrice.EnumRoundType.ROUND, currency, value);		
			return retval;
		}

		#endregion Recalculation

		#region merchant specific methods
		/// <summary>
		/// Returns account type for order payment method filtering
		/// </summary>
		/// <returns></returns>
        public EnumAccountType GetAccountType(bool useRegTypeCheck)
		{
			// A guest, meaning username "guest" in any case, is classified from the addresses. A
			// registered account reports its own type.
			if(OrderingAccount.Username.ToLower() == "guest")
			{
				//we use delivery or invoice address to determinatetype, 
                if (useRegTypeCheck  && !InvoiceAddress.FirmIsEmpty)
                    return EnumAccountType.COMPANY;
                else
                {
                    if (string.IsNullOrEmpty(DeliveryAddress.FirmName))
                        return EnumAccountType.ENDCUSTOMER;
                    else
                        return EnumAccountType.COMPANY;
                }
			}
			else
			{
				return OrderingAccount.GetAccountType();
			}
		}


		private CalcPrice RecalcPriceToDefaultCurrency(CalcPrice price)
		{
			// Converts only when the active currency differs from the default currency. Otherwise
			// the same object is returned.
			if (_BusinessCore.PriceModule.ActiveCurrency.IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
			{
				CalcPrice newPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
				newPrice.Value = price.Value;
				newPrice.ValueWithVat = price.ValueWithVat;
				newPrice.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
				return newPrice;
			}
			return price;
		}
		#endregion merchant specific methods
		#region customer specific methods

        /// <summary>
        /// Filled on the first read of EnabledPaymentMethodsForDelivery and never cleared in this
        /// class, so later changes to the order do not affect the cached list.
        /// </summary>
        PaymentMethodCollection _EnabledPaymentMethods = null;

        /// <summary>
        /// Returns available payment methods for delivery (in customer currency for rich - poplatky za platbu)
        /// </summary>
        public PaymentMethodCollection EnabledPaymentMethodsForDelivery
        {
            get
            {
                if (_EnabledPaymentMethods == null)
                {
                    // Filtering by delivery applies only when a delivery is selected and its
                    // method defines payment/delivery combinations.
                    bool paymentMethodsForDeliveryFilter = (SelectedDeliveryMethod != null && SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos.Count > 0);

                    PaymentMethodCollection paymentMethods = (PaymentMethodCollection)_BusinessCore.GetPayments(true).GetViewForCurrentLangauage();

                    // uk ted slevy a delivery price mame v default currency - takze muzeme primo filtrovat
                    double price = CustomerPriceAndPostagePacking;
                    double priceWithVat = CustomerPriceAndPostagePackingWithVAT;

                    // toto je cena v aktivni zakaznikove mene (active), ceny v priceFilter ale davame jen v default - proto prepocet uk tady
                    CalcPrice priceObj = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                    priceObj.Value = price;
                    priceObj.ValueWithVat = priceWithVat;

                    priceObj = RecalcPriceToDefaultCurrency(priceObj);

                    price = priceObj.Value;
                    priceWithVat = priceObj.ValueWithVat;

                    //has to be accounted due to regression tests
                    bool filteredByCountry = false;
                    bool filteredByCurrency = false;
                    bool filteredByDomain = false;
                    bool filteredNoOnline = false;
                    bool filteredBySigns = false;
                    // The account type is set on the result so the collection knows which customer
                    // type it serves.
                    EnumAccountType accType = GetAccountType(true);
                    paymentMethods.AccountType = accType;

                    // An empty list skips all filters and leaves the IsFilteredBy flags unset.
                    if (paymentMethods.Count > 0)
                    {
                        {
                            //Toto se musi delat nove - nestaci se odvolat na db metodu, ktera nemusi existovat pro sql server 2000
                            PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForOrder");
                            paymentsSelected.ManuallyFilled = true;
                            // filter on prices
                            for (int i = 0; i < paymentMethods.Count; i++)
                            {
                                PaymentMethod payment = paymentMethods[i];
                                double checkPrice = price;
                                // Each method chooses a net or gross limit. int.MinValue means no
                                // limit. For example MinPrice 500 with a checked price of 400
                                // drops the method.
                                if (payment.MinMaxPriceWithVat)
                                    checkPrice = priceWithVat;

                                bool addElem = true;

                                if (payment.MinPrice > int.MinValue && checkPrice < payment.MinPrice)
                                    addElem = false;

                                if (payment.MaxPrice > int.MinValue && checkPrice > payment.MaxPrice)
                                    addElem = false;

                                if (addElem)
                                    paymentsSelected.Add(payment);
                            }
                            paymentMethods = paymentsSelected;
                        }

                        if (paymentMethodsForDeliveryFilter)
                        {
                            // Collects the allowed payment IDs, each once, so a method listed in
                            // several combinations is kept only once.
                            Dictionary<int, bool> idsDict = new Dictionary<int, bool>();
                            PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForDelivery");
                            paymentsSelected.ManuallyFilled = true;

                            for (int i = 0; i < SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos.Count; i++)
                            {
                                int id = SelectedDeliveryMethod.DeliveryMethod.PaymentDeliveryCombos[i].IDPaymentMethod;
                                if (!idsDict.ContainsKey(id))
                                    idsDict.Add(id, true);
                            }

                            // filter by ids
                            for (int i = 0; i < paymentMethods.Count; i++)
                            {
                                PaymentMethod payment = paymentMethods[i];

                                if (idsDict.ContainsKey(payment.IDPaymentMethod))
                                    paymentsSelected.Add(payment);
                            }
                            paymentMethods = paymentsSelected;
                        }

						// filtrovani podle meny objednavky
						Currency orderCurrency = Currency;
						if (orderCurrency != null)
						{
							bool filteredByCurrencyTmp = false;
							PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForCurrency");
							paymentsSelected.ManuallyFilled = true;
							for (int i = 0; i < paymentMethods.Count; i++)
							{
								PaymentMethod payment = paymentMethods[i];

								if (payment.IsEnabledForCurrency(orderCurrency))
								{
									paymentsSelected.Add(payment);
								}
								else
									filteredByCurrencyTmp = true;
							}

							// Like the domain, country and online filters below, the list is
							// replaced and the flag set only when at least one method was removed.
							if (filteredByCurrencyTmp)
							{
								filteredByCurrency = true;
								paymentMethods = paymentsSelected;
							}
						}

						//domain filtering
						string domainName = Domain;
						if (!string.IsNullOrEmpty(domainName))
						{
							bool filteredByDomainTmp = false;
							PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "EnabledPaymentMethodsForDomain");
							paymentsSelected.ManuallyFilled = true;
							for (int i = 0; i < paymentMethods.Count; i++)
							{
								PaymentMethod payment = paymentMethods[i];
								if (payment.IsEnabledForDomain(domainName))
								{
									paymentsSelected.Add(payment);
								}
								else
									filteredByDomainTmp = true;
							}

							if (filteredByDomainTmp)
							{
								filteredByDomain = true;
								paymentMethods = paymentsSelected;
							}
						}

						//country filter - strong requirement
						//if there's no delivery, we use invoice one
						Country country = null;
						// The country comes from the delivery address, or from the invoice address
						// when there is no delivery address.
						if (DeliveryAddress != null)
							country = DeliveryAddress.Country;
						else
							if (InvoiceAddress != null)
							country = InvoiceAddress.Country;

						if (country != null)
						{
							PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "OrderEnabledPaymentsNoOnline");
							paymentsSelected.ManuallyFilled = true;
							bool filteredByCountryTmp = false;
							for (int i = 0; i < paymentMethods.Count; i++)
							{
								PaymentMethod payment = paymentMethods[i];
								if (payment.IsEnabledForCountry(country))
								{
									paymentsSelected.Add(payment);
								}
								else
									filteredByCountryTmp = true;
							}

							if (filteredByCountryTmp)
							{
								filteredByCountry = true;
								paymentMethods = paymentsSelected;
							}
						}

						//online filter
						if (IsOnlinePaymentDisabled)
						{
							PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "OrderEnabledPaymentsNoOnline");
							paymentsSelected.ManuallyFilled = true;
							bool filteredNoOnlineTmp = false;
							for (int i = 0; i < paymentMethods.Count; i++)
							{
								PaymentMethod payment = paymentMethods[i];
								if (!payment.getIsOnlinePayment())
								{
									paymentsSelected.Add(payment);
								}
								else
									filteredNoOnlineTmp = true;
							}

							if (filteredNoOnlineTmp)
							{
								filteredNoOnline = true;
								paymentMethods = paymentsSelected;
							}
						}

						// filtering by signs
						{
							PaymentMethodCollection paymentsSelected = new PaymentMethodCollection(_BusinessCore, "PaymentsFilteredByProducts");
							paymentsSelected.ManuallyFilled = true;
							for (int i = 0; i < paymentMethods.Count; i++)
							{
								PaymentMethod payment = paymentMethods[i];
								bool add = true;
								// A method's DisabledForSigns attribute lists product attribute
								// names separated by ";". The method is dropped when any ordered
								// product has one of them set to true.
								if (payment.PaymentMethodMerchantAttrs.Count > 0)
								{
									PaymentMethodMerchantAttrs attrVal = payment.PaymentMethodMerchantAttrs["DisabledForSigns"];
									if (attrVal != null && !string.IsNullOrEmpty(attrVal.Value))
									{
										string pripoustneZnacky = attrVal.Value; //; delimited
										string[] masks = pripoustneZnacky.Split(new char[] { ';' });
										if (masks != null && masks.Length > 0)
										{
											bool res = ContainsGoodsWithSigns(masks);
											if (res)
											{
												add = false;
												filteredBySigns = true;
											}
										}
									}
								}
								if (add)
									paymentsSelected.Add(payment);
							}

							if (filteredBySigns)
							{
								paymentMethods = paymentsSelected;
							}
						}

						// atributes must use this flags to know
						// whether filtering active or not
						paymentMethods.IsFilteredByCountry = filteredByCountry;
						paymentMethods.IsFilteredByCurrency = filteredByCurrency;
						paymentMethods.IsFilteredByDomain = filteredByDomain;
						paymentMethods.IsFilteredNoOnline = filteredNoOnline;
						paymentMethods.IsFilteredBySigns = filteredBySigns;
					}

					_EnabledPaymentMethods = paymentMethods;
				}
                return _EnabledPaymentMethods;
			}
        }

        //true pokud je objednavka ze znackovaneho zbozi - jedna se o kolekci znacek
        private bool ContainsGoodsWithSigns(string[] signs)
		{
			// For each item and each given name, only a boolean true value counts. Any exception
			// gives false.
			try
			{
				for (int i = 0; i < OrderedProducts.Count; i++)
				{
					foreach (string sign in signs)
					{
						object val = OrderedProducts[i].Product.GetValue(sign);
						if (val != null && val is bool)
						{
							bool bval = (bool)val;
							if (bval)
								return true;
						}
					}
				}
				return false;
			}
			catch (Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// Vraci platebni metody, které z různých pohledi povoluje tato objednavka.
		/// (bez online hlídače na objednavce)
		/// povoleny = payment method je povolena podle stavu objednavky
		/// </summary>
		/// <param name="accountType"></param>
		/// <returns></returns>
		public PaymentMethodCollection GetOrderEnabledPayments(EnumAccountType accountType)
		{
			// Returns the unfiltered current-language list, with Price set to the customer price
			// in the default currency and with the account type.
			PaymentMethodCollection retCollAll = (PaymentMethodCollection)_BusinessCore.GetPayments(true).GetViewForCurrentLangauage();
			double price = getCustomerPriceInDefaultCurrency();

			retCollAll.Price = price;
			retCollAll.AccountType = accountType;

			return retCollAll;
		}

		//helper
		private double getCustomerPriceInDefaultCurrency()
		{
			// Converts CustomerPrice to the default currency through a CalcPrice when the order
			// uses another currency.
			double res = CustomerPrice;
			if (IDCurrency != _BusinessCore.PriceModule.DefaultCurrency.IDCurrency)
			{
				//Converts price to the default currency
				CalcPrice tmp = new CalcPrice(_BusinessCore, Currency, null);

				tmp.Value = res;
				tmp.ValueWithVat = CustomerPriceWithVAT;

				tmp.ExchangeCurrency(_BusinessCore.PriceModule.DefaultCurrency);
				res = tmp.Value;
			}
			return res;
		}

		#endregion merchant specific methods
		#region common methods

		internal Country InvoiceCountry
		{
			get
			{
				// Null unless the invoice address and its country are both set.
				if (InvoiceAddress != null && InvoiceAddress.Country != null)
					return InvoiceAddress.Country;
				else
					return null;
			}
		}

		public bool IsInternationalSale
		{
			get
			{
				// True only when the invoice country is known and differs from the price module's
				// default country.
				return InvoiceAddress != null && InvoiceAddress.Country != null && InvoiceAddress.Country.IDCountry != _BusinessCore.PriceModule.DefaultCountry.IDCountry;
			}
		}


		public bool IsEUSale
		{
			get
			{
				// Also needs EU-rule VAT mode and both the invoice country and the default country
				// to be EU members.
				return IsInternationalSale && _BusinessCore.PriceModule.InternationalVATMode == EnumInternationalVATMode.BYEURULES && InvoiceCountry.IsEUMember && _BusinessCore.PriceModule.DefaultCountry.IsEUMember;
			}
		}

		/// <summary>
		/// filter podle obsahu na objednavce
		/// </summary>
		/// <param name="inEU"></param>
		/// <param name="isVATFreeOrder"></param>
		/// <returns></returns>
		internal bool GetIsOnlinePaymentDisabledByContent(bool inEU, bool isVATFreeOrder)
		{
			// For an EU sale, items marked DISABLED or EU_DISABLED block online payment. Otherwise
			// only DISABLED blocks, and this includes domestic sales.
			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				if (inEU && (op.Product.InternationalSale == (int)EnumInternationalSale.DISABLED ||op.Product.InternationalSale == (int)EnumInternationalSale.EU_DISABLED))
					return true;
				if (!inEU && op.Product.InternationalSale == (int)EnumInternationalSale.DISABLED)
					return true;
			}
			return false;
		}

		public bool IsOnlinePaymentDisabled
		{
			get
			{
				// Content rules come first. A VAT-free order is then blocked by the EU or domestic
				// switch of the price module, depending on where it is sold.
				bool isVATFreeOrder = VATFree;

				if (GetIsOnlinePaymentDisabledByContent(IsEUSale, isVATFreeOrder))
					return true;
				else
				{
					//VAT free SALE ... pres eshop nejde prodat
					if (isVATFreeOrder)
					{
						//Order is VAT free and we are selling in the EU
						if (_BusinessCore.PriceModule.EUOnlinePaymentWithoutVATDisabled && IsEUSale) return true;

						//Order is VAT free and we are selling domestically
						if (_BusinessCore.PriceModule.LocalOnlinePaymentWithoutVATDisabled && !IsInternationalSale) return true;
					}

					return false;
				}
			}
		}
		#endregion common methods

		#endregion TransferObject methods

		#endregion private methods

		/// <summary>
		/// Velkoobchod
		/// </summary>
		/// <returns></returns>
		internal double GetMaxGuaranty()
		{
			// Returns the largest guarantee over all items. An item's own Guarantee wins over its
			// product's. For example 12 and 24 give 24, and an empty order gives int.MinValue.
			double guaranty = int.MinValue;

			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];

				double productGuaranty = int.MinValue;
				//prednost ma attribut produktu na kosiku produktu
				if(op.Guarantee != int.MinValue)
				{
					productGuaranty = op.Guarantee;
				}
				else
					if(op.Product != null)
                        productGuaranty = op.Product.Guarantee;
                
                if (productGuaranty > guaranty)
					guaranty = productGuaranty;
			}
			return guaranty;
		}

		/// <summary>
		/// vytvoreni zakaznika. je treba vytvorit jen v pripade zalozeni uctu uz u objednavky.
		/// </summary>
		public void CreateMainPersonalDataHolder()
		{
			// Creates the main holder only when the order has neither a stored holder ID nor a
			// cached holder. It starts with empty processing reasons and is kept in the cache.
			if(IDPersonalDataHolder == int.MinValue && _PersonalDataHolder == null)
			{
				_PersonalDataHolder = new PersonalDataHolder(_BusinessCore, EnumPersonalDataHolderType.ORDER, 0);
				_PersonalDataHolder.CreateEmptyProcessingReasons();
				_PersonalDataHolder.DisableRemovingFromCache(false);
			}
		}

		#region IGDPRISObject Members
		internal BusinessCore GetBusinessCore()
		{
			return _BusinessCore;
		}

		public bool HasAuxData()
		{
			// Always true, so GDPR processing treats every order as having aux data.
			return true;
		}

		public string GetEmail()
		{
			// For a guest the delivery email wins, then the invoice email. For a registered
			// account the subject's contact email wins, then the firm address email. The result is
			// null when nothing applies.
			Order order = this;
			Account acc = OrderingAccount;
			string email = null;

			if (string.Compare(acc.Username, "guest", true) == 0) 
			{
				//order so far
				if (order.DeliveryAddress != null && !string.IsNullOrEmpty(order.DeliveryAddress.Email))
					email = order.DeliveryAddress.Email;
				else if (order.InvoiceAddress != null)
					email = order.InvoiceAddress.Email;
			} 
			else 
			{
				if (acc.Subject != null) 
				{
					if (acc.Subject.ContactAddress != null && acc.Subject.ContactAddress.Email != string.Empty)
						email = acc.Subject.ContactAddress.Email;
					else if (acc.Subject.Firm != null && acc.Subject.Firm.FirmAddress != null && acc.Subject.Firm.FirmAddress.Email != string.Empty)
						email = acc.Subject.Firm.FirmAddress.Email;
				}
			}

			return email;
		}
		public string GetPhone(out Country country)
		{
			// Preference for a guest: delivery phone, delivery cell phone, invoice phone, invoice
			// cell phone. For a registered account: contact phone, contact cell phone, firm phone,
			// firm cell phone. The country comes from the same address as the number.
			Order order = this;
			Account acc = OrderingAccount;
			country = null;
			string phone = null;

			if (string.Compare(acc.Username, "guest", true) == 0)
			{
				//order so far
				if (order.DeliveryAddress != null && !string.IsNullOrEmpty(order.DeliveryAddress.Phone))
				{
					phone = order.DeliveryAddress.Phone;
					country = order.DeliveryAddress.Country;
				}
				else if (order.DeliveryAddress != null && !string.IsNullOrEmpty(order.DeliveryAddress.CellPhone))
				{
					phone = order.DeliveryAddress.CellPhone;
					country = order.DeliveryAddress.Country;
				}
				else if (order.InvoiceAddress != null && !string.IsNullOrEmpty(order.InvoiceAddress.Phone))
				{
					phone = order.InvoiceAddress.Phone;
					country = order.InvoiceAddress.Country;
				}
				else if (order.InvoiceAddress != null)
				{
					phone = order.InvoiceAddress.CellPhone;
					country = order.InvoiceAddress.Country;
				}
			}
			else
			{
				if (acc.Subject != null)
				{
					if (acc.Subject.ContactAddress != null && !string.IsNullOrEmpty(acc.Subject.ContactAddress.Phone))
					{
						phone = acc.Subject.ContactAddress.Phone;
						country = acc.Subject.ContactAddress.Country;
					}
					else if (acc.Subject.ContactAddress != null && !string.IsNullOrEmpty(acc.Subject.ContactAddress.CellPhone))
					{
						phone = acc.Subject.ContactAddress.CellPhone;
						country = acc.Subject.ContactAddress.Country;
					}
					else if (acc.Subject.Firm != null && acc.Subject.Firm.FirmAddress != null && !string.IsNullOrEmpty(acc.Subject.Firm.FirmAddress.Phone))
					{
						phone = acc.Subject.Firm.FirmAddress.Phone;
						country = acc.Subject.Firm.FirmAddress.Country;
					}
					else if (acc.Subject.Firm != null && acc.Subject.Firm.FirmAddress != null && !string.IsNullOrEmpty(acc.Subject.Firm.FirmAddress.CellPhone))
					{
						phone = acc.Subject.Firm.FirmAddress.CellPhone;
						country = acc.Subject.Firm.FirmAddress.Country;
					}
				}
			}

			return phone;
		}

		//verifyEmail|idvisit|sourceId|properties|origPersonalDataHolder|origAuxPersonalDataHolder
		public string GenerateNewConsentRequest(string email, string[] processingReasonCodes, UserConsentText consentText)
		{
			// Returns null without a main holder.
			if (PersonalDataHolder == null)
				return null;
		
			string rereadCode = string.Empty;
			if (consentText != null)
				rereadCode = consentText.Code;
			// The code is a GUID in "N" format (32 hex digits), with "$" and the consent text's
			// code appended when one is given.
			string code = Guid.NewGuid().ToString("N");
			if (!string.IsNullOrEmpty(rereadCode))
				code = code + "$" + rereadCode;
			string verifyPart = Account.getEmailVerificationHash(email);

			// Both holders receive the same verification hash and code, so one confirmation can
			// verify both.
			PersonalDataHolder.SetUserConsentsVerificationCode(verifyPart, code, processingReasonCodes, consentText);
			if(AuxPersonalDataHolder != null)
				AuxPersonalDataHolder.SetUserConsentsVerificationCode(verifyPart, code, processingReasonCodes, consentText);

			return code;
		}

		/// <summary>
		/// return false if nothing changed, should throw all the exceptions
		/// </summary>
		/// <param name="code"></param>
		/// <param name="processingReasonCodes"></param>
		/// <param name="fromIP"></param>
		/// <returns></returns>
		public bool ConfirmConsentRequest(string code, string[] processingReasonCodes, string fromIP)
		{
			// Aux verification is called before "|| changed" is evaluated, so it always runs, even
			// when the main holder already changed.
			bool changed = PersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP);
			if (AuxPersonalDataHolder != null)
				changed = AuxPersonalDataHolder.VerifyUserConsentsVerificationCode(code, processingReasonCodes, fromIP) || changed;
			return changed;
		}

		public bool HasMissingConsents()
		{
			// Returns false without a main holder. The aux holder is asked only when the main
			// holder reports nothing missing.
			if (PersonalDataHolder == null)
				return false;

			bool missing = PersonalDataHolder.HasMissingConsents();
			if (!missing && AuxPersonalDataHolder != null)
				missing= AuxPersonalDataHolder.HasMissingConsents();

			return missing;
		}

		//mask: LEVEL|CONFIDED PROCESSING REASON1|CONFIDED PROCESSING REASON2,...
		//if not to request, return false, returns true if should be send for confirmation
		public bool HasUnverifiedConsents(string verifyEmail, bool withWaiting, bool withRevoked)
		{
			// An empty email gives false. The aux holder is asked only when the main holder has no
			// unverified consents.
			bool yes = false;
			if (string.IsNullOrEmpty(verifyEmail))
				return false;

			string verifyPart = Account.getEmailVerificationHash(verifyEmail);

			if (PersonalDataHolder != null)
			{
				yes = PersonalDataHolder.HasUnverifiedConsents(verifyPart, withWaiting, withRevoked);
			}

			if (!yes && AuxPersonalDataHolder != null)
			{
				yes = AuxPersonalDataHolder.HasUnverifiedConsents(verifyPart, withWaiting, withRevoked);
			}

			return yes;
		}

		/// <summary>
		/// Marks the requests of both holders as sent, with the time their preparation started.
		/// </summary>
		public void MarkAsSentConsentRequests(DateTime preparingStart)
		{
			PersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
			if (AuxPersonalDataHolder != null)
				AuxPersonalDataHolder.MarkUserConsentsVerificationCodeAsSent(preparingStart);
		}

		public bool Anonymize(EnumMainAuxData eAnonymizeDataType)
		{
			// Anonymizes the order first and then each address that is present. The result is
			// always true.
			AnonymizeDataProvider.Anonymize(this, eAnonymizeDataType);

			if (InvoiceAddress != null)
			{
				AnonymizeDataProvider.Anonymize(InvoiceAddress, eAnonymizeDataType);
			}

			if (DeliveryAddress != null)
			{
				AnonymizeDataProvider.Anonymize(DeliveryAddress, eAnonymizeDataType);
			}

			return true;
		}

		public void FinishedProcessingReason(AssignedProcessingReason assignedReason)
		{
			//nic se nemusi delat, pro dostavajici a delivering services se to pres pdata moduly deje
		}
		#endregion
		
		#region Invoices collection
		public InvoiceCollection Invoices
		{
			get
			{
				// Created on first access and bound to this order.
				if(_Invoices == null)
					_Invoices = new InvoiceCollectionForOrder(_BusinessCore, "InvoicesForOrder", this);
				return _Invoices;
			}
		}
		#endregion Invoices collection property accessors

        public double MissingToPay
        {
            get
            {
                // Counts only confirmed payment states as paid.
                return getMissingToPay(false);
            }
        }
		private double getMissingToPay(bool unknownPaymentsAsPaid)
		{
			// The total is the gross price including postage and packing, or the net price for a
			// VAT-free order.
			double all = MerchantPriceAndPostagePackingWithVAT;
			if (VATFree)
				all = MerchantPriceAndPostagePacking;

			double paid = 0;

            EnumPaymentState state;
			for (int i = 0; i < OrderPaymentMethods.Count; i++)
			{
				OrderPaymentMethod opm = OrderPaymentMethods[i];
				//pocitani zaplacenych i s tim, so v cancelled a req cancelled payment state
                state = (EnumPaymentState)opm.PaymentState;

                // Refused entries and the NotLogged, CANCELLED and REFUSED states never count as
                // paid.
                if (!opm.Refused && state != EnumPaymentState.NotLogged &&
                    state != EnumPaymentState.CANCELLED && state != EnumPaymentState.REFUSED )
				{
					// Otherwise ACCEPTED, FINISHED and REQUEST_ACCEPTED count, and with
					// unknownPaymentsAsPaid any other state counts too. For example a total of
					// 1210 with one accepted payment of 1000 leaves 210. Overpaying gives a
					// negative result.
					if ((unknownPaymentsAsPaid || state == EnumPaymentState.ACCEPTED || state == EnumPaymentState.FINISHED) ||
                         state == EnumPaymentState.REQUEST_ACCEPTED)
					{
						if (VATFree)
							paid += opm.PriceExcludingFee;
						else
							paid += opm.PriceExcludingFeeWithVAT;
					}
				}
			}

			return all - paid;
		}

        public double getMissingToPayWithoutVAT(bool unknownPaymentsAsPaid)
        {
            // Same rules as getMissingToPay, but always on the net price, whether or not the order
            // is VAT free.
            double all = MerchantPriceAndPostagePacking;
            double paid = 0;
            EnumPaymentState state;
            for (int i = 0; i < OrderPaymentMethods.Count; i++)
            {
                OrderPaymentMethod opm = OrderPaymentMethods[i];
                state = (EnumPaymentState)opm.PaymentState;
                //pocitani zaplacenych i s tim, so v cancelled a req cancelled payment state
                if (!opm.Refused && state != EnumPaymentState.NotLogged &&
                    state != EnumPaymentState.CANCELLED && state != EnumPaymentState.REFUSED)
                {
                    if ( (unknownPaymentsAsPaid || state == EnumPaymentState.ACCEPTED || state == EnumPaymentState.FINISHED)  ||
                        state == EnumPaymentState.REQUEST_ACCEPTED)
                    {
                        paid += opm.PriceExcludingFee;
                    }
                }
            }
            return all - paid;
        }

        public double getMissingToPayWithVAT(bool unknownPaymentsAsPaid)
        {
            // Same rules, always on the gross price including postage and packing.
            double all = MerchantPriceAndPostagePackingWithVAT;
            double paid = 0;
            EnumPaymentState state;
            for (int i = 0; i < OrderPaymentMethods.Count; i++)
            {
                OrderPaymentMethod opm = OrderPaymentMethods[i];
                state = (EnumPaymentState)opm.PaymentState;
                //pocitani zaplacenych i s tim, so v cancelled a req cancelled payment state
                if (!opm.Refused && state != EnumPaymentState.NotLogged &&
                    state != EnumPaymentState.CANCELLED && state != EnumPaymentState.REFUSED)
                {
                    if ( (unknownPaymentsAsPaid || state == EnumPaymentState.ACCEPTED || state == EnumPaymentState.FINISHED)  ||
                          state == EnumPaymentState.REQUEST_ACCEPTED)
                    {
                        paid += opm.PriceExcludingFeeWithVAT;
                    }
                }
            }
            return all - paid;
        }
		#region SelfLog

        public override void SetLogChangesEnabled()
        {
            // Turns on change logging for the order and for every dependent that is already
            // loaded. Objects loaded later are not affected.
            base.SetLogChangesEnabled();

            if(_DeliveryAddress != null)
                _DeliveryAddress.SetLogChangesEnabled();
            if(_InvoiceAddress != null)
                _InvoiceAddress.SetLogChangesEnabled();
            if (_OrderedProducts != null)
            {
                
                for (int i = 0; i < _OrderedProducts.Count; i++)
                {
                    _OrderedProducts[i].SetLogChangesEnabled();
                }
            }
            if (_OrderDeliveryMethods != null)
            {
                for (int i = 0; i < _OrderDeliveryMethods.Count; i++)
                {
                    _OrderDeliveryMethods[i].SetLogChangesEnabled();
                }
            }

            if (_OrderPaymentMethods != null)
            {
                for (int i = 0; i < _OrderPaymentMethods.Count; i++)
                {
                    _OrderPaymentMethods[i].SetLogChangesEnabled();
                }
            }
        }
        #endregion SelfLog


		#region PictureInfo interface

        public override PictureInfo[] GetPictureInfos(EnumPictureInfoSource? source)
		{
			// Invoice pictures are added only when invoices are loaded and the source is
			// unspecified or includes SELF.
			List<PictureInfo> retVal = new List<PictureInfo>(base.GetPictureInfos( source ));

			if(_Invoices != null)
			{
				if(!source.HasValue || (source.Value & EnumPictureInfoSource.SELF) == EnumPictureInfoSource.SELF )
				{
					for(int i = 0; i < _Invoices.Count; i++)
					{
						Invoice invoice = _Invoices[i];

						PictureInfo[] pi = invoice.GetPictureInfos(null);
						retVal.AddRange(pi);
					}
				}
			}

			return retVal.ToArray();
		}

		public override void ReUpdateFilePaths(string AbsolutePath)
		{
			// Passes the new path only to invoices that are already loaded.
			base.ReUpdateFilePaths(AbsolutePath);
			if(_Invoices != null)
			{
				for(int i = 0; i < _Invoices.Count; i++)
				{
					Invoice invoice = _Invoices[i];

					invoice.ReUpdateFilePaths(AbsolutePath);
				}
			}
		}

		public VATRate GetMaxVATRate(Country country)
		{
			return getMaxVATRate(country);
		}
		//min to max vat rate on order for selected country
		private VATRate getMaxVATRate(Country country)
		{
			// Starts from the VATRATE_STANDARD rate with a lowest possible value, so the first
			// item always replaces it. An empty order returns the standard rate; otherwise the
			// item rate with the highest value in the given country wins, for example 21 over 10.
			VATRate standard = _BusinessCore.GetVatRate("VATRATE_STANDARD");
			VATRate maxRate = standard;
			double maxRate_value = double.MinValue;
			for (int i = 0; i < OrderedProducts.Count; i++)
			{
				OrderedProduct op = OrderedProducts[i];
				VATRate rate = op.GetMaxVATRate(country);
				CountryVATRate cvr = country.CountryVATRates.FindValueByVATRate(rate.IDVATRate);
				if (cvr.Rate > maxRate_value)
				{
					maxRate = rate;
					maxRate_value = cvr.Rate;
				}
			}

			return maxRate;
		}
		
		public bool ContainsFreeShippingForOrder()
        {
            // True when any item's product grants free shipping for the whole order.
            for (int i = 0; i < OrderedProducts.Count; i++)
            {
                OrderedProduct op = OrderedProducts[i];
                if (op.Product != null &&
                    op.Product.FreeShippingForOrder == true)
                    return true;
            }
            return false;
        }

        public bool ContainsNonFreeShipping()
        {
            // True when any item lacks free shipping. An empty order gives false.
            for (int i = 0; i < OrderedProducts.Count; i++)
            {
                if (!OrderedProducts[i].IsFreeShipping())
                {
                    return true;
                }
            }
            return false;
        }
		#endregion PictureInfo interface

        #region GDPR
        #endregion

        #region state log related data

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection StateChangeLog
        {
            get
            {
                // Filtered from the object log by the STATECHANGE record type and cached. It stays
                // null, and is tried again, while the object has no log.
                if (_StateChangeLog == null)
                {
                    if (this.ISObject.ObjectLog != null)
                    {
                        JSKeys filter = new JSKeys();
                        filter.Add(new JSKey("RecordType", EnumLogRecordType.STATECHANGE.ToString(), false));
                        _StateChangeLog = this.ISObject.ObjectLog.SelectForKeys(filter) as ObjectLogCollection;
                    }
                }
                return _StateChangeLog;
            }

        }

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection PaymentStateChangeLog
        {
            get
            {
                // Same filter for PAYMENTSTATECHANGE records.
                if (_PaymentStateChangeLog == null)
                {
                    if (this.ISObject.ObjectLog != null)
                    {
                        JSKeys filter = new JSKeys();
                        filter.Add(new JSKey("RecordType", EnumLogRecordType.PAYMENTSTATECHANGE.ToString(), false));
                        _PaymentStateChangeLog = this.ISObject.ObjectLog.SelectForKeys(filter) as ObjectLogCollection;
                    }
                }
                return _PaymentStateChangeLog;
            }

        }

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection DeliveryStateChangeLog
        {
            get
            {
                // Same filter for DELIVERYSTATECHANGE records, which include shipping code
                // changes.
                if (_DeliveryStateChangeLog == null)
                {
                    if (this.ISObject.ObjectLog != null)
                    {
                        JSKeys filter = new JSKeys();
                        filter.Add(new JSKey("RecordType", EnumLogRecordType.DELIVERYSTATECHANGE.ToString(), false));
                        _DeliveryStateChangeLog = this.ISObject.ObjectLog.SelectForKeys(filter) as ObjectLogCollection;
                    }
                }
                return _DeliveryStateChangeLog;
            }

        }

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection ContentChangeLog
        {
            get
            {
                // Same filter for CONTENTCHANGE records, such as address changes.
                if (_ContentChangeLog == null)
                {
                    if (this.ISObject.ObjectLog != null)
                    {
                        JSKeys filter = new JSKeys();
                        filter.Add(new JSKey("RecordType", EnumLogRecordType.CONTENTCHANGE.ToString(), false));
                        _ContentChangeLog = this.ISObject.ObjectLog.SelectForKeys(filter) as ObjectLogCollection;
                    }
                }
                return _ContentChangeLog;
            }

        }

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection AllChangeLog
        {
            get
            {
                // The full object log, not cached here.
                return this.ISObject.ObjectLog;                
            }
        }

        [ExchangeAttrs(true, "LogHolder", "LogHolder", CreateCollectionMethod = "EnsureLogHolder")]
        public ObjectLogCollection AllStateChangeLog
        {
            get
            {
                if (_AllStateChangeLog == null)
                {
                    if (this.ISObject.ObjectLog != null)
                    {
                        JSKeys filter = new JSKeys();
                        List<string> list = new List<string>();
                        // Combines the order, delivery and payment state record types in one
                        // filter.
                        list.AddRange("STATECHANGE;DELIVERYSTATECHANGE;PAYMENTSTATECHANGE".Split(';'));
                        filter.Add(new JSKey("RecordType", list, false));
                        _AllStateChangeLog = this.ISObject.ObjectLog.SelectForKeys(filter) as ObjectLogCollection;
                    }
                }
                return _AllStateChangeLog;
            }

        }

		#endregion

		#region OrderAppliedDiscount holder
		public bool IsOrderAppliedDiscountSupported
		{
			get
			{
				// Checks once per process whether the OrderAppliedDiscount table exists and keeps
				// the answer in the static field.
				if (!_IsOrderAppliedDiscountSupported.HasValue)
				{
					_IsOrderAppliedDiscountSupported = _BusinessCore.ExistsTable("OrderAppliedDiscount");
				}
				return _IsOrderAppliedDiscountSupported.Value;
			}
		}

		[ExchangeAttrs(true, "Order")]
		public OrderAppliedDiscountCollection AppliedDiscounts
		{
			get
			{
				if (_AppliedDiscounts == null)
				{
					// Without the table the collection is marked ManuallyFilled instead of being
					// loaded from the database, and SaveAttrs does not save it.
					_AppliedDiscounts = new OrderAppliedDiscountCollection(_BusinessCore, "AppliedDiscountsForOrder", this);
					if (!IsOrderAppliedDiscountSupported)
					{
						_AppliedDiscounts.ManuallyFilled = true;
					}
				}
				return _AppliedDiscounts;
			}

		}
		#endregion

        #region Ordered Products codes
        private OrderedProductCodeCollection _OrderedProductCodes = null;
        public OrderedProductCodeCollection OrderedProductCodes
        {
            get
            {
                if (_OrderedProductCodes == null)
                {
                    // Collects the codes of all ordered items into one manually filled collection,
                    // built once and kept.
                    OrderedProductCodeCollection res = new OrderedProductCodeCollection(_BusinessCore, "AllOrderedProductCodes");
                    res.ManuallyFilled = true;

                    for (int i = 0; i < OrderedProducts.Count; i++)
                    {
                        OrderedProduct orderedProduct = OrderedProducts[i];

                        res.AddRange(orderedProduct.OrderedProductCodes);
                    }
                    _OrderedProductCodes = res;
                }
                return _OrderedProductCodes;
            }
        }

        public bool HasBuyedLicences
        {
            // True when any ordered item carries at least one code.
            get { return OrderedProductCodes.Count > 0;  }
        }
        #endregion

        #region Ordered Product Codes

        public bool HasBuyedLicencesToSendInBody
        {
            get
            {
                // True when at least one code's product does not have LicenceCodes.SendAsPDF set.
                // The attribute defaults to false, so such a product also counts.
                for (int i = 0; i < OrderedProductCodes.Count; i++)
                {
                    OrderedProductCode oc = OrderedProductCodes[i];
                    if (oc.CodeInProduct.Product != null)
                    {
                        bool sendAsPdf = oc.CodeInProduct.Product.GetBoolAttr("LicenceCodes.SendAsPDF", false);
                        if (!sendAsPdf)
                            return true; // alespon jeden v body
                    }
                }
                return false;
            }
        }

        #endregion

    }


}
