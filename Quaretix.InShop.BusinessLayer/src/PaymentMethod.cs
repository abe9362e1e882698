/*
 * Models a shop payment method as a business object whose stored fields live in a
 * PaymentMethodAttributes record and are read and written through the base class helpers. Prices
 * are configured in the default currency, converted into the active currency with VAT and rounded,
 * and an optional percentage of the cart price can be added on top. A method can point to a parent
 * method: its identity, payment attributes, online and offline checks and built-in status are
 * resolved up that parent chain, with the child's values taking priority. Names and descriptions
 * come from a LanguageDependant object, falling back from the selected language to the shop's
 * default language. On save, the language data is written before the base record and the child
 * collections after it, and currency, country and domain filters are all read from the merged
 * attribute dictionary.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Linq;

using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Modules.PriceModule;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Throughout this class int.MinValue marks an ID or number that has not been set, for example
    /// IDParentPayment on a method with no parent or PaymentDiscount when no discount is
    /// configured.
    /// </summary>
    public class PaymentMethod : ISObjectBase
    {


        /// <summary>
        /// Result of GetMethodState: Disabled when UsageEnabled is false, DeliversNotSuported when
        /// no linked delivery method is enabled, otherwise Enabled.
        /// </summary>
        public enum EnumPaymentMethodUsing
        {
            Enabled,
            Disabled,
            DeliversNotSuported
        }

        /// <summary>
        /// Raw stored values behind the typed properties; the Attributes override hands this same
        /// instance to the base class.
        /// </summary>
        PaymentMethodAttributes _Attributes = new PaymentMethodAttributes();

        VATRate _VATRate;
        LanguageDependant _LanguageDependant;
        Currency _Currency;
        /// <summary>
        /// Delivery combos are only written and only counted as changed while this is true;
        /// SaveAttrs sets it back to false after saving them.
        /// </summary>
        bool _SaveCombo = false;
        PaymentDeliveryComboCollection _PaymentDeliveryCombos;
        PaymentMethodForcedAttrsCollection _PaymentMethodForcedAttrs;
        PaymentMethodMerchantAttrsCollection _PaymentMethodMerchantAttrs;
        PaymentMethodPaymentAttrsCollection _PaymentMethodPaymentAttrs;
        /// <summary>
        /// Static, so a single cached label is shared by every PaymentMethod instance once
        /// GetPrimaryKeyLabelLower has filled it.
        /// </summary>
        static string _primaryKeyLabelLower;
        /// <summary>
        /// Cache for RealPaymentPrice; once set, that property returns this same object on every
        /// later read.
        /// </summary>
        CalcPrice paymentPrice = null;
        PaymentMethod _ParentPayment = null;
        /// <summary>
        /// Merged attribute dictionary built on the first read of AllPaymentAttrs; null means it
        /// has not been built yet, which AllPaymentAttrsLoaded reports.
        /// </summary>
        Dictionary<string, string> _AllPaymentAttrs = null;

        #region badge
        /// <summary>
        /// Language ID whose attributes sit in _LanguageAttrs; int.MinValue means nothing has been
        /// looked up yet.
        /// </summary>
        private int _LangID = int.MinValue;
        /// <summary>
        /// attributes for certain language
        /// </summary>
        LanguageAttrs _LanguageAttrs = null;

        #endregion


        /// <summary>
        /// Vychozi jazykove attributy
        /// </summary>
        LanguageAttrs _DefaultLangAttrs = null;

        /// <summary>
        /// Always throws, so every instance has to come from one of the constructors that take a
        /// BusinessCore.
        /// </summary>
        public PaymentMethod()
        {
            throw new NotImplementedException("Nespravne uziti, tento konstruktor se nesmi volat");
        }
        /// <summary>
        /// Loads an existing payment method identified by its primary key through the base
        /// constructor.
        /// </summary>
        public PaymentMethod(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        /// <summary>
        /// Looks the method up by external ID within the given nest; a LanguageDependant is created
        /// only when the base leaves the object in the INSERTED save state, so a new record has
        /// somewhere to keep its texts.
        /// </summary>
        public PaymentMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (_SaveState == EnumSaveState.INSERTED) _LanguageDependant = new LanguageDependant(inBusinessCore);
        }
        /// <summary>
        /// Builds the object from already loaded ObjectData found under the given property path.
        /// </summary>
        public PaymentMethod(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Vytvori novy objekt
        /// </summary>
        /// <param name="inBusinessCore"></param>
        public PaymentMethod(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PAYMENTMETHOD, inBusinessCore)
        {
            // A new method gets its own LanguageDependant right away; SaveAttrs saves it first and
            // copies its ID into IDLanguageDependant.
            _LanguageDependant = new LanguageDependant(inBusinessCore);
        }

        /// <summary>
        /// Vytvori nove objekt na zaklade casti dat
        /// </summary>
        /// <param name="core"></param>
        /// <param name="attrs"></param>
        public PaymentMethod(BusinessCore core, ObjectAttributes attrs)
            : base(core, attrs)
        {

        }





        //============================================================================

        public int IDPaymentMethod
        {
            // Unlike the other attribute properties this getter reads the value without calling
            // CheckAttributes.
            get { return _Attributes.IDPaymentMethod; }
        }

        /// <summary>
        /// Every attribute property below follows this pattern: the getter calls CheckAttributes
        /// with the property name and then returns the field, and the setter stores whatever
        /// SetAttrribute returns for the field, new value and name.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool UsageEnabled
        {
            get
            {
                CheckAttributes("UsageEnabled");
                return _Attributes.UsageEnabled;
            }
            set { _Attributes.UsageEnabled = SetAttrribute<bool>(ref _Attributes.UsageEnabled, value, "UsageEnabled"); }
        }
        [ExchangeAttrs(true)]
        public double PaymentPrice
        {
            get
            {
                CheckAttributes("PaymentPrice");
                return _Attributes.PaymentPrice;
            }
            set { _Attributes.PaymentPrice = SetAttrribute<double>(ref _Attributes.PaymentPrice, value, "PaymentPrice"); }
        }
        [ExchangeAttrs(true)]
        public double MaxPrice
        {
            get
            {
                CheckAttributes("MaxPrice");
                return _Attributes.MaxPrice;
            }
            set { _Attributes.MaxPrice = SetAttrribute<double>(ref _Attributes.MaxPrice, value, "MaxPrice"); }
        }
        [ExchangeAttrs(true)]
        public short PaymentType
        {
            get
            {
                CheckAttributes("PaymentType");
                return _Attributes.PaymentType;
            }
            set { _Attributes.PaymentType = SetAttrribute<short>(ref _Attributes.PaymentType, value, "PaymentType"); }
        }
        [ExchangeAttrs(true)]
        public int Ordering
        {
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set { _Attributes.Ordering = SetAttrribute<int>(ref _Attributes.Ordering, value, "Ordering"); }
        }

        /// <summary>
        /// Uses zero cart values, so a configured PaymentDiscount contributes nothing and only the
        /// fixed price is converted and rounded.
        /// </summary>
        private CalcPrice CalcPaymentPrice()
        {
            return CalcPaymentPrice(0, 0);
        }

        /// <summary>
        /// Resolves the method's VAT rate for the active VAT country, falling back to a new
        /// CountryVATRate for that country when IDVATRate has no match. The fixed price is set in
        /// the default currency, exchanged into the active currency and recalculated for the rate.
        /// If a discount is configured, that percentage of the given cart totals is passed to
        /// AddValues. Finally the price is rounded using the shop's round type and the CARTITEM
        /// calculation level.
        /// </summary>
        private CalcPrice CalcPaymentPrice(double cartPriceWithDelivery, double cartPriceWithDeliveryWithVat)
        {
            CountryVATRate vatRate = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
            if (vatRate == null)
                vatRate = new CountryVATRate(this._BusinessCore, this._BusinessCore.PriceModule.ActiveVatCountry);

            // vsechno se prepocita z defaultni meny, zadane hodnoty jsou ve default mene
            CalcPrice calc = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, vatRate);
            // Both the net and the gross stored values are carried into the conversion; neither is
            // derived from the other at this point.
            calc.Value = this.PaymentPrice;
            calc.ValueWithVat = this.PaymentPriceWithVat;
            calc.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
            calc.CalculatePricesForVat(vatRate);

            // The block runs whenever PaymentDiscount holds a value other than the int.MinValue
            // marker, including zero.
            if (!false && PaymentDiscount != int.MinValue)
            {
                CalcPrice clcDiscount =
                    new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, vatRate);
                clcDiscount.Value = cartPriceWithDelivery;
                clcDiscount.ValueWithVat = cartPriceWithDeliveryWithVat;
                // PaymentDiscount is a percentage: with a value of 2 and cart totals of 1000 and
                // 1210, the multiplier is 0.02 and the amounts passed on are 20 and 24.2.
                clcDiscount.Multiply(PaymentDiscount * 0.01);
                calc.AddValues(clcDiscount.Value, clcDiscount.ValueWithVat);
            }

            // The rounding level is looked up by the numeric value of
            // EnumCalculationLevel.CARTITEM used as a primary key.
            PriceCalculationLevel pcl = (PriceCalculationLevel) _BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey(Convert.ToInt32(EnumCalculationLevel.CARTITEM));
            calc.RoundPrice(_BusinessCore.PriceModule.RoundType, pcl);

            return calc;
        }

        /// <summary>
        /// Computed once without cart totals and then cached in paymentPrice; use
        /// GetRealPaymentPrice when the percentage part must reflect a cart.
        /// </summary>
        public CalcPrice RealPaymentPrice
        {
            get
            {

                if (paymentPrice == null)
                    paymentPrice = CalcPaymentPrice();
                return paymentPrice;
            }
        }
        /// <summary>
        /// Recomputes on every call and does not touch the cached RealPaymentPrice.
        /// </summary>
        public CalcPrice GetRealPaymentPrice(double cartPriceWithDelivery, double cartPriceWithDeliveryWithVat)
        {
            return CalcPaymentPrice(cartPriceWithDelivery, cartPriceWithDeliveryWithVat);

        }

        [ExchangeAttrs(true)]
        public double PaymentPriceWithVat
        {
            get
            {
                CheckAttributes("PaymentPriceWithVAt");
                return _Attributes.PaymentPriceWithVat;
            }
            set { _Attributes.PaymentPriceWithVat = SetAttrribute<double>(ref _Attributes.PaymentPriceWithVat, value, "PaymentPriceWithVat"); }
        }
        [ExchangeAttrs(true)]
        public double PaymentDiscount
        {
            get
            {
                CheckAttributes("PaymentDiscount");
                return _Attributes.PaymentDiscount;
            }
            set { _Attributes.PaymentDiscount = SetAttrribute<double>(ref _Attributes.PaymentDiscount, value, "PaymentDiscount"); }
        }

        /// <summary>
        /// True when any of the discount, the net price or the gross price is both set and
        /// non-zero; for example a price of 0, a gross price of 0 and an unset discount give false.
        /// </summary>
        public bool IsChargeOrDiscount
        {
            get
            {
                return ((PaymentDiscount != int.MinValue && PaymentDiscount != 0) ||
                       (PaymentPrice != int.MinValue && PaymentPrice != 0) ||
                       (PaymentPriceWithVat != int.MinValue && PaymentPriceWithVat != 0));
            }
        }

        [ExchangeAttrs(true)]
        public double MinPrice
        {
            get
            {
                CheckAttributes("MinPrice");
                return _Attributes.MinPrice;
            }
            set { _Attributes.MinPrice = SetAttrribute<double>(ref _Attributes.MinPrice, value, "MinPrice"); }
        }
        [ExchangeAttrs(true)]
        public bool MinMaxPriceWithVat
        {
            get
            {
                CheckAttributes("MinMaxPriceWithVat");
                return _Attributes.MinMaxPriceWithVat;
            }
            set { _Attributes.MinMaxPriceWithVat = SetAttrribute<bool>(ref _Attributes.MinMaxPriceWithVat, value, "MinMaxPriceWithVat"); }
        }
        [ExchangeAttrs(true)]
        public bool QueryForPaymentState
        {
            get
            {
                CheckAttributes("QueryForPaymentState");
                return _Attributes.QueryForPaymentState;
            }
            set { _Attributes.QueryForPaymentState = SetAttrribute<bool>(ref _Attributes.QueryForPaymentState, value, "QueryForPaymentState"); }
        }
        [ExchangeAttrs(true)]
        public short AccountType
        {
            get
            {
                CheckAttributes("AccountType");
                return _Attributes.AccountType;
            }
            set { _Attributes.AccountType = SetAttrribute<short>(ref _Attributes.AccountType, value, "AccountType"); }
        }

        /// <summary>
        /// AccountType is a bit mask, and 0 means every account type is allowed. Otherwise every
        /// bit of the requested type must be present: with AccountType 3, a type of value 2 gives 2
        /// &amp; 3 = 2 and passes, while a type of value 4 gives 0 and fails.
        /// </summary>
        public bool IsEnabledForAccountType(EnumAccountType type)
        {
            return (((short)type & AccountType) == (short)type || AccountType == 0);
        }



		/// <summary>
		/// MinPrice is treated as a gross amount in the default currency and exchanged into the
		/// active currency. It uses a fresh CountryVATRate for the active VAT country rather than
		/// this method's own VAT rate.
		/// </summary>
		public double GetMinPriceForActiveCurrency()
		{
			CalcPrice clcPrice = new CalcPrice( _BusinessCore, _BusinessCore.PriceModule.DefaultCurrency,
					new CountryVATRate( _BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry ) );
			clcPrice.ValueWithVat = MinPrice;
			clcPrice.ExchangeCurrency( _BusinessCore.PriceModule.ActiveCurrency );
			return clcPrice.ValueWithVat;
		}

		/// <summary>
		/// A MaxPrice of zero or less means no upper limit, and double.MaxValue is returned without
		/// any currency conversion; a positive MaxPrice is exchanged like the minimum.
		/// </summary>
		public double GetMaxPriceForActiveCurrency()
		{
			CalcPrice clcPrice = new CalcPrice( _BusinessCore, _BusinessCore.PriceModule.DefaultCurrency,
					new CountryVATRate( _BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry ) );
			if( MaxPrice > 0 )
			{
				clcPrice.ValueWithVat = MaxPrice;
				clcPrice.ExchangeCurrency( _BusinessCore.PriceModule.ActiveCurrency );
			}
			else
				clcPrice.ValueWithVat = double.MaxValue;
			return clcPrice.ValueWithVat;
		}

		/// <summary>
		/// The ID properties are read-only here; they change only through the matching object
		/// setters, such as VATRate, Currency and ParentPayment, which write the ID via
		/// SetProperty.
		/// </summary>
		public int IDLanguageDependant
        {
            get
            {
                CheckAttributes("IDLanguageDependant");
                return _Attributes.IDLanguageDependant;
            }
        }
        public int IDCurrency
        {
            get
            {
                CheckAttributes("IDCurrency");
                return _Attributes.IDCurrency;
            }
        }
        public int IDParentPayment
        {
            get
            {
                CheckAttributes("IDParentPayment");
                return _Attributes.IDParentPayment;
            }
        }
        public int IDVATRate
        {
            get
            {
                CheckAttributes("IDVATRate");
                return _Attributes.IDVATRate;
            }
        }

        [ExchangeAttrs(true)]
        public VATRate VATRate
        {
            // GetPropertyValue receives the cached field together with the ID and its result is
            // stored back into the field, so later reads pass the cached object along.
            get { return _VATRate = (VATRate) GetPropertyValue("VATRate", _VATRate, IDVATRate); }
            set
            {
                // Stores the new object and writes its IDVATRate into the attributes, or
                // int.MinValue when null is assigned.
                _VATRate = (VATRate) SetProperty(_VATRate, value, ref _Attributes.IDVATRate,
                                                value != null ? value.IDVATRate : int.MinValue, "VATRate");
            }
        }

        /// <summary>
        /// ID parent platby
        /// </summary>
        public string PaymentOriginalID
        {
            // Walks up the parent chain and returns the UniqueID of the topmost method, the one
            // with no parent; a method without a parent returns its own UniqueID.
            get 
            {
                if (IDParentPayment == int.MinValue)
                    return UniqueID;
                else
                    return ParentPayment.PaymentOriginalID;
            }           
        }

        #region nastaveni zavisle na jazyku

        /// <summary>
        /// Reading falls back from the selected language to the default language and then to null.
        /// Writing first creates the texts for the active language when none are selected, then
        /// sets the value through SelectedLangAttrs.
        /// </summary>
        public string Name
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Name;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Name;
                else
                    return null;
            }
            set 
            {
                if (SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                SelectedLangAttrs.Name = value;
            }
        }

        /// <summary>
        /// Same fallback and write path as Name, applied to the description text.
        /// </summary>
        public string Description
        {
            get
            {
                if (SelectedLangAttrs != null)
                    return SelectedLangAttrs.Description;
                else if (DefaultLangAttrs != null)
                    return DefaultLangAttrs.Description;
                else
                    return null;
            }
            set 
            {
                if (SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                SelectedLangAttrs.Description = value;
            }
        }

        #endregion

		public LanguageDependant LanguageDependant
		{
			// Resolved through GetPropertyValue by IDLanguageDependant unless a LanguageDependant
			// is already held, for example the one created for a new method.
			get { return _LanguageDependant = (LanguageDependant) GetPropertyValue("LanguageDependant", _LanguageDependant, IDLanguageDependant); }
		}

		[ExchangeAttrs(true)]
		public Currency Currency
		{
			get { return _Currency = (Currency) GetPropertyValue("Currency", _Currency, IDCurrency); }
			set
			{
				_Currency = (Currency) SetProperty(_Currency, value, ref _Attributes.IDCurrency,
					value != null ? value.IDCurrency : int.MinValue, "Currency");
			}
		}

		[ExchangeAttrs(true)]
		public PaymentMethod ParentPayment
		{
			get { return _ParentPayment = (PaymentMethod) GetPropertyValue("ParentPayment", _ParentPayment, IDParentPayment); }
			set
			{
				_ParentPayment = (PaymentMethod) SetProperty(_ParentPayment, value, ref _Attributes.IDParentPayment,
					value != null ? value.IDPaymentMethod : int.MinValue, "ParentPayment");
			}
		}

		/// <summary>
		/// Callers set this after changing PaymentDeliveryCombos so that the next save writes them;
		/// see SaveAttrs.
		/// </summary>
		public bool SaveCombo
		{
			get { return _SaveCombo; }
			set { _SaveCombo = value; }
		}

        [ExchangeAttrs(true, "PaymentMethod")]
		public PaymentDeliveryComboCollection PaymentDeliveryCombos
		{
			get
			{
				// Each child collection is created on first read and bound to this method, so a
				// null field means the collection was never touched; the save code skips null
				// collections.
				if (_PaymentDeliveryCombos == null) _PaymentDeliveryCombos = new PaymentDeliveryComboCollectionForPayment(_BusinessCore, "PaymentDeliveries", this);
				return _PaymentDeliveryCombos;
			}
		}

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodForcedAttrsCollection PaymentMethodForcedAttrs
        {
            get
            {
                // Forced attributes are applied last when AllPaymentAttrs is built, so their
                // values override payment and merchant attributes with the same name.
                if (_PaymentMethodForcedAttrs == null) _PaymentMethodForcedAttrs = new PaymentMethodForcedAttrsCollection(_BusinessCore, "PaymentMethodForcedAttrs", this);
                return _PaymentMethodForcedAttrs;
            }
        }

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodMerchantAttrsCollection PaymentMethodMerchantAttrs
        {
            get
            {
                if (_PaymentMethodMerchantAttrs == null) _PaymentMethodMerchantAttrs = new PaymentMethodMerchantAttrsCollection(_BusinessCore, "PaymentMethodMerchantAttrs", this);
                return _PaymentMethodMerchantAttrs;
            }
        }

        [ExchangeAttrs(true, "PaymentMethod")]
        public PaymentMethodPaymentAttrsCollection PaymentMethodPaymentAttrs
        {
            get
            {
                if (_PaymentMethodPaymentAttrs == null) _PaymentMethodPaymentAttrs = new PaymentMethodPaymentAttrsCollection(_BusinessCore, "PaymentMethodPaymentAttrss", this);
                return _PaymentMethodPaymentAttrs;
            }
        }

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override BaseModule Get_Module()
        {
            // Binds this business object to the payment method module of the order core.
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }


        /// <summary>
        /// The LanguageDependant is saved before the base record so that, for a newly inserted
        /// method, its generated ID can be copied into IDLanguageDependant before the attributes
        /// are written. Delivery combos are saved only when _SaveCombo is set, and the flag is then
        /// cleared. Merchant and payment attributes are saved after base.SaveAttrs has written this
        /// record.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_LanguageDependant != null)
            {
                _LanguageDependant.Save(CheckVersion);
                if (_SaveState == EnumSaveState.INSERTED)
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant; 
            }

            base.SaveAttrs(CheckVersion);

            if( _SaveCombo )
            {
                if (this._PaymentDeliveryCombos != null) _PaymentDeliveryCombos.SaveCollection(CheckVersion);
                _SaveCombo = false;
            }

            if (_PaymentMethodMerchantAttrs != null) _PaymentMethodMerchantAttrs.SaveCollection(CheckVersion);
            if (_PaymentMethodPaymentAttrs != null) _PaymentMethodPaymentAttrs.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Starts from the base state and upgrades it to UPDATED as soon as the language data or
        /// any tracked collection reports something other than UNCHANGED. Delivery combos are
        /// considered only while _SaveCombo is set.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState stateProps = base.GetPropertiesState();
            stateProps = (WriteSinglePropertyToSaveInfos(_LanguageDependant, "LanguageDependant") == EnumSaveState.UNCHANGED ? stateProps : EnumSaveState.UPDATED);
            stateProps = (WriteCollectionToSaveInfos(_PaymentMethodMerchantAttrs, "PaymentMethodMerchantAttrs") == EnumSaveState.UNCHANGED ? stateProps : EnumSaveState.UPDATED);
            stateProps = (WriteCollectionToSaveInfos(_PaymentMethodPaymentAttrs, "PaymentMethodPaymentAttrs") == EnumSaveState.UNCHANGED ? stateProps : EnumSaveState.UPDATED);
            if (_SaveCombo)
            {
                stateProps = (WriteCollectionToSaveInfos(_PaymentDeliveryCombos, "PaymentDeliveryCombos") == EnumSaveState.UNCHANGED ? stateProps : EnumSaveState.UPDATED);
            }
            return stateProps;
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cached value is not treated as cached, so the base method is called
            // again on the next request.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;
            
            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Uniqueid metody nebo originalni platby pokud je metoda dcerinna
        /// Urcuje se pouzitou platebni branou
        /// </summary>
        public string PaymentIdent
        {
            get
            {
                // Same parent-chain walk as PaymentOriginalID, giving the UniqueID of the topmost
                // ancestor.
                if (IDParentPayment == int.MinValue)
                    return UniqueID;
                else
                    return ParentPayment.PaymentIdent;
            }
        }

        /// <summary>
        /// Recurses to the parent first and then writes this method's own payment attributes, so a
        /// child overrides inherited entries with the same name. For example, a parent with A=1 and
        /// a child with A=2 leave A=2. The caller's dictionary and its key comparer are used as
        /// they are.
        /// </summary>
        internal void ReadPaymentAttrs(ref Dictionary<string, string> PaymentAttrs)
        {
            if (IDParentPayment != int.MinValue)
            {
                ParentPayment.ReadPaymentAttrs(ref PaymentAttrs);  
            }

            for (int i = 0; i < PaymentMethodPaymentAttrs.Count; i++)
            {
                PaymentAttrs[PaymentMethodPaymentAttrs[i].Name] = PaymentMethodPaymentAttrs[i].Value;
            }
        }

        public bool AllPaymentAttrsLoaded 
        {
            get { return (this._AllPaymentAttrs != null); }
        }
        /// <summary>
        /// Built once, in increasing priority: inherited and own payment attributes, then this
        /// method's merchant attributes, then its forced attributes. Merchant and forced attributes
        /// of parent methods are not included, and later changes to the collections are not seen
        /// once the dictionary exists.
        /// </summary>
        public Dictionary<string, string> AllPaymentAttrs
        {
            get
            {

                if (_AllPaymentAttrs == null)
                {
                    // Keys compare case-insensitively, so "EnabledCurrencies" and
                    // "enabledcurrencies" address the same entry.
                    _AllPaymentAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    ReadPaymentAttrs(ref _AllPaymentAttrs); 

                    for (int i = 0; i < PaymentMethodMerchantAttrs.Count; i++)
                    {
                        _AllPaymentAttrs[PaymentMethodMerchantAttrs[i].Name] = PaymentMethodMerchantAttrs[i].Value;
                    }

                    for (int i = 0; i < PaymentMethodForcedAttrs.Count; i++)
                    {
                        _AllPaymentAttrs[PaymentMethodForcedAttrs[i].Name] = PaymentMethodForcedAttrs[i].Value;
                    }
                }

                return _AllPaymentAttrs;

            }
        }

        /// <summary>
        /// Jazykove zavisle polozky metody platby.
        /// </summary>
        [ExchangeAttrs(true, "LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            // Exposes the LanguageDependant's text collection cast to LanguageAttrsCollection;
            // reading it resolves LanguageDependant first.
            get { return (LanguageAttrsCollection)this.LanguageDependant.LanguageAttrs; }
        }


        /// <summary>
        /// Jazykove zavisle atributy na zaklade aktivniho jazyka 
        /// </summary>
        public LanguageAttrs SelectedLangAttrs
        {
            get 
            {
                // Which language is selected is decided by the LanguageDependant object, not by
                // this class.
                return this.LanguageDependant.SelectedLangAttrs;
            }
        }


        /// <summary>
        /// Prida doucu platbu. Pokud ji jiz obsahuje, je vracena puvodni
        /// </summary>
        /// <param name="Delivery"></param>
        /// <returns></returns>
        public PaymentDeliveryCombo AddDeliveryMethod(DeliveryMethod Delivery)
        {
            // Searches the combos with DeliveryMethod.Compare and returns an existing match
            // unchanged; otherwise a new combo is created and added. _SaveCombo is not set here,
            // so callers that want the change saved must set SaveCombo.
            PaymentDeliveryCombo combo;

            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                if (Delivery.Compare(PaymentDeliveryCombos[i].DeliveryMethod)) return PaymentDeliveryCombos[i];
            }

            combo = new PaymentDeliveryCombo(_BusinessCore, this, Delivery, true);
            PaymentDeliveryCombos.Add(combo);

            return combo;
        }

        /// <summary>
        /// Odstrani doucu platbu. Pokud ji neobsahuje, je vyvolana vyjimka.
        /// </summary>
        /// <param name="Delivery"></param>
        public void RemoveDeliveryMethod(DeliveryMethod Delivery)
        {
            // Removes only the first combo whose delivery method matches and throws
            // EdbItmNotExists when none does; as with adding, saving requires SaveCombo.
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                if (Delivery.Compare(PaymentDeliveryCombos[i].DeliveryMethod))
                {
                    PaymentDeliveryCombos.Remove(i);
                    return;
                }
            }

            throw new EdbItmNotExists();
        }

        public void MarkUnchangedAsChanged()
        {
            // Marks the object as updated through the base class even when no attribute has
            // changed.
            this.MarkAsUpdated();
        }

        /// <summary>
        /// Nastavi jazykove zavise polozky platby.
        /// </summary>
        /// <param name="Language">Jazyk</param>
        /// <returns></returns>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            // Returns the existing texts for the language when its IDLanguage is already present,
            // so repeated calls never add a duplicate; otherwise a new LanguageAttrs is created
            // and added.
            LanguageAttrs attrs;

            for (int i = 0; i < this.LanguageAttrs.Count; i++)
            {
                if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage) return this.LanguageAttrs[i];
            }

            attrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant, Language, true);
            this.LanguageAttrs.Add(attrs);
            return attrs;
        }

        /// <summary>
        /// Dohleda jazykoveho overlaye pro zadany jazyk.
        /// </summary>
        /// <param name="IDLanguage">Jazyk</param>
        /// <returns>Jazykovy overlay</returns>
        public LanguageAttrs GetLanguageAttrs(int IDLanguage)
        {
            // Keeps only the most recent lookup: a repeated ID returns the cached result,
            // including a null one, while a different ID replaces the cache.
            if (this._LangID == IDLanguage) return this._LanguageAttrs;
            
            this._LanguageAttrs = this.LanguageDependant.GetLanguageAttrs(IDLanguage);
            this._LangID = IDLanguage;
            return this._LanguageAttrs;
        }

        public override void PrefillValues()
        {
            // Nothing is added when no active language is set.
            if (_BusinessCore.ActiveLanguage != null)
                AddLanguageAttrs(_BusinessCore.ActiveLanguage);
        }

        public string DefaultNameCS
        {
            // The default-name properties pass straight through to the LanguageDependant object,
            // resolving it on access.
            get { return this.LanguageDependant.DefaultNameCS; }
            set { this.LanguageDependant.DefaultNameCS = value; }
        }
        public string DefaultNameSK
        {
            get { return this.LanguageDependant.DefaultNameSK; }
            set { this.LanguageDependant.DefaultNameSK = value; }
        }
        public string DefaultNameDE
        {
            get { return this.LanguageDependant.DefaultNameDE; }
            set { this.LanguageDependant.DefaultNameDE = value; }
        }
        public string DefaultNameEN
        {
            get { return this.LanguageDependant.DefaultNameEN; }
            set { this.LanguageDependant.DefaultNameEN = value; }
        }

        /// <summary>
        /// Jazykove zavisle atributy pro nakonfigurovane vychozi jazyky na obchode.
        /// </summary>
        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                // SetDefLangAttrs can leave the field null, in which case every read tries to load
                // it again.
                if (this._DefaultLangAttrs == null)
                    this.SetDefLangAttrs(this._BusinessCore.GetDefaultLanguage());
                return this._DefaultLangAttrs;
            }
        }

        /// <summary>
        /// Je metoda platby predpresouvaci nebo tato metoda
        /// </summary>
        public bool IsOfflineBank
        {
            get
            {
                // True when this method or any ancestor has the UniqueID "OFFLINE-BANK".
                if (this.UniqueID == "OFFLINE-BANK") 
                    return true;
                else if (this.ParentPayment != null)
                    return this.ParentPayment.IsOfflineBank;
                else
                    return false;
            }
        }


        /// <summary>
        /// Nastaveni vychoziho jazyka
        /// </summary>
        /// <param name="language">Vychozi jazyk</param>
        private void SetDefLangAttrs(Language language)
        {
            // Throws EActiveLanguageNotSet when the shop has no default language. It reloads only
            // when nothing is held or the held texts belong to another language. Data already
            // loaded under the property path is preferred; otherwise the texts are fetched through
            // LanguageDependant. The handled failure exceptions leave the field null.
            if (_BusinessCore.GetDefaultLanguage() != null)
            {
                if (this._DefaultLangAttrs == null ||
                 !(this._DefaultLangAttrs.IDLanguage == language.IDLanguage))
                {
                    string propName = GetThisPropertyName();
                    // Nested objects prefix their own property path, for example
                    // "Payment.DefaultLanguageAttrs"; a top-level object uses
                    // "DefaultLanguageAttrs".
                    propName = propName == String.Empty ? "DefaultLanguageAttrs" : propName + ".DefaultLanguageAttrs";

                    if (IsExistsPropertyObjectData(propName))
                    {
                        try
                        {
                            this._DefaultLangAttrs = new LanguageAttrs(_BusinessCore, _ObjectData, propName);
                        }
                        catch (EPrimaryKeyIsNull)
                        {
                            this._DefaultLangAttrs = null;
                        }
                    }
                    else
                    {
                        try
                        {
                            this._DefaultLangAttrs = new LanguageAttrs(_BusinessCore, this.LanguageDependant,
                                language, false);
                        }
                        catch (EObjectNotInserted)
                        {
                            this._DefaultLangAttrs = null;
                        }
                        catch (EdbItmNotExists)
                        {
                            this._DefaultLangAttrs = null;
                        }
                    }
                }
            }
            else throw new EActiveLanguageNotSet();
        }


        // kopiruje jazykove zavisle atributy z prave oznaceneho jazyka do jazyku language


        public override void CopyLangTexts(Language lang)
        {
            // Copying and checking language texts are both handled entirely by the
            // LanguageDependant object.
            this.LanguageDependant.CopyLangTexts(lang);
        }

        public override bool ExistLangTexts(Language lang)
        {
            return this.LanguageDependant.ExistLangTexts(lang);
        }

        public EnumPaymentMethodUsing GetMethodState()
        {
            // A disabled method reports Disabled without looking at its deliveries.
            if (!UsageEnabled)
                return EnumPaymentMethodUsing.Disabled;
            else
            {
                bool available = false;
                // The loop stops at the first combo whose delivery method is enabled; a method
                // with no combos at all reports DeliversNotSuported.
                for (int i=0; i<PaymentDeliveryCombos.Count; i++)
                {
                    available = false;
                    if (PaymentDeliveryCombos[i].DeliveryMethod.UsageEnabled)
                    {
                        available = true;
                        break;
                    }
                }
                if (!available)
                    return EnumPaymentMethodUsing.DeliversNotSuported;
                else
                    return EnumPaymentMethodUsing.Enabled;
            }
        }

        public string GetPaymentAttribute(string name)
        {
            return GetPaymentAttribute(name, string.Empty, string.Empty);

        }
        /// <summary>
        /// With a currency code, the prefixed key is tried first and the plain name second. For
        /// example, name "MerchantId" with "EUR" tries "EUR-MerchantId" and then "MerchantId". A
        /// found value equal to a non-empty emptyValue becomes null, and a missing key also gives
        /// null.
        /// </summary>
        public string GetPaymentAttribute(string name, string currencyCode, string emptyValue)
        {
            string valueAttr = null;
            string nameAttr = name;

            if (!string.IsNullOrEmpty(currencyCode)) nameAttr = currencyCode + "-" + nameAttr;

            if (this.AllPaymentAttrs.ContainsKey(nameAttr)) valueAttr = AllPaymentAttrs[nameAttr];
            else if( !string.IsNullOrEmpty( currencyCode ) && AllPaymentAttrs.ContainsKey( name ) ) valueAttr = this.AllPaymentAttrs[name];

            if (valueAttr != null)
            {
                if (!string.IsNullOrEmpty(emptyValue) && valueAttr == emptyValue) valueAttr = null;
            }

            return valueAttr;
        }

        public override BaseBusinessObject CloneItem(BaseBusinessObject bO, string[] omitFields)
        {
            base.CloneItem(bO, omitFields);

            // bO is expected to be a PaymentMethod, because the copied children are attached to
            // objToReplace.
            PaymentMethod objToReplace = bO as PaymentMethod;

            // Payment attributes are copied only when "PaymentMethodPaymentAttrs" is absent from
            // omitFields; merchant attributes, texts and combos are copied in every case.
            int fieldIndex = Array.IndexOf<string>(omitFields, "PaymentMethodPaymentAttrs");

            if (fieldIndex == -1)
            {
                if (this.PaymentMethodPaymentAttrs.Count > 0)  // PaymentMethodPaymentAttrs
                {
                    for (int i = 0; i < this.PaymentMethodPaymentAttrs.Count; i++)
                    {
                        PaymentMethodPaymentAttrs attrs = new PaymentMethodPaymentAttrs(this._BusinessCore);

                        this.PaymentMethodPaymentAttrs[i].CloneItem(attrs);
                        objToReplace.PaymentMethodPaymentAttrs.Add(attrs);
                        attrs.PaymentMethod = objToReplace;
                    }
                }
            }

            if (this.PaymentMethodMerchantAttrs.Count > 0)
            {
                for (int i = 0; i < this.PaymentMethodMerchantAttrs.Count; i++)
                {
                    PaymentMethodMerchantAttrs attrsOrg = this.PaymentMethodMerchantAttrs[i];

                    PaymentMethodMerchantAttrs attrs = new PaymentMethodMerchantAttrs(this._BusinessCore);

                    this.PaymentMethodMerchantAttrs[i].CloneItem(attrs);
                    // The merchant attribute name is assigned explicitly after CloneItem, and each
                    // copy is attached to the target method.
                    attrs.Name = attrsOrg.Name;
                    attrs.PaymentMethod = objToReplace;
                    objToReplace.PaymentMethodMerchantAttrs.Add(attrs);

                }
            }


            // Jazykove mutace - text
            for (int i = 0; i < this.LanguageAttrs.Count; i++)
            {
                LanguageAttrs attrsOrg = this.LanguageAttrs[i];
                // AddLanguageAttrs reuses texts the target already has for that language, so the
                // copy overwrites them instead of adding a second entry.
                LanguageAttrs attrs = objToReplace.AddLanguageAttrs(attrsOrg.Language);

				attrsOrg.CloneItem(attrs);
            }
            //_PaymentDeliveryCombos
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                PaymentDeliveryCombo comboOrg = PaymentDeliveryCombos[i];
                // AddDeliveryMethod returns an existing combo for the same delivery, so the clone
                // never holds duplicates; SaveCombo on the target still decides whether combos are
                // saved.
                PaymentDeliveryCombo newCombo = objToReplace.AddDeliveryMethod(comboOrg.DeliveryMethod);
                comboOrg.CloneItem(newCombo);
            }
            return bO;

        }


        /// <summary>
        /// Platba je predem platba
        /// </summary>
        /// <param name="includingHire">Dobirkova se nepocita</param>
        /// <returns></returns>
        public bool IsInAdvanceOnlinePayment(bool includingHire)
        {
            // These three identifiers are never in advance, whatever their type. INADVANCE counts
            // always, and HIREPURCHASE only when includingHire is set.
            if (this.UniqueID == "PAY_CASH" || this.UniqueID == "OFFLINE-BANK" || this.UniqueID == "PAY_CASHONDELIVERY") return false;
            else if (this.PaymentType == (int)EnumPaymentType.INADVANCE) return true;
            else if (includingHire && this.PaymentType == (int)EnumPaymentType.HIREPURCHASE) return true;
            else return false;
        }

        public bool IsOnlinePayment
        {
            get
            {
                // Same result as getIsOnlinePayment.
                return getIsOnlinePayment();
            }
        }

        public bool IsObsolete
        {
            get
            {
                // Read from the merged attributes, so an inherited or forced "IsObsolete" value
                // applies as well.
                string attrsIsObsolete = GetPaymentAttribute("IsObsolete");
                return StaticFunctions.BoolFromString(attrsIsObsolete);

            }
        }

        public bool InheritedFromBuiltIn
        {
            get 
            {
                // True when this method or any ancestor is marked BuiltIn on its ISObject.
                if (this.ISObject.BuiltIn)
                    return true;
                else if (ParentPayment != null)
                    return ParentPayment.InheritedFromBuiltIn;
                else
                    return false;

            }
        }

        public bool getIsOnlinePayment()
        {
            // The two cash identifiers return false immediately, even when a parent would count as
            // online.
            if (this.UniqueID == "PAY_CASH" || this.UniqueID == "PAY_CASHONDELIVERY") return false;
            else
            {
                // The UniqueID must match one of these identifiers exactly, including case; a
                // method that is not listed counts as online only if some ancestor is online.
                string[] pays = "EBANKA;MUZOPAY;CARDPAY;ISU;OKKARTA;TATRAPAY;SPOROPAY;SPOROPAY2;HOMECREDIT;GSMBANKING;3DSECURE-CS;CSOB-3DSECURE;CSOB-2023;ESSOX-LITE;MPENIZE;HOMECREDIT_SK;MONEYBOOKERS;PAYPAL;CETELEM2;PAYU;QUATRO;EDENRED;PAYU-EUR;COMGATE".Split(';');

                if (Array.IndexOf(pays, this.UniqueID) != -1) return true;
                else
                {
                    if (this.ParentPayment != null)
                    {
                        if (this.ParentPayment.getIsOnlinePayment()) return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Vraci seznam platnym mystich codu povolenych k pouziti u teto platby
        /// </summary>
        /// <returns></returns>
        public string[] GetEnabledCurrencies()
        {
            // "PossibleCurrencies" limits which codes may be used and "EnabledCurrencies" holds
            // the chosen ones, uppercased. With both set, the result is the chosen codes that are
            // also possible, in the chosen order; with only one set, that list is returned; with
            // neither, the result is null. For example, possible "CZK;EUR" and enabled "eur;usd"
            // give ["EUR"].
            string[] strValues = null;

            List<string> result = new List<string>();

            string attrsCurrencies = GetPaymentAttribute("PossibleCurrencies");
            if( !string.IsNullOrEmpty( attrsCurrencies))
            {
                strValues = attrsCurrencies.Split(';');
            }

            string attrsEnCutrenncies = GetPaymentAttribute("EnabledCurrencies");

            if (!string.IsNullOrEmpty(attrsEnCutrenncies))
            {
                string[] userValues = attrsEnCutrenncies.ToUpper().Split(';');

                if (strValues != null && strValues.Length != 0)
                {
                    foreach (string item in userValues)
                    {
                        // Possible values are not uppercased, so a match needs them stored in
                        // upper case.
                        int itemIndex = Array.IndexOf<string>(strValues, item);
                        if (itemIndex != -1) result.Add(item);
                    }
                }
                else result.AddRange(userValues);

                return result.ToArray();
            }
            else
            {
                if (strValues != null && strValues.Length != 0) return strValues;
                else return null;
            }

        }

        public string[] GetEnabledDomains()
        {
            string attrsDomains = GetPaymentAttribute("EnabledDomains");
            if (string.IsNullOrEmpty(attrsDomains)) return null;

            // Domains are lowercased before splitting, and a trailing ";" would add an empty
            // entry.
            attrsDomains = attrsDomains.ToLower();
            string[] strValues = attrsDomains.Split(';');
            return strValues;
        }

        public bool IsEnabledForCurrency( Currency currency )
        {
            return IsEnabledForCurrency( currency.UniqueID );
        }

        private bool IsEnabledForCurrency(string currencyUniqueID)
        {
            // A currency with an empty UniqueID is never allowed.
            if (string.IsNullOrEmpty(currencyUniqueID)) return false;

            string[] enabledCurrencies = GetEnabledCurrencies();
            // A null or empty list means the method is not restricted by currency.
            if (enabledCurrencies == null || enabledCurrencies.Length == 0) return true;

            int index = Array.IndexOf<string>(enabledCurrencies, currencyUniqueID.ToUpper()); 
            return (index != -1);
        }

        public bool IsEnabledForDomain(string domain)
        {
            string[] enabledDomains = GetEnabledDomains();
            // With no domain list every domain is allowed; otherwise the wildcard rules of
            // isDomainInArray apply without walking to higher-level domains.
            if (enabledDomains == null || enabledDomains.Length == 0) return true;

            bool index = isDomainInArray(domain, enabledDomains, false); 
            return (index != false);
        }

        /// <summary>
        /// Vraci seznam povolenych 
        /// </summary>
        /// <returns></returns>
        public string[] GetEnabledCountries()
        {
            string attrsCutrenncies = GetPaymentAttribute("EnabledCountries");
            if( string.IsNullOrEmpty( attrsCutrenncies)) return null;

            // Country codes are uppercased here and the country's TextCode is uppercased when
            // compared.
            attrsCutrenncies = attrsCutrenncies.ToUpper();
            string[] strValues = attrsCutrenncies.Split(';');
            return strValues;
        }

        internal bool IsTypeOf(short[] paymentTypes)
        {
            // True when PaymentType appears in the given list of types.
            int index = Array.IndexOf<short>(paymentTypes, this.PaymentType);
            return (index != -1);
        }

        /// <summary>
        /// Kontroluje seznam domen, pripadne zaroven se i tim nejvyssim radem
        /// </summary>
        public static bool isDomainInArray(string domain, string[] domains, bool checkHigherOrderDomain)
        {
            // A domain matches when it or "*." plus it is listed, or when "*." plus its immediate
            // parent is listed. For example, "shop.example.cz" matches "*.example.cz". With
            // checkHigherOrderDomain set, the walk continues through every ancestor down to the
            // last label: "a.b.c" also matches "b.c", "*.b.c" and "*.c". An empty or null domain
            // gives false.
            string sDomain = domain;
            while(!string.IsNullOrEmpty(sDomain))
            {
                if (isInArray(sDomain, domains) ||
                    isInArray("*." + sDomain, domains)) return true;

                string higherOrderDomain = getHigherOrderDomain(sDomain);
                if (string.IsNullOrEmpty(higherOrderDomain)) return false;
                if (isInArray("*." + higherOrderDomain, domains)) return true;

                if (!checkHigherOrderDomain) return false;
                // A label without a dot is its own higher-order domain, which ends the walk.
                if (higherOrderDomain == sDomain)
                    break;
                sDomain = higherOrderDomain;
            }

            if (!checkHigherOrderDomain)
            {
                while (!string.IsNullOrEmpty(sDomain))
                {
                    if ( isInArray("*." + sDomain, domains)) return true;
                    string higherOrderDomain = getHigherOrderDomain(sDomain);
                    if (higherOrderDomain == sDomain)
                        break;
                    sDomain = higherOrderDomain;
                }
            }

            return false;
        }

        private static string getHigherOrderDomain(string domainName)
        {
            // Drops the first label, so "shop.example.cz" becomes "example.cz"; input with no dot
            // or a leading dot comes back unchanged.
            int index = domainName.IndexOf('.');
            if (index == -1 || index == 0) return domainName;

            return domainName.Substring(index + 1);
        }


        private static bool isInArray(string value, string[] arr)
        {
            // Compares case-insensitively; when nothing matches, First throws
            // InvalidOperationException, which is turned into false.
            if (arr == null || arr.Length == 0) return false;
            try
            {
                string tempVal = arr.First(item => String.Compare(item, value, true) == 0);
                return !string.IsNullOrEmpty(tempVal);
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }



        public bool IsEnabledForCountry(Country country)
        {
            return IsEnabledForCountry(country.TextCode);
        }

        private bool IsEnabledForCountry(string countryCode)
        {
            string[] enabledCurrencies = GetEnabledCountries();
            // A null or empty country list means every country is allowed.
            if (enabledCurrencies == null || enabledCurrencies.Length == 0) return true;

            int index = Array.IndexOf<string>(enabledCurrencies, countryCode.ToUpper());
            return (index != -1);
        }


		internal CalcPrice GetPaymentPrice(ICartContentAnalyzer cart, CalcPrice postagePrice, CalcPrice packingPrice)
		{
			// The price itself is computed by a PaymentCalculator for this method, using the
			// active currency, the target country, the cart and the postage and packing prices
			// passed in.
			PaymentCalculator calcPayment = new PaymentCalculator(this._BusinessCore);
            calcPayment.PaymentMethod = this;
			return calcPayment.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency,
				_BusinessCore.PriceModule.TargetCountry, cart, postagePrice, packingPrice);
		}

        public PaymentMethod GetRootMethod()
        {
            // The walk starts at the parent, so the result is the nearest built-in ancestor; it is
            // null when no ancestor is built-in, even if this method itself is.
            PaymentMethod paymentMethod = ParentPayment;
            while (paymentMethod != null)
            {
                if (paymentMethod.ISObject.BuiltIn) return paymentMethod;
                paymentMethod = paymentMethod.ParentPayment;
            }
            return null;
        }

        public bool IsRevocationSupported()
        {
            // Only this method's own payment attributes are checked, not inherited ones; a missing
            // entry means not supported.
            object attrRevocation = this.PaymentMethodPaymentAttrs.FindValueByKey("SUPPORTSREVOCATION");
            if (attrRevocation != null)
                return Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(attrRevocation, false);
            return false;
        }
        public bool IsFinishSupported()
        {
            // Finishing needs SUPPORTSFINISH to be true. A merchant "Deposit_flag" that is present
            // and true then turns it off; one that cannot be converted also turns it off because
            // its default is true. For example, SUPPORTSFINISH=true with Deposit_flag=false gives
            // true.
            object attrFinish = this.PaymentMethodPaymentAttrs.FindValueByKey("SUPPORTSFINISH");
            if (attrFinish != null)
            {
                bool supported = Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(attrFinish, false);

                if (supported)
                {
                    attrFinish = this.PaymentMethodMerchantAttrs.FindValueByKey("Deposit_flag");
                    if (attrFinish != null)
                    {
                        supported = !Quaretix.InShop.Misc.General.StaticFunctions.ConvertToBool(attrFinish, true);
                    }
                }
                return supported;

            }
            return false;
        }

    }



}
