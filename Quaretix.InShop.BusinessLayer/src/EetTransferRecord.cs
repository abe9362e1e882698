/*
 * Keeps one transfer record as a business object. EetTransferRecordAttributes holds the raw column
 * values, and EetTransferRecord exposes them through properties that call CheckAttributes before a
 * read and SetAttrribute on a write. The related Order, OrderPaymentMethod and EetProvider objects
 * are cached next to their ID fields and are resolved through GetPropertyValue and SetProperty.
 * FillValuesByOrder and FillValuesByOrderEx copy amounts and VAT from the linked Order, so that
 * Order must resolve first. Log entries go into a collection that is created on first use, is
 * saved after the record's own attributes, and makes GetPropertiesState report SERIALIZED whenever
 * it changes.
 */
using System;
using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Plain field holder for one record. The primary key is IDTransferRecord, which is exposed to
    /// BaseAttributes only through the GetPrimaryKey and SetPrimaryKey overrides.
    /// </summary>
    internal class EetTransferRecordAttributes: BaseAttributes
    {
        public override int GetPrimaryKey() { return this.IDTransferRecord; }
        public override void SetPrimaryKey(int Value) { this.IDTransferRecord = Value; }
        /// <summary>
        /// int.MinValue marks an ID as not set. The object setters below pass this same value when
        /// they are given null, so a missing reference is stored as int.MinValue and not as 0.
        /// </summary>
        public int IDTransferRecord = int.MinValue;
        public int IDOrder = int.MinValue;
        public int IDOrderPaymentMethod = int.MinValue;
        public int IDEETProvider = int.MinValue;
        /// <summary>
        /// Each attributes instance starts with a fresh random Guid rather than an empty one.
        /// </summary>
        public Guid guid = Guid.NewGuid();
        public string UUID = String.Empty;
        /// <summary>
        /// Dates start at DBEngine.DATETIME_NULL_VALUE rather than at the default DateTime value.
        /// </summary>
        public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime TransferDate = DBEngine.DATETIME_NULL_VALUE;
        public DateTime SendOn = DBEngine.DATETIME_NULL_VALUE;
        public DateTime ServerDate = DBEngine.DATETIME_NULL_VALUE;
        /// <summary>
        /// Amounts start at int.MinValue converted to double, which is -2147483648. A fill method
        /// that skips a field leaves this value in place.
        /// </summary>
        public double PaidAmount = int.MinValue;
        /// <summary>
        /// State, Mode, TransferType, InsertMethod and Reason are stored as short. The State,
        /// TransferType and InsertMethod properties cast to and from their enum types.
        /// </summary>
        public short State = 0;
        public bool IsPostponed = false;
        public bool IsTest = false;
        public bool InPlaygroundMode = false;
        public String SigningCode = String.Empty;
        public String SigningCodeDigest = String.Empty;
        public String TransferDocID = String.Empty;
        public String ReceivedTransferID = String.Empty;
        public double AmountNoVAT = int.MinValue;
        public double AmountVAT1 = int.MinValue;
        public double VAT1 = int.MinValue;
        public double AmountVAT2 = int.MinValue;
        public double VAT2 = int.MinValue;
        public double AmountVAT3 = int.MinValue;
        public double VAT3 = int.MinValue;
        public double UsedAmount1 = int.MinValue;
        public double UsedAmount2 = int.MinValue;
        public double UsedAmount3 = int.MinValue;
        public double AmountForNextUse = int.MinValue;
        public double NextUseAmount = int.MinValue;
        public short Mode = 0;
        public bool IsWarning = false;
        public bool ServerAsTest = false;
        public String Errors = String.Empty;
        public String Warnings = String.Empty;
        public String DataHash = String.Empty;
        public String CertHash = String.Empty;
        public String Str1 = String.Empty;
        public String Str2 = String.Empty;
        public String Str3 = String.Empty;
        public double OriginalAmount = int.MinValue;
        public double RateToMainCurrency = int.MinValue;
        public String OriginalCurrency = String.Empty;
        public String Remark = String.Empty;
        public bool Repeat = false;
        public short TransferType = 0;
        public short InsertMethod = 0;
        public short Reason = 0;
        public String InsertedBy = String.Empty;
    }


    public class EetTransferRecord : BaseBusinessObject
    {
        #region Member variables declaration
        private Order _Order;
        private OrderPaymentMethod _OrderPaymentMethod;
        private EetProvider _EetProvider;
        private EetTransferRecordLogCollection _TransferRecordLog;


        /// <summary>
        /// Replaces _Attributes with a new instance. All stored values are dropped, including the
        /// Guid generated by the old instance.
        /// </summary>
        protected override void CreateAttributes()
        {
            _Attributes = new EetTransferRecordAttributes();
        }

        protected override BaseAttributes Attributes => _Attributes;

        /// <summary>
        /// The base attributes are saved first, then the log collection. The log is saved only if
        /// TransferRecordLog or CreateLogItem has created it, so a record whose log was never
        /// touched saves no log entries.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            base.SaveAttrs(CheckVersion);
            if (_TransferRecordLog != null) _TransferRecordLog.SaveCollection(CheckVersion);
        }

        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState propState = base.GetPropertiesState();
            // Any change reported for the log collection overrides the base result with
            // SERIALIZED. An UNCHANGED log lets the base state pass through unchanged.
            propState = WriteCollectionToSaveInfos(_TransferRecordLog, "TransferRecordLog") == EnumSaveState.UNCHANGED ? propState : EnumSaveState.SERIALIZED;

            return propState;
        }

        #endregion

        private EetTransferRecordAttributes _Attributes = new EetTransferRecordAttributes();

        public EetTransferRecord(BusinessCore core) : base(core) {}
        public EetTransferRecord(BusinessCore core, int primaryKey) : base(core, primaryKey) {}
        public EetTransferRecord(BusinessCore core, ObjectAttributes objAttributes) : base(core, objAttributes) {}
        public EetTransferRecord(BusinessCore core, ObjectData objectData, string propertyName) : base(core, objectData, propertyName) {}

        /// <summary>
        /// Starts as an empty object through base(core), then LoadByGuid fills it using the given
        /// Guid.
        /// </summary>
        public EetTransferRecord(BusinessCore core, Guid guid) :base(core)
        {
            LoadByGuid(guid);
        }

        public EetTransferRecord(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        ///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
        ///</summary>
        public EetTransferRecord(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        #region Plain properties
        public int IDTransferRecord
        {
            // The key has no public setter, so it can only change through SetPrimaryKey on the
            // attributes.
            get { CheckAttributes("IDTransferRecord");   return _Attributes.GetPrimaryKey(); }
        }

        public int IDOrder
        {
            get { CheckAttributes("IDOrder"); return _Attributes.IDOrder; }
            set {
                // Only positive IDs are accepted. Zero, a negative number or int.MinValue is
                // ignored without an error, and both the ID and the cached Order stay as they
                // were. A positive ID builds a new Order for that key, stores the ID and calls
                // MarkAsUpdated directly instead of going through SetProperty.
                if (value > 0) { this._Order = new Order(this._BusinessCore, value); _Attributes.IDOrder = value; MarkAsUpdated(); }
            }
        }

        public int IDOrderPaymentMethod
        {
            get { CheckAttributes("IDOrderPaymentMethod"); return _Attributes.IDOrderPaymentMethod; }
            set {
                // Same rule as IDOrder: a value of 0 or less is ignored, and a positive one
                // replaces the cached OrderPaymentMethod and marks the record updated.
                if (value > 0) { this._OrderPaymentMethod = new OrderPaymentMethod(this._BusinessCore, value); _Attributes.IDOrderPaymentMethod = value; MarkAsUpdated(); }
            }
        }

        public int IDEETProvider
        {
            get { CheckAttributes("IDEETProvider"); return _Attributes.IDEETProvider; }
            set {
                // Same rule as IDOrder: a positive value builds a new EetProvider for that key,
                // and anything else is ignored.
                if (value > 0) { this._EetProvider = new EetProvider(this._BusinessCore, value); _Attributes.IDEETProvider = value; MarkAsUpdated(); }
            }
        }

        public Guid guid
        {
            get { CheckAttributes(); return _Attributes.guid; }
            set { _Attributes.guid = SetAttrribute(ref _Attributes.guid, value); }
        }

        public String UUID
        {
            get { CheckAttributes("UUID"); return _Attributes.UUID; }
            set { _Attributes.UUID = SetAttrribute(ref _Attributes.UUID, value); }
        }

        [ExchangeAttrs(true)]
        public double PaidAmount
        {
            get { CheckAttributes("PaidAmount"); return _Attributes.PaidAmount; }
            set { _Attributes.PaidAmount = SetAttrribute(ref _Attributes.PaidAmount, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime TransferDate
        {
            get { CheckAttributes("TransferDate"); return _Attributes.TransferDate; }
            set { _Attributes.TransferDate = SetAttrribute(ref _Attributes.TransferDate, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime CreatedOn
        {
            get { CheckAttributes("CreatedOn"); return _Attributes.CreatedOn; }
            set { _Attributes.CreatedOn = SetAttrribute(ref _Attributes.CreatedOn, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime SendOn
        {
            get { CheckAttributes("SendOn"); return _Attributes.SendOn; }
            set { _Attributes.SendOn = SetAttrribute(ref _Attributes.SendOn, value); }
        }

        [ExchangeAttrs(true)]
        public DateTime ServerDate
        {
            get { CheckAttributes("ServerDate"); return _Attributes.ServerDate; }
            set { _Attributes.ServerDate = SetAttrribute(ref _Attributes.ServerDate, value); }
        }
        [ExchangeAttrs(true)]
        public bool IsPostponed
        {
            get { CheckAttributes("IsPostponed"); return _Attributes.IsPostponed; }
            set { _Attributes.IsPostponed = SetAttrribute(ref _Attributes.IsPostponed, value); }
        }
        [ExchangeAttrs(true)]
        public bool IsTest
        {
            get { CheckAttributes("IsTest"); return _Attributes.IsTest; }
            set { _Attributes.IsTest = SetAttrribute(ref _Attributes.IsTest, value); }
        }

        [ExchangeAttrs(true)]
        public bool InPlaygroundMode
        {
            get { CheckAttributes("InPlaygroundMode"); return _Attributes.InPlaygroundMode; }
            set { _Attributes.InPlaygroundMode = SetAttrribute(ref _Attributes.InPlaygroundMode, value); }
        }
        
        [ExchangeAttrs(true)]
        public String ReceivedTransferID
        {
            get { CheckAttributes("ReceivedTransferID"); return _Attributes.ReceivedTransferID; }
            set { _Attributes.ReceivedTransferID = SetAttrribute(ref _Attributes.ReceivedTransferID, value); }
        }

        [ExchangeAttrs(true)]
        public String SigningCode
        {
            get { CheckAttributes("SigningCode"); return _Attributes.SigningCode; }
            set { _Attributes.SigningCode = SetAttrribute(ref _Attributes.SigningCode, value); }
        }

        [ExchangeAttrs(true)]
        public String SigningCodeDigest
        {
            get { CheckAttributes("SigningCodeDigest"); return _Attributes.SigningCodeDigest; }
            set { _Attributes.SigningCodeDigest = SetAttrribute(ref _Attributes.SigningCodeDigest, value); }
        }

        public String FIK
        {
            // FIK has no storage of its own. It reads and writes ReceivedTransferID, so both names
            // always show the same value.
            get { return this.ReceivedTransferID; }
            set { this.ReceivedTransferID = value; }
        }

        public String PKP
        {
            // PKP is another name for SigningCode and shares its stored value.
            get { return this.SigningCode; }
            set { this.SigningCode = value; }
        }

        public String BKP
        {
            // BKP is another name for SigningCodeDigest and shares its stored value.
            get { return this.SigningCodeDigest; }
            set { this.SigningCodeDigest = value; }
        }
        #endregion

        #region Object properties
        [ExchangeAttrs(true)]
        public Order Order
        {
            get
            {
                try
                {
                    // GetPropertyValue gets the cached _Order and the current IDOrder. Its result
                    // is written back into the cache, so later reads can reuse it.
                    return this._Order = (Order)this.GetPropertyValue("Order", this._Order, this.IDOrder);
                }
                catch (EPrimaryKeyIsNull) { return null; }
                catch (Exception) { return null; }
            }
            // When value is null, int.MinValue is passed as the new ID, which matches the unset
            // marker of the attributes.
            set { this._Order = (Order)this.SetProperty(this._Order, value, ref this._Attributes.IDOrder, (value != null ? value.IDOrder : int.MinValue)); }
        }

        [ExchangeAttrs(true)]
        public OrderPaymentMethod OrderPaymentMethod
        {
            get
            {
                try
                {
                    // The bare catch turns any failure into null, the same as the Order getter.
                    // Callers such as PaymentName must therefore check for null.
                    return this._OrderPaymentMethod = (OrderPaymentMethod)this.GetPropertyValue("OrderPaymentMethod", this._OrderPaymentMethod, this.IDOrderPaymentMethod);
                }
                catch { return null; }
            }
            set { this._OrderPaymentMethod = (OrderPaymentMethod)this.SetProperty(this._OrderPaymentMethod, value, ref this._Attributes.IDOrderPaymentMethod, (value != null ? value.IDOrderPaymentMethod : int.MinValue)); }
        }

        public EetProvider EetProvider
        {
            // There is no try/catch here, unlike Order and OrderPaymentMethod, so an exception
            // from GetPropertyValue reaches the caller.
            get { return this._EetProvider = (EetProvider)this.GetPropertyValue("EetProvider", this._EetProvider, this.IDEETProvider); }
            set { this._EetProvider = (EetProvider)this.SetProperty(this._EetProvider, value, ref this._Attributes.IDEETProvider, (value != null ? value.IDEETProvider : int.MinValue)); }
        }
        #endregion

        public String TransferDocId
        {
            get { CheckAttributes("TransferDocId"); return _Attributes.TransferDocID; }
            set { _Attributes.TransferDocID = SetAttrribute(ref _Attributes.TransferDocID, value); }
        }

        public double AmountNoVAT
        {
            get { CheckAttributes("AmountNoVAT"); return _Attributes.AmountNoVAT; }
            set { _Attributes.AmountNoVAT = SetAttrribute(ref _Attributes.AmountNoVAT, value); }
        }

        public double AmountVAT1
        {
            get { CheckAttributes("AmountVAT1"); return _Attributes.AmountVAT1; }
            set { _Attributes.AmountVAT1 = SetAttrribute(ref _Attributes.AmountVAT1, value); }
        }

        public double VAT1
        {
            get { CheckAttributes("VAT1"); return _Attributes.VAT1; }
            set { _Attributes.VAT1 = SetAttrribute(ref _Attributes.VAT1, value); }
        }

        public double AmountVAT2
        {
            get { CheckAttributes("AmountVAT2"); return _Attributes.AmountVAT2; }
            set { _Attributes.AmountVAT2 = SetAttrribute(ref _Attributes.AmountVAT2, value); }
        }

        public double VAT2
        {
            get { CheckAttributes("VAT2"); return _Attributes.VAT2; }
            set { _Attributes.VAT2 = SetAttrribute(ref _Attributes.VAT2, value); }
        }

        public double AmountVAT3
        {
            get { CheckAttributes("AmountVAT3"); return _Attributes.AmountVAT3; }
            set { _Attributes.AmountVAT3 = SetAttrribute(ref _Attributes.AmountVAT3, value); }
        }

        public double VAT3
        {
            get { CheckAttributes("VAT3"); return _Attributes.VAT3; }
            set { _Attributes.VAT3 = SetAttrribute(ref _Attributes.VAT3, value); }
        }

        public double AmountForNextUse
        {
            get { CheckAttributes("AmountForNextUse"); return _Attributes.AmountForNextUse; }
            set { _Attributes.AmountForNextUse = SetAttrribute(ref _Attributes.AmountForNextUse, value); }
        }

        public double NextUseAmount
        {
            get { CheckAttributes("NextUseAmount"); return _Attributes.NextUseAmount; }
            set { _Attributes.NextUseAmount = SetAttrribute(ref _Attributes.NextUseAmount, value); }
        }

        public double UsedAmount1
        {
            get { CheckAttributes("UsedAmount1"); return _Attributes.UsedAmount1; }
            set { _Attributes.UsedAmount1 = SetAttrribute(ref _Attributes.UsedAmount1, value); }
        }

        public double UsedAmount2
        {
            get { CheckAttributes("UsedAmount2"); return _Attributes.UsedAmount2; }
            set { _Attributes.UsedAmount2 = SetAttrribute(ref _Attributes.UsedAmount2, value); }
        }

        public double UsedAmount3
        {
            get { CheckAttributes("UsedAmount3"); return _Attributes.UsedAmount3; }
            set { _Attributes.UsedAmount3 = SetAttrribute(ref _Attributes.UsedAmount3, value); }
        }

        public EetTransferRecordState State
        {
            // Casts whatever short is stored to EetTransferRecordState. A number with no named
            // member still comes back typed as the enum.
            get { CheckAttributes("Mode"); return (EetTransferRecordState)_Attributes.State; }
            set { _Attributes.State = SetAttrribute(ref _Attributes.State, (short)value); }
        }

        public Int16 Mode
        {
            get { CheckAttributes("Mode"); return _Attributes.Mode; }
            set { _Attributes.Mode = SetAttrribute(ref _Attributes.Mode, value); }
        }

        public bool IsWarning
        {
            get { CheckAttributes("IsWarning"); return _Attributes.IsWarning; }
            set { _Attributes.IsWarning = SetAttrribute(ref _Attributes.IsWarning, value); }
        }

        public bool ServerAsTest
        {
            get { CheckAttributes("ServerAsTest"); return _Attributes.ServerAsTest; }
            set { _Attributes.ServerAsTest = SetAttrribute(ref _Attributes.ServerAsTest, value); }
        }

        public String Warnings
        {
            get { CheckAttributes("Warnings"); return _Attributes.Warnings; }
            set { _Attributes.Warnings = SetAttrribute(ref _Attributes.Warnings, value); }
        }

        public String Errors
        {
            get { CheckAttributes("Errors"); return _Attributes.Errors; }
            set { _Attributes.Errors = SetAttrribute(ref _Attributes.Errors, value); }
        }

        public String DataHash
        {
            get { CheckAttributes("DataHash"); return _Attributes.DataHash; }
            set { _Attributes.DataHash = SetAttrribute(ref _Attributes.DataHash, value); }
        }

        public String CertHash
        {
            get { CheckAttributes("CertHash"); return _Attributes.CertHash; }
            set { _Attributes.CertHash = SetAttrribute(ref _Attributes.CertHash, value); }
        }

        public String Str1
        {
            get { CheckAttributes("Str1"); return _Attributes.Str1; }
            set { _Attributes.Str1 = SetAttrribute(ref _Attributes.Str1, value); }
        }

        public String Str2
        {
            get { CheckAttributes("Str2"); return _Attributes.Str2; }
            set { _Attributes.Str2 = SetAttrribute(ref _Attributes.Str2, value); }
        }

        public String Str3
        {
            get { CheckAttributes("Str3"); return _Attributes.Str3; }
            set { _Attributes.Str3 = SetAttrribute(ref _Attributes.Str3, value); }
        }
        
        public double OriginalAmount
        {
            get { CheckAttributes("OriginalAmount"); return _Attributes.OriginalAmount; }
            set { _Attributes.OriginalAmount = SetAttrribute(ref _Attributes.OriginalAmount, value); }
        }

        public double RateToMainCurrency
        {
            get { CheckAttributes("RateToMainCurrency"); return _Attributes.RateToMainCurrency; }
            set { _Attributes.RateToMainCurrency = SetAttrribute(ref _Attributes.RateToMainCurrency, value); }
        }

        public String OriginalCurrency
        {
            get { CheckAttributes("OriginalCurrency"); return _Attributes.OriginalCurrency; }
            set { _Attributes.OriginalCurrency = SetAttrribute(ref _Attributes.OriginalCurrency, value); }
        }

        public String Remark
        {
            get { CheckAttributes("Remark"); return _Attributes.Remark; }
            set { _Attributes.Remark = SetAttrribute(ref _Attributes.Remark, value); }
        }

        public bool Repeat
        {
            get { CheckAttributes("Repeat"); return _Attributes.Repeat; }
            set { _Attributes.Repeat = SetAttrribute(ref _Attributes.Repeat, value); }
        }

        public EetTransferType TransferType
        {
            get { CheckAttributes("TransferType"); return (EetTransferType)_Attributes.TransferType; }
            set { _Attributes.TransferType = SetAttrribute(ref _Attributes.TransferType, (short)value); }
        }

        public EnumEetInsertMethod InsertMethod
        {
            get { CheckAttributes("InsertMethod"); return (EnumEetInsertMethod)_Attributes.InsertMethod; }
            set { _Attributes.InsertMethod = SetAttrribute(ref _Attributes.InsertMethod, (short)value); }
        }

        public Int16 Reason
        {
            get { CheckAttributes("Reason"); return _Attributes.Reason; }
            set { _Attributes.Reason = SetAttrribute(ref _Attributes.Reason, value); }
        }

        public String InsertedBy
        {
            get { CheckAttributes("InsertedBy"); return _Attributes.InsertedBy; }
            set { _Attributes.InsertedBy = SetAttrribute(ref _Attributes.InsertedBy, value); }
        }

        public EetTransferRecordLogCollection TransferRecordLog
        {
            get
            {
                // Created on first access with this record as owner. Both SaveAttrs and
                // GetPropertiesState look at the field only, so they see the log only after this
                // getter or CreateLogItem has run.
                if (_TransferRecordLog == null) _TransferRecordLog = new EetTransferRecordLogCollectionForTransfer(this._BusinessCore, "EETTransferRecordLog", this);
                return _TransferRecordLog;
            }
        }

        /// <summary>
        /// Each access to Order goes through its getter. If the Order cannot be resolved, the
        /// getter returns null and the first line throws a NullReferenceException before any field
        /// is set.
        /// </summary>
        public void FillValuesByOrder(double rateToMainCurrency)
        {
            OriginalCurrency = Order.CurrencyTextCode;
            OriginalAmount = Order.CustomerPriceAndPostagePackingWithVAT;
            RateToMainCurrency = rateToMainCurrency;

            // Converts the order total into the main currency. Example: a total of 1210 at rate 25
            // gives a PaidAmount of 30250, while OriginalAmount keeps 1210.
            PaidAmount = Order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;

		    // Only a tax payer gets the VAT breakdown. Otherwise AmountNoVAT and all the VAT slots
		    // keep what they held, which is int.MinValue on a new record.
		    if (this._BusinessCore.PriceModule.IAmTaxPayer)
			{
                // Slot 1 uses the rate with code VATRATE_STANDARD for the user's nest. An
                // exception from this lookup or from the two that follow is not caught, so it
                // leaves PaidAmount and the currency fields set and the VAT slots only partly
                // filled.
                VATRate standardVAT = new VATRate(_BusinessCore, "VATRATE_STANDARD", _BusinessCore.UserSession.UserNest.IDNest, true);
                int idVatRate = standardVAT.IDVATRate;
                AmountVAT1 = Order.GetPriceSumWithoutVATForVATRate(idVatRate) * rateToMainCurrency;
                VAT1 = Order.GetVATSumForVATRate(idVatRate) * rateToMainCurrency;
                VATRate reduceVAT1 = new VATRate(_BusinessCore, "VATRATE_REDUCED", _BusinessCore.UserSession.UserNest.IDNest, false);
                if (reduceVAT1 != null)
                {
                    int reduceVatRate1 = reduceVAT1.IDVATRate;
                    AmountVAT2 = Order.GetPriceSumWithoutVATForVATRate(reduceVatRate1) * rateToMainCurrency;
                    VAT2 = Order.GetVATSumForVATRate(reduceVatRate1) * rateToMainCurrency;
                }
                // Only the VATRATE_REDUCED2 lookup is guarded. If that rate does not exist
                // (EdbItmNotExists), slot 3 is set to 0.
                try
                {
                    VATRate reduceVAT2 = new VATRate(_BusinessCore, "VATRATE_REDUCED2", _BusinessCore.UserSession.UserNest.IDNest, false);
                    if (reduceVAT2 != null)
                    {
                        int reduceVatRate2 = reduceVAT2.IDVATRate;
                        AmountVAT3 = Order.GetPriceSumWithoutVATForVATRate(reduceVatRate2) * rateToMainCurrency;
                        VAT3 = Order.GetVATSumForVATRate(reduceVatRate2) * rateToMainCurrency;
                    }
                }
                catch (EdbItmNotExists)
                {
                    AmountVAT3 = 0;
                    VAT3 = 0;
                }
                // Each slot, and the amount with no VAT, is multiplied by the same rate, so every
                // stored figure is in the main currency.
                AmountNoVAT = Order.GetPriceWithNoVat() * rateToMainCurrency;
			}
			else
			{
				//faktura
			}
        }

        /// <summary>
        /// Works like FillValuesByOrder, but each slot matches VAT rates by their numeric value in
        /// vatCountry instead of by a fixed code. Several rate IDs can feed one slot.
        /// </summary>
        public void FillValuesByOrderEx(double rateToMainCurrency, Country vatCountry, double vatRate1, double vatRate2, double vatRate3)
        {
            OriginalCurrency = Order.CurrencyTextCode;
            OriginalAmount = Order.CustomerPriceAndPostagePackingWithVAT;
            RateToMainCurrency = rateToMainCurrency;

            PaidAmount = Order.CustomerPriceAndPostagePackingWithVAT * rateToMainCurrency;

            if (this._BusinessCore.PriceModule.IAmTaxPayer)
            {
                // Slot 1 always calls the Order sums with the matching IDs and vatRate1, even when
                // the array is empty. Slots 2 and 3 are set to 0 when no ID matches.
                int[] vatRatesForVatRateValue1 = getIDVatRatesForValue(vatRate1, vatCountry);
                AmountVAT1 = Order.GetPriceSumWithoutVATForVATRates(vatRatesForVatRateValue1, vatRate1) * rateToMainCurrency;
                VAT1 = Order.GetVATSumForVATRates(vatRatesForVatRateValue1, vatRate1) * rateToMainCurrency;

                int[] vatRatesForVatRateValue2 = getIDVatRatesForValue(vatRate2, vatCountry);
                if (vatRatesForVatRateValue2.Length > 0)
                {
                    AmountVAT2 = Order.GetPriceSumWithoutVATForVATRates(vatRatesForVatRateValue2, vatRate2) * rateToMainCurrency;
                    VAT2 = Order.GetVATSumForVATRates(vatRatesForVatRateValue2, vatRate2) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT2 = 0;
                    VAT2 = 0;
                }
                int[] vatRatesForVatRateValue3 = getIDVatRatesForValue(vatRate3, vatCountry);
                if (vatRatesForVatRateValue3.Length > 0)
                {
                    AmountVAT3 = Order.GetPriceSumWithoutVATForVATRates(vatRatesForVatRateValue3, vatRate3) * rateToMainCurrency;
                    VAT3 = Order.GetVATSumForVATRates(vatRatesForVatRateValue3, vatRate3) * rateToMainCurrency;
                }
                else
                {
                    AmountVAT3 = 0;
                    VAT3 = 0;
                }
                AmountNoVAT = Order.GetPriceWithNoVat() * rateToMainCurrency;
            }
            else
            {
                //faktura
            }
        }


        /// <summary>
        /// Walks every VAT rate from GetVatRates and reads its entry for vatCountry.IDCountry. A
        /// rate with no entry for that country is skipped. Example: for a target of 21 with entries
        /// 21.0, 15.0 and 20.7, the IDs of 21.0 and 20.7 are returned, in collection order. No
        /// match gives an empty array.
        /// </summary>
        int[] getIDVatRatesForValue(double vatRateValue, Country vatCountry)
        {
            System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
            VATRateCollection vatRates = _BusinessCore.GetVatRates();
            for (int i=0; i < vatRates.Count; i++)
            {
                VATRate vatRate = vatRates[i];
                CountryVATRate cVatRate = vatRate.CountryVATRates.FindValueByCountry(vatCountry.IDCountry);
                if (cVatRate != null && compareRateValue(cVatRate.Rate, vatRateValue) == 0)
                {
                    result.Add(vatRate.IDVATRate);
                }
            }
            return result.ToArray();
        }

        int compareRateValue(double rate1, double rate2)
        {
            // Rates count as equal when they differ by less than 0.5. Examples: (21, 20.6) gives
            // 0; (21, 20.5) differs by exactly 0.5 and gives 1; (10, 15) gives -1. The caller only
            // tests for 0.
            if (Math.Abs(rate1 - rate2) < 0.5)
                return 0;
            else if (rate1 > rate2)
                return 1;
            else
                return -1;
        }

        public EetTransferRecordLog CreateLogItem()
        {
            // The new entry gets this record as its owner and is stamped with local DateTime.Now.
            // It is added to the log, which is created if needed, and its State is set to INSERTED
            // only after it has been added.
            EetTransferRecordLog logItem = new EetTransferRecordLog(this._BusinessCore, this);
            logItem.CreatedOn = DateTime.Now;
            this.TransferRecordLog.Add(logItem);
            logItem.State = EetTransferRecordState.INSERTED;
            return logItem;
        }

        public EetTransferRecordLog LastTransferRecordLog
        {
            get
            {
                // Returns the entry at the highest index, which is the last one added, or null for
                // an empty log. Reading this property also creates the log collection.
                if (this.TransferRecordLog.Count > 0)
                    return this.TransferRecordLog[this.TransferRecordLog.Count - 1];
                else return null;
            }
        }        


        public void AddRemark(string msg)
        {
            // Joins remarks with ", ". Example: Remark "A" plus msg "B" gives "A, B". A null or
            // empty Remark is replaced by msg. The append is done in two assignments, each going
            // through SetAttrribute.
            if (!String.IsNullOrEmpty(this.Remark))
            {
                this.Remark += ", ";
                this.Remark += msg;
            }
            else
                this.Remark = msg;
        }

        public bool IsFinished
        {
            get
            {
                // CANCELLED and SUCCESS always count as finished. REQUEST_DENIED and
                // CREATION_FAILED count as finished only when Repeat is false; for example,
                // REQUEST_DENIED with Repeat true gives false. Every other state gives false.
                if (State == EetTransferRecordState.CANCELLED)
                    return true;
                else if (State == EetTransferRecordState.SUCCESS)
                    return true;
                else if ((State == EetTransferRecordState.REQUEST_DENIED) || (State == EetTransferRecordState.CREATION_FAILED))
                    return !Repeat;
                else
                    return false;
            }
        }

        public String OrderDocumentNumber
        {
            get
            {
                // Returns null when the Order cannot be resolved, because the Order getter turns
                // failures into null. The getter runs twice here.
                if (this.Order != null)
                    return this.Order.DocumentNumber;
                else
                    return null;
            }
        }

        public String PaymentName
        {
            get
            {
                // Returns null if either the OrderPaymentMethod or its PaymentMethod is null.
                if (this.OrderPaymentMethod != null && this.OrderPaymentMethod.PaymentMethod != null)
                    return this.OrderPaymentMethod.PaymentMethod.Name;
                else
                    return null;
            }
        }

    }
}
