/*
 * Models a delivery method as a persistent business object whose flat column values sit in a
 * DeliveryMethodAttributes record, while related objects and child collections (payment combos,
 * postage and packing intervals, forbidden countries, merchant and forced attributes, pickup
 * points) are created lazily on first access. SaveAttrs writes the language texts first, then the
 * base attributes, then each child collection that was loaded. GetPostagePrice picks a postage
 * interval by parcel count, price or weight and returns the price in the active currency.
 * Free-form settings are stored as name/value merchant attributes, which back the fallback flag,
 * the parcel size limit, the pickup network rules and the packing box filters.
 */
using System;
using System.Linq;
using System.Text;
using Quaretix.InShop.MicroCore.Orders;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;
using System.Collections.Generic;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Persistence, change tracking and lazy loading of referenced objects come from ISObjectBase.
    /// int.MinValue acts as the "no value" marker for IDs and numbers throughout, as the reference
    /// setters show by storing it when they are given null.
    /// </summary>
    public class DeliveryMethod : ISObjectBase
    {
        /// <summary>
        /// Static, so a single helper is shared by every DeliveryMethod instance; nothing in this
        /// class assigns it.
        /// </summary>
        public static IDeliveryMethodHelper DeliveryMethodHelper { get; set; }
        /// <summary>
        /// Holds every flat column value; each attribute property below reads and writes its own
        /// field of this record.
        /// </summary>
        DeliveryMethodAttributes _Attributes = new DeliveryMethodAttributes();
        VATRate _PostageVATRate = null;
        VATRate _PackingVATRate = null;
        DeliveryMethod _ParentDelivery = null;
        Currency _PostageCurrency = null;
        Currency _PackingCurrency = null;
        LanguageDependant _LanguageDependant = null;
        PaymentDeliveryComboCollection _PaymentDeliveryCombos = null;
        PostageIntervalCollection _PostageIntervals = null;
        PackingIntervalCollection _PackingIntervals = null;
        CountryForbiddenDeliveryMethodCollection _CountryForbiddenDeliveryMethods = null;
        DeliveryMethodForcedAttrsCollection _DeliveryMethodForcedAttrs = null;
        DeliveryMethodMerchantAttrsCollection _DeliveryMethodMerchantAttrs = null;
        /// <summary>
        /// Together with _LanguageAttrs this is a one-entry cache for GetLanguageAttrs; starting at
        /// int.MinValue makes the first lookup for any real language ID miss and load.
        /// </summary>
        int _LangID = int.MinValue;
        LanguageAttrs _LanguageAttrs = null;
        LanguageAttrs _DefaultLangAttrs = null;
        /// <summary>
        /// Cached result of CalculateMinFreePrice; null is a valid result meaning no interval gives
        /// free postage, which is why the separate _MinPostageFreePriceCalculated flag records
        /// whether the calculation has already run.
        /// </summary>
        CalcPrice _MinPostageFreePrice = null;
        bool _MinPostageFreePriceCalculated = false;
        /// <summary>
        /// For these four strings, null means "not yet queried"; once a query has run they hold the
        /// stored value, or an empty string (the description holds the caller's default) when no
        /// row exists.
        /// </summary>
        string _DeliveryRestrictions = null;
        string _TrackingUrl = null;

        string _HeurekaCartDescription = null;
        string _HeurekaCartName = null;

        /// <summary>
        /// Static, so the label is computed once and then shared by every DeliveryMethod instance.
        /// </summary>
        private static string _primaryKeyLabelLower = null;

        /// <summary>
        /// Built on the first read of AllDeliveryAttrs and afterwards kept in step by
        /// SetMerchantValue; null means not yet loaded, which AllDeliveryAttrsLoaded reports.
        /// </summary>
        Dictionary<string, string> _AllDeliveryAttrs = null;

        /// <summary>
        /// Nullable caches for the two merchant-attribute flags; null means the value has not yet
        /// been read from DeliveryMethodMerchantAttrs.
        /// </summary>
        private bool? _UseAsFallback = null;
        private bool? _LimitParcelsBySize = null;

        private PickupPointCollection _PickupPoints = null;

        /// <summary>
        /// Results of GetMethodState; its checks run in the order Disabled,
        /// ForbiddenForAllCounttry, PaymentsNotSuported, and Enabled is returned only when none of
        /// them applies.
        /// </summary>
        public enum EnumDeliveryMethodUsing  { Enabled, Disabled, ForbiddenForAllCounttry, PaymentsNotSuported };
        public DeliveryMethod() { }

        public DeliveryMethod(BusinessCore inBusinessCore, int PrimaryKey):base(inBusinessCore, PrimaryKey)
        { 

        }
        /// <summary>
        /// Loads by external ID. When the base leaves the object in the INSERTED save state, a
        /// fresh LanguageDependant is attached, as the parameterless-data constructor below does,
        /// so texts can be added before the first save; SaveAttrs copies that object's ID under the
        /// same state.
        /// </summary>
        public DeliveryMethod(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
                : base((int)ISObjectTypeEnum.DELIVERYMETHOD, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            if (this._SaveState == EnumSaveState.INSERTED)
                _LanguageDependant = new LanguageDependant(inBusinessCore); 
        }

        public DeliveryMethod(BusinessCore inBusinessCore, MicroCore.ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {

        }

        public DeliveryMethod(BusinessCore inBusinessCore, MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        /// <summary>
        /// Creates a new, unsaved method with its own empty LanguageDependant, so Name, Description
        /// and AddLanguageAttrs work before anything is stored.
        /// </summary>
        public DeliveryMethod(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.DELIVERYMETHOD, inBusinessCore)
        {
            _LanguageDependant = new LanguageDependant(inBusinessCore);
        }
        

        #region public PROPERTIES
        public int IDDeliveryMethod 
        { 
            get 
            {
                return this._Attributes.IDDeliveryMethod; 
            }
        }



        /// <summary>
        /// Every attribute property follows one pattern: the getter calls CheckAttributes with the
        /// property name before it reads _Attributes, and the setter passes the field by ref
        /// together with the new value and the name to SetAttrribute and stores what that call
        /// returns.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool UsageEnabled { get { CheckAttributes("UsageEnabled"); return this._Attributes.UsageEnabled; } set { this._Attributes.UsageEnabled = SetAttrribute(ref this._Attributes.UsageEnabled, value, "UsageEnabled"); } }
        [ExchangeAttrs(true)]
        public bool MustSetPostageAndPackingPrices { get { CheckAttributes("MustSetPostageAndPackingPrices"); return this._Attributes.MustSetPostageAndPackingPrices; } set { this._Attributes.MustSetPostageAndPackingPrices = SetAttrribute(ref this._Attributes.MustSetPostageAndPackingPrices, value, "MustSetPostageAndPackingPrices"); } }
        [ExchangeAttrs(true)]
        public bool AlwaysUsePostageLumpPrice { get { CheckAttributes("AlwaysUsePostageLumpPrice"); return this._Attributes.AlwaysUsePostageLumpPrice; } set { this._Attributes.AlwaysUsePostageLumpPrice = SetAttrribute(ref this._Attributes.AlwaysUsePostageLumpPrice, value, "AlwaysUsePostageLumpPrice"); } }
        /// <summary>
        /// Holds an EnumDeliveryInterval value as a short; GetPostagePrice, CalculateMinFreePrice
        /// and PriceDependsOnSize all switch on it to decide what the postage intervals measure.
        /// </summary>
        [ExchangeAttrs(true)]
        public short PostageIntervalsBy { get { CheckAttributes("PostageIntervalsBy"); return this._Attributes.PostageIntervalsBy; } set { this._Attributes.PostageIntervalsBy = SetAttrribute(ref this._Attributes.PostageIntervalsBy, value, "PostageIntervalsBy"); } }
        [ExchangeAttrs(true)]
        public double MaxWeight { get { CheckAttributes("MaxWeight"); return this._Attributes.MaxWeight; } set { this._Attributes.MaxWeight = SetAttrribute(ref this._Attributes.MaxWeight, value, "MaxWeight"); } }
        [ExchangeAttrs(true)]
        public double MinWeight { get { CheckAttributes("MinWeight"); return this._Attributes.MinWeight; } set { this._Attributes.MinWeight = SetAttrribute(ref this._Attributes.MinWeight, value, "MinWeight"); } }
        [ExchangeAttrs(true)]
        public double PackingLumpPrice { get { CheckAttributes("PackingLumpPrice"); return this._Attributes.PackingLumpPrice; } set { this._Attributes.PackingLumpPrice = SetAttrribute(ref this._Attributes.PackingLumpPrice, value, "PackingLumpPrice"); } }
        /// <summary>
        /// Bit mask of EnumAccountType values; IsEnabledForAccountType tests it, and 0 there means
        /// every account type is allowed.
        /// </summary>
        [ExchangeAttrs(true)]
        public short AccountType { get { CheckAttributes("AccountType"); return this._Attributes.AccountType; } set { this._Attributes.AccountType = SetAttrribute(ref this._Attributes.AccountType, value, "AccountType"); } }
        [ExchangeAttrs(true)]
        public short DeliveryType { get { CheckAttributes("DeliveryType"); return this._Attributes.DeliveryType; } set { this._Attributes.DeliveryType = SetAttrribute(ref this._Attributes.DeliveryType, value, "DeliveryType"); } }
        [ExchangeAttrs(true)]
        public int Ordering { get { CheckAttributes("Ordering"); return this._Attributes.Ordering; } set { this._Attributes.Ordering = SetAttrribute(ref this._Attributes.Ordering, value, "Ordering"); } }
        /// <summary>
        /// Holds an EnumUsageWithProductKinds value; IsEnabledForProductKinds maps values it cannot
        /// convert to FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS.
        /// </summary>
        [ExchangeAttrs(true)]
        public short UsageWithProductKinds { get { CheckAttributes("UsageWithProductKinds"); return this._Attributes.UsageWithProductKinds; } set { this._Attributes.UsageWithProductKinds = SetAttrribute(ref this._Attributes.UsageWithProductKinds, value, "UsageWithProductKinds"); } }
        /// <summary>
        /// Bit field with one bit per product kind, at position (1 &lt;&lt; kind); 0 or
        /// int.MinValue means no kind is listed, which getIsAllowedProductKind treats as all kinds
        /// allowed.
        /// </summary>
        [ExchangeAttrs(true)]
        public int AllowedForProductKinds { get { CheckAttributes("AllowedForProductKinds"); return this._Attributes.AllowedForProductKinds; } set { this._Attributes.AllowedForProductKinds = SetAttrribute(ref this._Attributes.AllowedForProductKinds, value, "AllowedForProductKinds"); } }
        [ExchangeAttrs(true)]
        public short AllowedForProductKindsMode { get { CheckAttributes("AllowedForProductKindsMode"); return this._Attributes.AllowedForProductKindsMode; } set { this._Attributes.AllowedForProductKindsMode = SetAttrribute(ref this._Attributes.AllowedForProductKindsMode, value, "AllowedForProductKindsMode"); } }
        /// <summary>
        /// Same bit layout as AllowedForProductKinds; an empty value (0 or int.MinValue) means no
        /// kind is disabled.
        /// </summary>
        [ExchangeAttrs(true)]
        public int DisabledForProductKinds { get { CheckAttributes("DisabledForProductKinds"); return this._Attributes.DisabledForProductKinds; } set { this._Attributes.DisabledForProductKinds = SetAttrribute(ref this._Attributes.DisabledForProductKinds, value, "DisabledForProductKinds"); } }
        [ExchangeAttrs(true)]
        public short DisabledForProductKindsMode { get { CheckAttributes("DisabledForProductKindsAllowOther"); return this._Attributes.DisabledForProductKindsMode; } set { this._Attributes.DisabledForProductKindsMode = SetAttrribute(ref this._Attributes.DisabledForProductKindsMode, value, "DisabledForProductKindsMode"); } }

        [ExchangeAttrs(true)]
        public double PackingLumpPriceWithVAT { get { CheckAttributes("PackingLumpPriceWithVAT"); return this._Attributes.PackingLumpPriceWithVAT; } set { this._Attributes.PackingLumpPriceWithVAT = SetAttrribute(ref this._Attributes.PackingLumpPriceWithVAT, value, "PackingLumpPriceWithVAT"); } }
        [ExchangeAttrs(true)]
        public bool AlwaysUsePackingLumpPrice { get { CheckAttributes("AlwaysUsePackingLumpPrice"); return this._Attributes.AlwaysUsePackingLumpPrice; } set { this._Attributes.AlwaysUsePackingLumpPrice = SetAttrribute(ref this._Attributes.AlwaysUsePackingLumpPrice, value, "AlwaysUsePackingLumpPrice"); } }
        [ExchangeAttrs(true)]
        public bool PostageByParcels { get { CheckAttributes("PostageByParcels"); return this._Attributes.PostageByParcels; } set { this._Attributes.PostageByParcels = SetAttrribute(ref this._Attributes.PostageByParcels, value, "PostageByParcels"); } }
        [ExchangeAttrs(true)]
        public short PackingIntervalsBy { get { CheckAttributes("PackingIntervalsBy"); return this._Attributes.PackingIntervalsBy; } set { this._Attributes.PackingIntervalsBy = SetAttrribute(ref this._Attributes.PackingIntervalsBy, value, "PackingIntervalsBy"); } }
        /// <summary>
        /// Stored as a short and cast to EnumIntervalBorderType; IsIntervalBordersFloor reads it,
        /// and values other than FLOOR and CEILING defer to the global delivery setting.
        /// </summary>
        public EnumIntervalBorderType IntervalBordersType { get { CheckAttributes("IntervalBordersType"); return (EnumIntervalBorderType)this._Attributes.IntervalBordersType; } set { this._Attributes.IntervalBordersType = SetAttrribute(ref this._Attributes.IntervalBordersType, (short)value, "IntervalBordersType"); } }
        [ExchangeAttrs(true)]
        public double MinSize { get { CheckAttributes("MinSize"); return this._Attributes.MinSize; } set { this._Attributes.MinSize = SetAttrribute(ref this._Attributes.MinSize, value, "MinSize"); } }
        [ExchangeAttrs(true)]
        public double MaxSize { get { CheckAttributes("MaxSize"); return this._Attributes.MaxSize; } set { this._Attributes.MaxSize = SetAttrribute(ref this._Attributes.MaxSize, value, "MaxSize"); } }
        [ExchangeAttrs(true)]
        public EnumMinMaxSizeType MinMaxSizeType { get { CheckAttributes("MinMaxSizeType"); return (EnumMinMaxSizeType)this._Attributes.MinMaxSizeType; } set { this._Attributes.MinMaxSizeType = SetAttrribute(ref this._Attributes.MinMaxSizeType, (short)value, "MinMaxSizeType"); } }
        /// <summary>
        /// These ID properties are read-only; the IDs change only through the matching object
        /// setters below, which write them by ref.
        /// </summary>
        public int IDPackingVATRate { get { CheckAttributes("IDPackingVATRate"); return this._Attributes.IDPackingVATRate; } }
        public int IDPostageVATRate { get { CheckAttributes("IDPostageVATRate"); return this._Attributes.IDPostageVATRate; } }
        public int IDParentDelivery { get { CheckAttributes("IDParentDelivery"); return this._Attributes.IDParentDelivery; } }
        public int IDPostageCurrency { get { CheckAttributes("IDPostageCurrency"); return this._Attributes.IDPostageCurrency; } }
        public int IDPackingCurrency { get { CheckAttributes("IDPackingCurrency"); return this._Attributes.IDPackingCurrency; } }
        public int IDLanguageDependant { get { CheckAttributes("IDLanguageDependant"); return this._Attributes.IDLanguageDependant; } }
        /// <summary>
        /// Reference properties load their object through GetPropertyValue from the cached field
        /// and the stored ID, and keep the result in the field; the setter records the new object's
        /// ID, or int.MinValue when it is given null.
        /// </summary>
        [ExchangeAttrs(true)]
        public VATRate PostageVATRate { get { return this._PostageVATRate = (VATRate)GetPropertyValue("PostageVATRate", this._PostageVATRate, IDPostageVATRate); } set { this._PostageVATRate = (VATRate)this.SetProperty(this._PostageVATRate, value, ref this._Attributes.IDPostageVATRate, value != null ? value.IDVATRate : int.MinValue, "PostageVATRate"); } }
        [ExchangeAttrs(true)]
        public VATRate PackingVATRate { get { return this._PackingVATRate = (VATRate)GetPropertyValue("PackingVATRate", this._PackingVATRate, IDPackingVATRate); } set { this._PackingVATRate = (VATRate)this.SetProperty(this._PackingVATRate, value, ref this._Attributes.IDPackingVATRate, value != null ? value.IDVATRate : int.MinValue, "PackingVATRate"); } }
        [ExchangeAttrs(true)]
        public DeliveryMethod ParentDelivery { get { return this._ParentDelivery = (DeliveryMethod)GetPropertyValue("ParentDelivery", this._ParentDelivery, IDParentDelivery); } set { this._ParentDelivery = (DeliveryMethod)this.SetProperty(this._ParentDelivery, value, ref this._Attributes.IDParentDelivery, value != null ? value.IDDeliveryMethod : int.MinValue, "ParentDelivery"); } }
        [ExchangeAttrs(true)]
        public Currency PostageCurrency { get { return this._PostageCurrency = (Currency)GetPropertyValue("PostageCurrency", this._PostageCurrency, IDPostageCurrency); } set { this._PostageCurrency = (Currency)this.SetProperty(this._PostageCurrency, value, ref this._Attributes.IDPostageCurrency, value != null ? value.IDCurrency : int.MinValue, "PostageCurrency"); } }
        [ExchangeAttrs(true)]
        public Currency PackingCurrency { get { return this._PackingCurrency = (Currency)GetPropertyValue("PackingCurrency", this._PackingCurrency, IDPackingCurrency); } set { this._PackingCurrency = (Currency)this.SetProperty(this._PackingCurrency, value, ref this._Attributes.IDPackingCurrency, value != null ? value.IDCurrency : int.MinValue, "PackingCurrency"); } }
        /// <summary>
        /// Read-only: the LanguageDependant is created by the constructors for new objects or
        /// loaded by IDLanguageDependant, never assigned from outside.
        /// </summary>
        public LanguageDependant LanguageDependant { get { return this._LanguageDependant = (LanguageDependant)GetPropertyValue("LanguageDependant", this._LanguageDependant, IDLanguageDependant); } }
        /// <summary>
        /// Reads the "IsObsolete" entry from AllDeliveryAttrs, so the first call loads both
        /// merchant and forced attributes; the key lookup ignores case, and a missing key gives
        /// false.
        /// </summary>
        public bool IsObsolete
        {
            get
            {
                if (AllDeliveryAttrs.ContainsKey("IsObsolete"))
                {
                    string value = AllDeliveryAttrs["IsObsolete"];                    
                    return StaticFunctions.BoolFromString(value);
                }
                else
                    return false;
            }
        }
        #endregion public properties

        #region public COLLECTIONS
        /// <summary>
        /// Child collections are created lazily with this method as owner; SaveAttrs and
        /// GetPropertiesState use the backing fields, so a collection that was never read is
        /// neither saved nor reported.
        /// </summary>
        [ExchangeAttrs(true, "DeliveryMethod")]
        public PaymentDeliveryComboCollection PaymentDeliveryCombos
	    {
            get
            {
                if (this._PaymentDeliveryCombos == null)
                    this._PaymentDeliveryCombos = new PaymentDeliveryComboCollectionForDelivery(this._BusinessCore, "PaymentDeliveryComos", this);
                
                return this._PaymentDeliveryCombos;
            }
	    }

        [ExchangeAttrs(true, "DeliveryMethod")]
        public PostageIntervalCollection PostageIntervals
        {
            get
            {
                if (this._PostageIntervals == null)
                    this._PostageIntervals = new PostageIntervalCollection(this._BusinessCore, "PostageIntervals", this);

                return this._PostageIntervals;
            }
        }

        [ExchangeAttrs(true, "DeliveryMethod")]
        public PackingIntervalCollection PackingIntervals
        {
            get
            {
                if (this._PackingIntervals == null)
                    this._PackingIntervals = new PackingIntervalCollection(this._BusinessCore, "PackingInterval", this);

                return this._PackingIntervals;
            }
        }

        [ExchangeAttrs(true, "DeliveryMethod")]
        public CountryForbiddenDeliveryMethodCollection CountryForbiddenDeliveryMethods
        {
            get {
                if (this._CountryForbiddenDeliveryMethods == null)
                    this._CountryForbiddenDeliveryMethods = new CountryForbiddenDeliveryMethodCollectionForDelivery(this._BusinessCore, "CountryForbiddenDeliveryMethods", this);

                return this._CountryForbiddenDeliveryMethods;
            }
        }

        /// <summary>
        /// Add postageInterval interval
        /// </summary>
        public PostageInterval AddNewPostageInterval(double minValue, double maxValue)
        {
            // Bounds are inclusive. An existing interval is accepted only if it lies strictly
            // below minValue or strictly above maxValue, so touching borders count as overlap:
            // with [0,100] present, adding [100,200] throws EInValidIntervalValues, while
            // [101,200] is accepted.
            if (minValue > maxValue)
                throw new EInValidIntervalValues();

            PostageInterval pi;
            for (int i = 0; i < this.PostageIntervals.Count; i++)
            {
                pi = this.PostageIntervals[i];

                if ((pi.Minimum < minValue && pi.Maximum < minValue) || (pi.Minimum > maxValue && pi.Maximum > maxValue))
                    continue;

                throw new EInValidIntervalValues();
            }

            // The new interval gets its bounds and owner before it is added, so it is complete as
            // soon as it appears in PostageIntervals.
            pi = new PostageInterval(this._BusinessCore);
            pi.Minimum = minValue;
            pi.Maximum = maxValue;
            pi.DeliveryMethod = this;
            this.PostageIntervals.Add(pi);

            return pi;
        }

        /// <summary>
        /// Add postageInterval interval
        /// </summary>
        public void AddNewPostageInterval(PostageInterval postageInterval)
        {
            // Applies the same inclusive overlap rule to an interval built by the caller; it does
            // not set DeliveryMethod, so the interval should come from CreateNewPostageInterval,
            // which binds it to this method.
            if (postageInterval.Minimum > postageInterval.Maximum)
                throw new EInValidIntervalValues();

            PostageInterval pi;
            for (int i = 0; i < this.PostageIntervals.Count; i++)
            {
                pi = this.PostageIntervals[i];

                if ((pi.Minimum < postageInterval.Minimum && pi.Maximum < postageInterval.Minimum) || (pi.Minimum > postageInterval.Maximum && pi.Maximum > postageInterval.Maximum))
                    continue;

                throw new EInValidIntervalValues();
            }

            this.PostageIntervals.Add(postageInterval);
        }

        /// <summary>
        /// Creates the new postage interval without adding it to this.PostageIntervals
        /// </summary>
        /// <returns></returns>
        public PostageInterval CreateNewPostageInterval()
        {
            // Returns an interval that is bound to this method but not in PostageIntervals, so the
            // caller can fill in its bounds and then pass it to the overlap-checking overload.
            PostageInterval pi = new PostageInterval(this._BusinessCore);
            pi.DeliveryMethod = this;

            return pi;
        }


        /// <summary>
        /// Creates the new packing interval without adding it to this.PackingIntervals
        /// </summary>
        /// <returns></returns>
        public PackingInterval CreateNewPackingInterval()
        {
            PackingInterval pi = new PackingInterval(this._BusinessCore);
            pi.DeliveryMethod = this;

            return pi;
        }

        /// <summary>
        /// Add postageInterval interval
        /// </summary>
        public PostageInterval AddNewPostageInterval()
        {
            // Adds an empty interval with no bounds and no overlap check; CloneItem relies on this
            // and copies the bounds in afterwards.
            PostageInterval postageInterval = new PostageInterval(this._BusinessCore);
            postageInterval.DeliveryMethod = this;
            
            this.PostageIntervals.Add(postageInterval);

            return postageInterval;
        }

        /// <summary>
        /// Add packingInterval interval for min and max prices
        /// </summary>
        /// <param name="minValue">the packing count total</param>
        /// <param name="maxValue">the packing count total</param>
        /// <returns></returns>
        public PackingInterval AddNewPackingInterval(double minValue, double maxValue)
        {
            // Packing intervals follow the same inclusive rule as postage intervals: with [1,5]
            // present, [5,10] throws and [6,10] is accepted.
            if (minValue > maxValue)
                throw new EInValidIntervalValues();

            PackingInterval pi;
            for (int i = 0; i < this.PackingIntervals.Count; i++)
            {
                pi = this.PackingIntervals[i];

                if ((pi.Minimum < minValue && pi.Maximum < minValue) || ((double)pi.Minimum > maxValue && (double)pi.Maximum > maxValue))
                    continue;

                throw new EInValidIntervalValues();
            }

            pi = new PackingInterval(this._BusinessCore);
            pi.Minimum = minValue;
            pi.Maximum = maxValue;
            pi.DeliveryMethod = this;
            this.PackingIntervals.Add(pi);

            return pi;
        }

        /// <summary>
        /// Add packingInterval interval
        /// </summary>
        /// <param name="packingInterval">the interval to add</param>
        public void AddNewPackingInterval(PackingInterval packingInterval)
        {
            // Bounds are compared as doubles here and in the loop, matching the double parameters
            // of the other overload.
            if ((double)packingInterval.Minimum > (double)packingInterval.Maximum)
                throw new EInValidIntervalValues();

            PackingInterval pi;
            for (int i = 0; i < this.PackingIntervals.Count; i++)
            {
                pi = this.PackingIntervals[i];

                if ((pi.Minimum < (double)packingInterval.Minimum && pi.Maximum < (double)packingInterval.Minimum) || (pi.Minimum > (double)packingInterval.Maximum && pi.Maximum > (double)packingInterval.Maximum))
                    continue;

                throw new EInValidIntervalValues();
            }

            this.PackingIntervals.Add(packingInterval);
        }

        /// <summary>
        /// Add packingInterval interval
        /// </summary>
        public PackingInterval AddNewPackingInterval()
        {
            // Like its postage twin, this adds an unbounded interval without checks and is the
            // path CloneItem uses.
            PackingInterval packingInterval = new PackingInterval(this._BusinessCore);
            packingInterval.DeliveryMethod = this;

            this.PackingIntervals.Add(packingInterval);

            return packingInterval;
        }
        #endregion public COLLECTIONS

        /// <summary>
        /// A per-method FLOOR or CEILING setting wins; any other value falls back to the shop-wide
        /// DeliverySettings.Floor. GetPostagePrice reads DeliverySettings.Floor directly rather
        /// than this property.
        /// </summary>
        public bool IsIntervalBordersFloor
        {
            get
            {
                switch (this.IntervalBordersType)
                {
                    case EnumIntervalBorderType.FLOOR:
                        return true;
                    case EnumIntervalBorderType.CEILING:
                        return false;
                    default:
                        return this._BusinessCore.DeliverySettings.Floor;
                }
            }
        }


        /// <summary>
        /// True when parcels are limited by size through the merchant attribute, or when postage is
        /// priced by a size measure.
        /// </summary>
        public bool IsParcelFoldingRequired()
        {
            EnumDeliveryInterval deliveryInterval = (EnumDeliveryInterval)PostageIntervalsBy;

            return LimitParcelsBySize || PriceDependsOnSize();
            
        }

        /// <summary>
        /// Only the MAXSIZE and SUMOFSIZES interval modes make the price depend on parcel size.
        /// </summary>
        public bool PriceDependsOnSize()
        {
            EnumDeliveryInterval deliveryInterval = (EnumDeliveryInterval)PostageIntervalsBy;

            return deliveryInterval == EnumDeliveryInterval.MAXSIZE || deliveryInterval == EnumDeliveryInterval.SUMOFSIZES;
        }

        #region protected - overrides
        /// <summary>
        /// The base class reaches the flat column record through this override.
        /// </summary>
        protected override MicroCore.BaseAttributes Attributes { get { return this._Attributes; } }
        protected override MicroCore.BaseModule Get_Module() { return this._BusinessCore.MicroCore.Users.Subjects.Address; }

        /// <summary>
        /// The base call copies the master relations; this method then copies the detail
        /// collections. Each copy goes through the target's Add method, which reuses a matching
        /// entry if one exists or creates one, and the source item's CloneItem then fills that
        /// entry.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject bO, string[] omitFields)
        {
            base.CloneItem(bO, omitFields);

            //Master - detail relations are omitted!!!

            //Copy only detail objects. Master objects are copied in the BaseBusinesso.CloneItem() method
            DeliveryMethod dm = bO as DeliveryMethod;
            // Merchant attributes are created directly for the target, and Name and Value are set
            // after CloneItem so they hold the source values.
            for (int i = 0; i < this.DeliveryMethodMerchantAttrs.Count; i++)
            {
                DeliveryMethodMerchantAttrs srcDmma = this.DeliveryMethodMerchantAttrs[i];
                DeliveryMethodMerchantAttrs destDmma = new DeliveryMethodMerchantAttrs(_BusinessCore, dm);
                srcDmma.CloneItem(destDmma);
                destDmma.Name = srcDmma.Name;
                destDmma.Value = srcDmma.Value;
                dm.DeliveryMethodMerchantAttrs.Add(destDmma);
            }

            // AddLanguageAttrs returns any existing entry for that language, so a language already
            // on the target is overwritten, not duplicated.
            for (int i = 0; i < this.LanguageAttrs.Count; i++)
            {
                LanguageAttrs sourLa = this.LanguageAttrs[i];
                LanguageAttrs destLa = dm.AddLanguageAttrs(sourLa.Language);
                sourLa.CloneItem(destLa);
            }

            for (int i = 0; i < this.PaymentDeliveryCombos.Count; i++)
            {
                PaymentDeliveryCombo sourPdc = this.PaymentDeliveryCombos[i];
                PaymentDeliveryCombo destPdc = dm.AddPaymentMethod(sourPdc.PaymentMethod);
                sourPdc.CloneItem(destPdc);
            }

            for (int i = 0; i < this.CountryForbiddenDeliveryMethods.Count; i++)
            {
                CountryForbiddenDeliveryMethod sourFdm = this.CountryForbiddenDeliveryMethods[i];
                CountryForbiddenDeliveryMethod destFdm = dm.AddForbiddenCountry(sourFdm.Country);
                sourFdm.CloneItem(destFdm);
            }

            // Intervals go through the parameterless Add methods, which skip the overlap check;
            // the bounds arrive with sourPi.CloneItem.
            for (int i = 0; i < this.PackingIntervals.Count; i++)
            {
                PackingInterval sourPi = this.PackingIntervals[i];
                PackingInterval destPi = dm.AddNewPackingInterval();
                sourPi.CloneItem(destPi);
            }

            for (int i = 0; i < this.PostageIntervals.Count; i++)
            {
                PostageInterval sourPi = this.PostageIntervals[i];
                PostageInterval destPi = dm.AddNewPostageInterval();
                sourPi.CloneItem(destPi);
            }

            return bO;
        }

        /// <summary>
        /// The LanguageDependant is saved first so that, for an inserted method, its new ID is
        /// copied into _Attributes before base.SaveAttrs writes the record; the child collections
        /// are saved after the base record.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_LanguageDependant != null)
            {
                _LanguageDependant.Save(CheckVersion);
                if (base._SaveState == EnumSaveState.INSERTED)
                    _Attributes.IDLanguageDependant = _LanguageDependant.IDLanguageDependant;
            }

            base.SaveAttrs(CheckVersion);

            // Only collections that were loaded, and so could have changed, are saved.
            if (this._CountryForbiddenDeliveryMethods != null)
                this._CountryForbiddenDeliveryMethods.SaveCollection(CheckVersion);
            if (this._PackingIntervals != null)
                this._PackingIntervals.SaveCollection(CheckVersion);
            if (this._PostageIntervals != null)
                this._PostageIntervals.SaveCollection(CheckVersion);
            if (this._PaymentDeliveryCombos != null)
                this._PaymentDeliveryCombos.SaveCollection(CheckVersion);
            if (this._DeliveryMethodMerchantAttrs != null)
                this._DeliveryMethodMerchantAttrs.SaveCollection(CheckVersion);

            if (this._DeliveryMethodForcedAttrs != null)
                this._DeliveryMethodForcedAttrs.SaveCollection(CheckVersion);
        }

        /// <summary>
        /// Starts from the base state; any related object or collection reporting something other
        /// than UNCHANGED turns the result into CHANGED. The backing fields are passed, so unloaded
        /// children are not loaded here.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState retval = base.GetPropertiesState();

            if (this.WriteSinglePropertyToSaveInfos(this._LanguageDependant, "LanguageDependant") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;

            if (this.WriteCollectionToSaveInfos(this._CountryForbiddenDeliveryMethods, "CountryForbiddenDeliveryMethods") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;
            if (this.WriteCollectionToSaveInfos(this._PackingIntervals, "PackingIntervals") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;
            if (this.WriteCollectionToSaveInfos(this._PostageIntervals, "PostageIntervals") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;
            if (this.WriteCollectionToSaveInfos(this._PaymentDeliveryCombos, "PaymentDeliveryCombos") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;
            if (this.WriteCollectionToSaveInfos(this._DeliveryMethodMerchantAttrs, "DeliveryMethodMerchantAttrs") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;
            if (this.WriteCollectionToSaveInfos(this._DeliveryMethodForcedAttrs, "DeliveryMethodForcedAttrs") != EnumSaveState.UNCHANGED)
                retval = EnumSaveState.CHANGED;

            return retval;
        }

        /// <summary>
        /// The first non-empty label from the base is kept in the static field and returned to
        /// every instance afterwards.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!String.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }


        #endregion

        #region language dependant texts

        /// <summary>
        /// Texts for all languages live in the LanguageDependant; this collection is the same
        /// object, cast to its concrete type.
        /// </summary>
        [ExchangeAttrs(true,"LanguageDependant", "LanguageDependant")]
        public LanguageAttrsCollection LanguageAttrs
        {
            get
            {
                return (LanguageAttrsCollection)this.LanguageDependant.LanguageAttrs;
            }
        }

        public LanguageAttrs SelectedLangAttrs
        {
            get
            {
                return this.LanguageDependant.SelectedLangAttrs;
            }
        }

        /// <summary>
        /// Falls back from the selected language to the default language and gives null when
        /// neither has texts. The setter first adds texts for the active language when none are
        /// selected.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.SelectedLangAttrs != null)
                    return this.SelectedLangAttrs.Name;
                else if (this.DefaultLangAttrs != null)
                    return this.DefaultLangAttrs.Name;
                else
                    return null;
            }
            set
            {
                if (this.SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                this.SelectedLangAttrs.Name = value;
            }
        }

        public string Description
        {
            get
            {
                if (this.SelectedLangAttrs != null)
                    return this.SelectedLangAttrs.Description;
                else if (this.DefaultLangAttrs != null)
                    return this.DefaultLangAttrs.Description;
                else
                    return null;
            }
            set
            {
                if (this.SelectedLangAttrs == null)
                    AddLanguageAttrs(_BusinessCore.ActiveLanguage);

                this.SelectedLangAttrs.Description = value;
            }
        }

        /// <summary>
        /// Adds the new LanguageAttrs item to this.LanguageAttrs OR returns the existing one
        /// </summary>
        /// <param name="Language"></param>
        /// <returns></returns>
        public LanguageAttrs AddLanguageAttrs(Language Language)
        {
            // Matches by IDLanguage, so a language never appears twice; the new entry is created
            // empty and added to the collection.
            for (int i = 0; i < this.LanguageAttrs.Count; i++)
                if (this.LanguageAttrs[i].IDLanguage == Language.IDLanguage)
                    return this.LanguageAttrs[i];

            LanguageAttrs emptyLangAttrs = new LanguageAttrs(this._BusinessCore, this.LanguageDependant, Language, true);
            this.LanguageAttrs.Add(emptyLangAttrs);
            return emptyLangAttrs;
        }

        /// <summary>
        /// Add forbidden country 
        /// </summary>
        /// <param name="Country"></param>
        public CountryForbiddenDeliveryMethod AddForbiddenCountry(Country Country)
        {
            // Returns the existing entry when Country.Compare matches, so adding a country twice
            // leaves a single forbidden entry.
            for (int i = 0; i < this.CountryForbiddenDeliveryMethods.Count; i++)
                if(Country.Compare(this.CountryForbiddenDeliveryMethods[i].Country))
                    return this.CountryForbiddenDeliveryMethods[i];

            CountryForbiddenDeliveryMethod forbiddenCountry = new CountryForbiddenDeliveryMethod(this._BusinessCore, Country, this, true);
            this.CountryForbiddenDeliveryMethods.Add(forbiddenCountry);
            return forbiddenCountry;
        }

        /// <summary>
        /// Removes the first entry matching by Country.Compare. When none matches, the country is
        /// added, the collection is saved, the search is repeated and that match removed;
        /// EdbItmNotExists is thrown only if this second search also finds nothing.
        /// </summary>
        public void RemoveForbiddenCountry(Country Country)
        {
            for (int i = 0; i < this.CountryForbiddenDeliveryMethods.Count; i++)
                if (Country.Compare(this.CountryForbiddenDeliveryMethods[i].Country))
                {
                    this.CountryForbiddenDeliveryMethods.Remove(i);
                    return;
                }

            //zkusime kolekci ulozit, prip. najit pripadny item
            AddForbiddenCountry(Country);
            CountryForbiddenDeliveryMethods.SaveCollection();
            for (int i = 0; i < this.CountryForbiddenDeliveryMethods.Count; i++)
                if (Country.Compare(this.CountryForbiddenDeliveryMethods[i].Country))
                {
                    this.CountryForbiddenDeliveryMethods.Remove(i);
                    return;
                }

            throw new EdbItmNotExists();
        }
        #endregion

        /// <summary>
        /// Add new PaymentDeliveryCombo item for the specified PaymentMethod
        /// </summary>
        /// <param name="Payment"></param>
        /// <returns></returns>
        public PaymentDeliveryCombo AddPaymentMethod(PaymentMethod Payment)
        {
            // Returns the existing combo when PaymentMethod.Compare matches; otherwise it creates
            // and adds a new combo linking this method to the payment.
            for (int i = 0; i < this.PaymentDeliveryCombos.Count; i++)
                if (Payment.Compare(this.PaymentDeliveryCombos[i].PaymentMethod))
                    return this.PaymentDeliveryCombos[i];

            PaymentDeliveryCombo paymentDelivery = new PaymentDeliveryCombo(this._BusinessCore, Payment, this, true);
            this.PaymentDeliveryCombos.Add(paymentDelivery);
            return paymentDelivery;
        }


        /// <summary>
        /// Removes payment mehtod from this delivery method
        /// </summary>
        /// <param name="Payment"></param>
        public void RemovePaymentMethod(PaymentMethod Payment)
        {
            // Removes only the first matching combo and throws EdbItmNotExists when the payment is
            // not linked.
            for (int i = 0; i < this.PaymentDeliveryCombos.Count; i++)
                if (Payment.Compare(this.PaymentDeliveryCombos[i].PaymentMethod))
                {
                    this.PaymentDeliveryCombos.Remove(i);
                    return;
                }

            throw new EdbItmNotExists();
        }

        /// <summary>
        /// Selects LanguageAttrs from this.LanguageDependant
        /// </summary>
        /// <param name="IDLanguage"></param>
        /// <returns></returns>
        public LanguageAttrs GetLanguageAttrs(int IDLanguage)
        {
            // Repeated calls for the same language return the cached object without asking the
            // LanguageDependant again; another ID replaces the single cached entry.
            if (this._LangID == IDLanguage)
                return this._LanguageAttrs;

            this._LanguageAttrs = this.LanguageDependant.GetLanguageAttrs(IDLanguage);
            this._LangID = IDLanguage;
            return this._LanguageAttrs;
        }

        #region object functions

        /// <summary>
        /// A new object gets an empty text entry for the active language, if one is set, so Name
        /// and Description have somewhere to go.
        /// </summary>
        public override void PrefillValues()
        {
            if (this._BusinessCore.ActiveLanguage != null)
                this.AddLanguageAttrs(this._BusinessCore.ActiveLanguage);
        }
        #endregion

        /// <summary>
        /// Finds the first combo whose payment's PrimaryKey equals payment.IDPaymentMethod and
        /// returns that payment's UsageEnabled; an unlinked payment gives false.
        /// </summary>
        public bool IsPaymentEnabled(PaymentMethod payment)
        {
            bool retval = false;

            for (int i = 0; i < this.PaymentDeliveryCombos.Count; i++)
            {
                if (this.PaymentDeliveryCombos[i].PaymentMethod.PrimaryKey == payment.IDPaymentMethod)
                {
                    if (this.PaymentDeliveryCombos[i].PaymentMethod.UsageEnabled)
                        retval = true;
                    break;
                }
            }

            return retval;
        }

        /// <summary>
        /// AccountType is a bit mask: with AccountType 3 and type 2, 3 &amp; 2 = 2 gives true; with
        /// AccountType 1, 1 &amp; 2 = 0 gives false; AccountType 0 allows every type.
        /// </summary>
        public bool IsEnabledForAccountType(EnumAccountType type)
        {
            return (((Int16)type & AccountType) == (Int16)type) || AccountType == 0; 
        }



        /// <summary>
        /// These four names pass straight through to the LanguageDependant.
        /// </summary>
        public string DefaultNameDE { get { return this.LanguageDependant.DefaultNameDE; } set { this.LanguageDependant.DefaultNameDE = value; } }
        public string DefaultNameEN { get { return this.LanguageDependant.DefaultNameEN; } set { this.LanguageDependant.DefaultNameEN = value; } }
        public string DefaultNameCS { get { return this.LanguageDependant.DefaultNameCS; } set { this.LanguageDependant.DefaultNameCS = value; } }
        public string DefaultNameSK { get { return this.LanguageDependant.DefaultNameSK; } set { this.LanguageDependant.DefaultNameSK = value; } }


        #region public PROTECTED properties
        /// <summary>
        /// Loaded on first read; if loading leaves it null, each later read tries again.
        /// </summary>
        public LanguageAttrs DefaultLangAttrs
        {
            get
            {
                if (this._DefaultLangAttrs == null)
                    SetDefLangAttrs(this._BusinessCore.GetDefaultLanguage());
                return _DefaultLangAttrs;
            }
        }
        #endregion
        #region private GET and SET functions

        private void SetDefLangAttrs(Language language)
        {
            // Throws EActiveLanguageNotSet whenever the business core has no default language;
            // nothing is reloaded if the cached texts already belong to the requested language.
            if(_BusinessCore.GetDefaultLanguage() != null)
            {
                if(this._DefaultLangAttrs == null || !this._DefaultLangAttrs.IDLanguage.Equals(language.IDLanguage))
                {
                    // The data path is built from this object's property name: an empty name gives
                    // "DefaultLanguageAttrs", and a name N gives "N.DefaultLanguageAttrs".
                    string LanguageAttrsPropName = this.GetThisPropertyName();

                    LanguageAttrsPropName = LanguageAttrsPropName == String.Empty ? "DefaultLanguageAttrs" : LanguageAttrsPropName + ".DefaultLanguageAttrs";

                    // Preloaded object data is used when present; otherwise the texts are read
                    // through the LanguageDependant. In either branch a missing primary key, an
                    // uninserted object or a missing row leaves the field null, without an
                    // exception.
                    if (this.IsExistsPropertyObjectData(LanguageAttrsPropName))
                    {
                        try
                        {
                            this._DefaultLangAttrs = new LanguageAttrs(this._BusinessCore, this._ObjectData, LanguageAttrsPropName);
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
                            this._DefaultLangAttrs = new LanguageAttrs(this._BusinessCore, this.LanguageDependant, language, false);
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
            else
                throw new EActiveLanguageNotSet();
        }
        #endregion

        public override void CopyLangTexts(Language lang)
        {
            this.LanguageDependant.CopyLangTexts(lang);
        }

        public override bool ExistLangTexts(Language lang)
        {
            return this.LanguageDependant.ExistLangTexts(lang);
        }






        /// <summary>
        /// An enabled method is ForbiddenForAllCounttry when every enabled country is in its
        /// forbidden list, including when there are no enabled countries at all.
        /// </summary>
        public EnumDeliveryMethodUsing GetMethodState()
        {
            if (!UsageEnabled)
                return EnumDeliveryMethodUsing.Disabled;

            CountryCollection coll = this._BusinessCore.GetEnabledCountries();

            bool founded = false;
            // FindByCountryID returns -1 for a country with no forbidden entry, so one such
            // country is enough to pass this check.
            for (int i = 0; i < coll.Count; i++)
                if (CountryForbiddenDeliveryMethods.FindByCountryID(coll[i].IDCountry)==-1)
                {
                    founded = true;
                    break;
                }

            if (!founded)
                return EnumDeliveryMethodUsing.ForbiddenForAllCounttry;


            founded = false;
            // Stops at the first combo whose payment is enabled; no combos at all, or only
            // disabled payments, gives PaymentsNotSuported.
            for (int i = 0; i < PaymentDeliveryCombos.Count; i++)
            {
                founded = false;

                if (PaymentDeliveryCombos[i].PaymentMethod.UsageEnabled)
                {
                    founded = true;
                    break;
                }
            }

            if (!founded)
                return EnumDeliveryMethodUsing.PaymentsNotSuported;



            return EnumDeliveryMethodUsing.Enabled;
        }


        /// <summary>
        /// When no postage currency is set, the price module's default currency is used;
        /// BasicPackingCurrency below does the same for packing.
        /// </summary>
        Currency BasicPostageCurrency
        {
            get
            {
                if (PostageCurrency == null)
                    return _BusinessCore.PriceModule.DefaultCurrency;
                return PostageCurrency;
            }
        }

        Currency BasicPackingCurrency
        {
            get
            {
                if (PackingCurrency == null)
                    return _BusinessCore.PriceModule.DefaultCurrency;
                return PackingCurrency;
            }
        }

        /// <summary>
        /// Metoda vraci postovne urcene na zaklade ceny kosiku vcetne postovneho.
        /// Vychazi se z default meny a kurzu!
        /// </summary>
        /// <param name="Weight">Celkova vaha balicku (ceny za zbozi)</param>
        /// <param name="Price">Cena kosiku bez postovneho v default mene a daru</param>
        /// <param name="PackingCount">Celkovy pocet balicku.</param>
        /// <param name="deliveryCountry">Zeme dorucovaci adresy</param>
        /// <returns></returns>
        public CalcPrice GetPostagePrice(double Weight, double Price, double PriceWithVat, double PackingCount, Country deliveryCountry, VATRate cartMaxVATRate)
        {
            // Pokud se pouziva spojite rozmezi, tak se poznat jestli se ma cena 
            // zaokrouhovat na spodni, nebo na horni hodnotu v intervalu. 
            // Pokud se pouziva nespojite rozmezi, tak se nahore nebo dole nemusi nic zaokrouhlovat
            bool isBasket_Floor = _BusinessCore.DeliverySettings.Floor;

            // The POSTAGEPRICE calculation level sets how the final price is rounded.
            PriceCalculationLevel roundCalcLevel = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey((int)EnumCalculationLevel.POSTAGEPRICE);

            // The VAT rate starts as the method's postage rate within the active VAT country.
            CountryVATRate vatCountry = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.IDPostageVATRate);

            // With this switch on, the VAT rate is taken from the cart's highest rate instead, so
            // cartMaxVATRate must not be null in that mode.
            if (_BusinessCore.PriceModule.ShippingVATRateByOrderedProducts)
                vatCountry = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(cartMaxVATRate.IDVATRate);

            // When neither rate is found, a CountryVATRate is built for the active VAT country so
            // that pricing can go on.
            if (vatCountry == null)
                vatCountry = new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry);

            // resultPrice collects the chosen postage; it starts empty in the active currency.
            CalcPrice resultPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, vatCountry);
            
            // A zero parcel count is taken as an empty cart and returns a zero price straight
            // away, with no interval lookup and no rounding.
            if (PackingCount == 0)
            {
                // Pokud je prazdny kosik, vraci 0
                resultPrice.Value = 0;
                resultPrice.ValueWithVat = 0;
                return resultPrice;
            }
            else
            {
                CalcPrice postagePrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, vatCountry);

                postagePrice.Value = Price;
                postagePrice.ValueWithVat = PriceWithVat;
                
                
                postagePrice.ExchangeCurrency(BasicPostageCurrency);

                // Stays null when no interval matches, which leaves resultPrice at its initial
                // value.
                PostageInterval preis = null;

                // Pokud je nastavene zpusobovani postovneho, tak se vybere podle toho.
                // V opacnem pripade se vybere podle ceny bez dane.
                if (AlwaysUsePostageLumpPrice)
                {
                    // Pokud je natvrdo nastaveno lumpove postovne,
                    // Tak se nastavi prislusny postageInterval
                    if (PostageIntervals.Count > 0)
                        preis = PostageIntervals[0];
                }
                else
                {
                    // The multipliers default to 1 so a missing (int.MinValue) or zero rate leaves
                    // the price unchanged instead of dividing by zero.
                    double vzorec1 = 1;
                    double vzorec2 = 1;

                    if (this.BasicPostageCurrency.GetRootCurrencyExchangeRate() != Int32.MinValue
                        && this.BasicPostageCurrency.GetRootCurrencyExchangeRate() != 0.0)
                        vzorec2 = this.BasicPostageCurrency.GetRootCurrencyExchangeRate();

                    // vzorec1 is the active currency's root rate divided by the postage
                    // currency's. With active rate 1 and postage rate 25 it is 0.04, so a cart
                    // Price of 1000 is looked up as 40 in the intervals.
                    if (_BusinessCore.PriceModule != null
                                    && _BusinessCore.PriceModule.ActiveCurrency != null
                                    && _BusinessCore.PriceModule.ActiveCurrency.GetRootCurrencyExchangeRate() != 0
                                    && _BusinessCore.PriceModule.ActiveCurrency.GetRootCurrencyExchangeRate() != Int32.MinValue)
                        vzorec1 = _BusinessCore.PriceModule.ActiveCurrency.GetRootCurrencyExchangeRate() / vzorec2;

                    double recalcPrice = Price * vzorec1;
                    double recalcPriceWithVat = PriceWithVat * vzorec1;

                    // Podle zpusobu vypoctu intervalu se zvoli vhodny interval
                    switch (PostageIntervalsBy)
                    {
                        // Parcel count and weight are looked up as given; only the two price modes
                        // use the converted amounts.
                        case (short)EnumDeliveryInterval.BALIKYCOUNT:
                            preis = PostageIntervals.FindPostageInterval(PackingCount, isBasket_Floor);
                            break;
                        case (short)EnumDeliveryInterval.WITHVAT:
                            preis = PostageIntervals.FindPostageInterval(recalcPriceWithVat, isBasket_Floor);
                            break;
                        case (short)EnumDeliveryInterval.MOC:
                            preis = PostageIntervals.FindPostageInterval(recalcPrice, isBasket_Floor);
                            break;
                        case (short)EnumDeliveryInterval.HMOTNOST:
                            preis = PostageIntervals.FindPostageInterval(Weight, isBasket_Floor);
                            break;
                        // Any other mode, including the size modes, looks the interval up by the
                        // converted price without VAT.
                        default:
                            preis = PostageIntervals.FindPostageInterval(recalcPrice, isBasket_Floor);
                            break;
                    }
                }

                //Pokud se hledani intervalu nepodari, vraci se nulove postovne
                if (preis != null)
                {
                    // Pokud se jedna o jednoduche rozmezi
                    if (preis.WeightIntervals.Count == 0)
                    {
                        // Nejjednodusi varianta, nezajima me hmotnost)
                        postagePrice = preis.GetLumpPrice(vatCountry, deliveryCountry);
                        // An interval with no weight sub-intervals supplies its flat price for the
                        // delivery country.
                        resultPrice.Add(postagePrice);
                    }
                    else
                    {
                        // Je definovane rozdeleni k balikum
                        // Tato hmotnost zohlednuje vahu baliku definovanou v productu
                        postagePrice = preis.CalcPriceForParcel(Weight, vatCountry, deliveryCountry, isBasket_Floor);
                        // A null result, or one with both values int.MinValue, falls back to the
                        // interval's own price for the delivery country; if that is unset too,
                        // ValueWithVat is forced to 0.
                        if(postagePrice == null || postagePrice.Value == Int32.MinValue && postagePrice.ValueWithVat == Int32.MinValue)
                        {
                            postagePrice = new CalcPrice(_BusinessCore, BasicPostageCurrency, vatCountry);
                            postagePrice.Value = preis.GetPriceForCountry(deliveryCountry.IDCountry);
                            postagePrice.ValueWithVat = preis.GetPriceWithVatForCountry(deliveryCountry.IDCountry);
                            if(postagePrice.Value == Int32.MinValue && postagePrice.ValueWithVat == Int32.MinValue)
                                postagePrice.ValueWithVat = 0;
                            resultPrice.Add(postagePrice);
                        }
                        else
                            resultPrice.Add(postagePrice);
                    }
                

                }

                // Converted to the active currency, recalculated for the chosen VAT rate and then
                // rounded, in that order, so rounding is applied to the amount the customer sees.
                resultPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);

                resultPrice.CalculatePricesForVat(vatCountry);

                resultPrice.RoundPrice(_BusinessCore.PriceModule.RoundType, roundCalcLevel);

                return resultPrice;
            }
        }

        // Minimum price in the active currency the cart needs to get the postage for free. If no postage interval enables zero postage, Int32.MinValue is returned.
        public double MinOrderPriceForFreePostage
        {
            // The price is worked out on the first read of either free-postage property and is
            // shared by both.
            get
            {
                if (!_MinPostageFreePriceCalculated)
                    CalculateMinFreePrice();
                if (_MinPostageFreePrice == null)
                    return Int32.MinValue;
                else
                    return _MinPostageFreePrice.Value;
            }
        }

        /// <summary>
        /// Same cached result as MinOrderPriceForFreePostage, but returns the with-VAT side;
        /// int.MinValue when no interval gives free postage.
        /// </summary>
        public double MinOrderPriceWithVatForFreePostage
        {
            get
            {
                if (!_MinPostageFreePriceCalculated)
                    CalculateMinFreePrice();
                if (_MinPostageFreePrice == null)
                    return Int32.MinValue;
                else
                    return _MinPostageFreePrice.ValueWithVat;
            }
        }


        /// <summary>
        /// Finds the cart amount from which postage costs nothing and stores it in
        /// _MinPostageFreePrice, or leaves it null when no such amount exists.
        /// </summary>
        private void CalculateMinFreePrice()
        {
            PostageInterval _SelectedPostageInterval = null;
            PriceCalculationLevel roundCalcLevel = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey((int)EnumCalculationLevel.POSTAGEPRICE);
            CalcPrice _Price;
            // Unlike GetPostagePrice, this always uses the method's own postage VAT rate, never
            // the cart's highest rate.
            CountryVATRate actualVATcountry = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.IDPostageVATRate);

            if (actualVATcountry == null)
                actualVATcountry = new CountryVATRate(_BusinessCore, _BusinessCore.PriceModule.ActiveVatCountry);
            _MinPostageFreePrice = null;

            //Select postage interval
            if (AlwaysUsePostageLumpPrice) // If lump price is used, than get the first interval (will be the only one)
            {
                if (PostageIntervals.Count > 0)
                {
                    _SelectedPostageInterval = PostageIntervals[0];
                    // The lump price is computed for the active VAT country rather than a delivery
                    // country. If it is zero on both sides, postage is free for any cart, so the
                    // minimum is 0.
                    _Price = _SelectedPostageInterval.GetLumpPrice(actualVATcountry, _BusinessCore.PriceModule.ActiveVatCountry);
                    // Exchange currency of the minimum price to get from database into actual currency
                    _Price.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    _Price.CalculatePricesForVat(actualVATcountry);
                    if (_Price.Value == 0 && _Price.ValueWithVat == 0)
                    {
                        _MinPostageFreePrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, actualVATcountry);
                        _MinPostageFreePrice.Value = 0;
                        _MinPostageFreePrice.ValueWithVat = 0;
                    }
                }
            }
            else //Pokud se nepouziva natvrdo lumpova cena, prochazim intervaly
            {
                // Only the two price-based modes can yield a threshold; for weight, count or size
                // modes the result stays null and the properties return int.MinValue.
                switch (PostageIntervalsBy)
                {
                    case (Int16)EnumDeliveryInterval.MOC:
                    case (Int16)EnumDeliveryInterval.WITHVAT:
                        // Takes the first interval, in collection order, whose price is zero; its
                        // Minimum becomes the threshold. For example, intervals [0,999] costing
                        // 100 and [1000,max] costing 0 give 1000.
                        for (int i = 0; i < PostageIntervals.Count; i++)
                        {
                            _SelectedPostageInterval = PostageIntervals[i];
                            if (PostageIntervals[i].WeightIntervals.Count == 0)
                            {
                                _Price = _SelectedPostageInterval.GetLumpPrice(actualVATcountry, _BusinessCore.PriceModule.ActiveVatCountry);
                                // Exchange currency of the minimum price to get from database into actual currency
                                _Price.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                                _Price.CalculatePricesForVat(actualVATcountry);
                                if (_Price.Value == 0 && _Price.ValueWithVat == 0)
                                {
                                    // The threshold is built in the default currency and only one
                                    // side is set: Value in MOC mode, ValueWithVat in WITHVAT
                                    // mode, matching which amount the intervals were measured on.
                                    _MinPostageFreePrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, actualVATcountry);
                                    // Use lower border of the interval as the miminal limit to get zero postage
                                    if (PostageIntervalsBy == (Int16)EnumDeliveryInterval.MOC)
                                        _MinPostageFreePrice.Value = _SelectedPostageInterval.Minimum;
                                    else
                                        _MinPostageFreePrice.ValueWithVat = _SelectedPostageInterval.Minimum;
                                    break;
                                }
                            }
                            else
                            {
                                // For an interval split by weight, only the price of its first
                                // weight band decides whether it counts as free.
                                _Price = _SelectedPostageInterval.CalcPriceForFirstWeightInterval(actualVATcountry, this._BusinessCore.PriceModule.ActiveVatCountry);
                                if (_Price.Value == 0 && _Price.ValueWithVat == 0)
                                {
                                    _MinPostageFreePrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.DefaultCurrency, actualVATcountry);
                                    // Use lower border of the interval as the miminal limit to get zero postage
                                    if (PostageIntervalsBy == (Int16)EnumDeliveryInterval.MOC)
                                        _MinPostageFreePrice.Value = _SelectedPostageInterval.Minimum;
                                    else
                                        _MinPostageFreePrice.ValueWithVat = _SelectedPostageInterval.Minimum;
                                    break;
                                }
                            }
                        }
                        break;

                }
            }
            // The threshold is converted from the default currency into the active one,
            // recalculated for VAT and rounded like a postage price.
            if (_MinPostageFreePrice != null)
            {
                _MinPostageFreePrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                _MinPostageFreePrice.CalculatePricesForVat(actualVATcountry);
                _MinPostageFreePrice.RoundPrice(_BusinessCore.PriceModule.RoundType, roundCalcLevel);
            }
            // Set even when no threshold was found; nothing in this class clears it, so the
            // calculation runs at most once per instance.
            this._MinPostageFreePriceCalculated = true;
        }

        /// <summary>
        /// Reads the 'Restrictions' merchant attribute straight from the database and caches it. An
        /// unsaved method (ID not above 0) returns null and is queried again on the next call; a
        /// saved one gets an empty string when no value is stored.
        /// </summary>
        public string GetDeliveryRestrictions()
        {
            if (this._DeliveryRestrictions == null)
            {
                if (this.IDDeliveryMethod > 0)
                {
                    StringBuilder strSB = new StringBuilder();
                    strSB.AppendFormat("select strValue from DeliveryMethodMerchantAttrs " +
                                                      " WHERE strName='Restrictions' and intIDDeliveryMethod={0}", this.IDDeliveryMethod);
                    Object result = _BusinessCore.DBEngineMod.ExecuteScalar("GetDeliveryRestrictions", System.Data.CommandType.Text, strSB.ToString());
                    if (result != null && result != DBNull.Value)
                        this._DeliveryRestrictions = result.ToString();
                    if (_DeliveryRestrictions == null)
                        this._DeliveryRestrictions = string.Empty;
                }
            }
            return this._DeliveryRestrictions;
        }

        /// <summary>
        /// Same caching as GetDeliveryRestrictions, but the attribute name comes from
        /// DeliveryMethodMerchantAttrsHelper.attr_TrackingUrl.
        /// </summary>
        public string GetTrackingUrl()
        {
            if (this._TrackingUrl == null)
            {
                if (this.IDDeliveryMethod > 0)
                {
                    StringBuilder strSB = new StringBuilder();
                    strSB.AppendFormat("select strValue from DeliveryMethodMerchantAttrs " +
                                                      " WHERE strName='{0}' and intIDDeliveryMethod={1}", DeliveryMethodMerchantAttrsHelper.attr_TrackingUrl, this.IDDeliveryMethod);
                    Object result = _BusinessCore.DBEngineMod.ExecuteScalar("GetTrackingUrl", System.Data.CommandType.Text, strSB.ToString());
                    if (result != null && result != DBNull.Value)
                        this._TrackingUrl = result.ToString();
                    if (_TrackingUrl == null)
                        this._TrackingUrl = string.Empty;
                }
            }
            return this._TrackingUrl;
        }


        /// <summary>
        /// defValue is cached when no row exists, so later calls return the first caller's default
        /// even if they pass another one.
        /// </summary>
        public string GetHeurekaCartDescription(string defValue)
        {
            if (this._HeurekaCartDescription == null)
            {
                if (this.IDDeliveryMethod > 0)
                {
                    StringBuilder strSB = new StringBuilder();
                    strSB.AppendFormat("select strValue from DeliveryMethodMerchantAttrs " +
                                                        " WHERE strName='HeurekaCartDescription' and intIDDeliveryMethod={0}"
                                                        , this.IDDeliveryMethod);
                    Object result = _BusinessCore.DBEngineMod.ExecuteScalar("GetHeurekaCartDescription", System.Data.CommandType.Text, strSB.ToString());
                    if (result != null && result != DBNull.Value)
                        this._HeurekaCartDescription = result.ToString();
                    if (_HeurekaCartDescription == null)
                        this._HeurekaCartDescription = defValue;
                }
            }
            return this._HeurekaCartDescription;
        }

        /// <summary>
        /// Cached like the other lookups; an empty string means the attribute is not stored for
        /// this method.
        /// </summary>
        public string GetHeurekaCartName()
        {
            if (this._HeurekaCartName == null)
            {
                if (this.IDDeliveryMethod > 0)
                {
                    StringBuilder strSB = new StringBuilder();
                    strSB.AppendFormat("select strValue from DeliveryMethodMerchantAttrs " +
                                                         " WHERE strName='HeurekaCartName' and intIDDeliveryMethod={0}"
                                                         , this.IDDeliveryMethod);
                    Object result = _BusinessCore.DBEngineMod.ExecuteScalar("GetHeurekaCartName", System.Data.CommandType.Text, strSB.ToString());
                    if (result != null && result != DBNull.Value)
                        this._HeurekaCartName = result.ToString();
                    if (_HeurekaCartName == null)
                        this._HeurekaCartName = string.Empty;
                }
            }
            return this._HeurekaCartName;
        }


        [ExchangeAttrs(true, "DeliveryMethod")]
        public DeliveryMethodForcedAttrsCollection DeliveryMethodForcedAttrs
        {
            get
            {
                if (this._DeliveryMethodForcedAttrs == null)
                    this._DeliveryMethodForcedAttrs = new DeliveryMethodForcedAttrsCollection(this._BusinessCore, "DeliveryMethodForcedAttrs", this);

                return this._DeliveryMethodForcedAttrs;
            }
        }

        [ExchangeAttrs(true, "DeliveryMethod")]
        public DeliveryMethodMerchantAttrsCollection DeliveryMethodMerchantAttrs
        {
            get
            {
                if (this._DeliveryMethodMerchantAttrs == null)
                    this._DeliveryMethodMerchantAttrs = new DeliveryMethodMerchantAttrsCollection(this._BusinessCore, "DeliveryMethodMerchantAttrs", this);

                return this._DeliveryMethodMerchantAttrs;

            }
        }

        internal void ReadDeliveryAttrs(ref Dictionary<string, string> DeliveryAttrs)
        {
        }

        /// <summary>
        /// Keys ignore case. Merchant attributes are loaded first and forced attributes second, so
        /// a forced attribute with the same name replaces the merchant value.
        /// </summary>
        public Dictionary<string, string> AllDeliveryAttrs
        {
            get
            {
                if (this._AllDeliveryAttrs == null)
                {
                    _AllDeliveryAttrs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    ReadDeliveryAttrs(ref _AllDeliveryAttrs);

                    for (int i = 0; i < DeliveryMethodMerchantAttrs.Count; i++)
                    {
                        _AllDeliveryAttrs[DeliveryMethodMerchantAttrs[i].Name] = DeliveryMethodMerchantAttrs[i].Value;
                    }

                    // Assigning by indexer rather than Add means duplicate names simply overwrite,
                    // so the later entry wins.
                    for (int i = 0; i < DeliveryMethodForcedAttrs.Count; i++)
                    {
                        _AllDeliveryAttrs[DeliveryMethodForcedAttrs[i].Name] = DeliveryMethodForcedAttrs[i].Value;
                    }

                }
                return _AllDeliveryAttrs;
            }
        }

        

        /// <summary>
        /// True as soon as any kind is not in exceptKinds; for example [SERVICE, k] with k outside
        /// the list gives true, while an empty or all-excluded array gives false.
        /// </summary>
        private bool getContainsOtherProductKinds(EnumProductKind[] productKinds, EnumProductKind[] exceptKinds)
        {
            foreach (EnumProductKind kind in productKinds)
            {
                int idx = Array.IndexOf<EnumProductKind>(exceptKinds, kind); //hledam zda mu metoda vyhovuje
                if (idx == -1) //neni mezi vylouhovanymi
                    return true;
            }
            return false;
        }

        //Metoda se pouzije pro zobrazeni, zda jsou fakturacni udaje potreba (napr. aut. odepsana DPD doprava pouze u elektronickeho zbozi je nepotrebuje)
        public bool IsEnabledForProductKinds(EnumProductKind[] productKinds)
        {
            // isElecService is true when the cart holds electronic goods or services;
            // otherElecKinds is true when it holds anything else. A cart of electronic goods only
            // gives true and false.
            bool isElecService = Array.IndexOf<EnumProductKind>(productKinds, EnumProductKind.ELECTRONICGOODS) != -1
                                || Array.IndexOf<EnumProductKind>(productKinds, EnumProductKind.SERVICE) != -1;
            EnumProductKind[] exceptKinds = new EnumProductKind[] { EnumProductKind.ELECTRONICGOODS, EnumProductKind.SERVICE };
            bool otherElecKinds = getContainsOtherProductKinds(productKinds, exceptKinds);

            EnumUsageWithProductKinds what = EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS;
            // Values that do not convert fall back to the same default mode as the initial
            // assignment.
            what = MyEnum.AsEnum<EnumUsageWithProductKinds>(this.UsageWithProductKinds, EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS);
            switch (what)
            {
                // Electronic-only carts pass; a mixed cart fails, and so does an empty array,
                // because isElecService is false.
                case EnumUsageWithProductKinds.FORELECTRONICGOODSONLY:
                    if (isElecService && !otherElecKinds)
                        return true;
                    else
                        return false;

                case EnumUsageWithProductKinds.FORALLKINDS:
                    return true;

                // Passes only carts with other kinds and no electronic goods or services, so a
                // mixed cart fails here while the default mode below accepts it.
                case EnumUsageWithProductKinds.FOROTHERKINDS_DISABLEDFORELECTRONICGOODS:
                    if (otherElecKinds && !isElecService)
                        return true;
                    else
                        return false;

                case EnumUsageWithProductKinds.SPECIALSETTING:
                    return getIsEnabledForProductKindsSpecial(productKinds);

                // Any cart holding at least one kind other than electronic goods or services
                // passes, whether or not electronic items are also present.
                case EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS:
                default:
                    if (otherElecKinds)
                        return true;
                    else
                        return false;
            }
        }

        /// <summary>
        /// First records whether any kind in the cart is allowed and any is not, and whether any is
        /// disabled and any is not; the two modes then combine these flags.
        /// </summary>
        private bool getIsEnabledForProductKindsSpecial(EnumProductKind[] productKinds)
        {
            bool AllowedNo = false;
            bool AllowedYes = false;

            bool DisabledNo = false;
            bool DisabledYes = false;
            foreach (EnumProductKind kind in productKinds)
            {
                bool isAllowed = getIsAllowedProductKind(kind);
                if (isAllowed)
                    AllowedYes = true;
                else
                    AllowedNo = true;

                bool isDisabled = getIsDisabledProductKind(kind);
                if (isDisabled)
                    DisabledYes = true;
                else
                    DisabledNo = true;
            }
            EnumDisabledForProductKindsMode dpkm = MyEnum.AsEnum<EnumDisabledForProductKindsMode>(this.DisabledForProductKindsMode, EnumDisabledForProductKindsMode.DISABLEDWHENALONE);
            EnumAllowedForProductKindsMode apkm = MyEnum.AsEnum<EnumAllowedForProductKindsMode>(this.AllowedForProductKindsMode, EnumAllowedForProductKindsMode.ALLOWEDWHENEXISTS);

            bool enableForAllowed = false;  //podminka pro povoleni doruceni
            // ALLOWEDWHENALONE needs every kind to be allowed; the other mode needs just one
            // allowed kind. An empty array leaves AllowedYes false, so the method returns false.
            if (apkm == EnumAllowedForProductKindsMode.ALLOWEDWHENALONE)
                enableForAllowed = AllowedYes && !AllowedNo;
            else
                enableForAllowed = AllowedYes; //povoze se pro doruceni s jinym typem nebo samotne
            //nastavuji povoleni doruceni na zaklade urciteho typu produktu
            if (enableForAllowed)
            {
                // With DISABLEDWHENALONE, a disabled kind blocks only when every kind is disabled:
                // kinds A (not disabled) and B (disabled) pass, B alone fails. In the other mode
                // any disabled kind blocks.
                if (dpkm == EnumDisabledForProductKindsMode.DISABLEDWHENALONE) //povoluji jen v pripade, ze je jen zbozi s typem pro zakazanim, jinak zakazane typy ignoruji
                    return !DisabledYes || DisabledNo;
                else //povoleni nebudu pouzivat v kombinaci se kterymkoliv zakazanym typem produktu
                    return !DisabledYes;
            }
            else
                return enableForAllowed;
        }

        /// <summary>
        /// An empty field allows every kind; otherwise the kind's bit must be set.
        /// </summary>
        private bool getIsAllowedProductKind(EnumProductKind kind)
        {
            if (this.AllowedForProductKinds == 0 || this.AllowedForProductKinds == Int32.MinValue) // veskere typy jsou povolene
                return true;
            else
                return GetIsProductKindInField(kind, this.AllowedForProductKinds);
        }

        /// <summary>
        /// An empty field disables nothing; otherwise the kind's bit decides.
        /// </summary>
        private bool getIsDisabledProductKind(EnumProductKind kind)
        {
            if (this.DisabledForProductKinds == 0 || this.DisabledForProductKinds == Int32.MinValue) // veskere typy jsou povolene
                return false;
            else
                return GetIsProductKindInField(kind, this.DisabledForProductKinds);
        }

        /// <summary>
        /// A kind with numeric value 2 maps to bit 1 &lt;&lt; 2 = 4, so field 6 (binary 110)
        /// contains it and field 1 does not.
        /// </summary>
        public bool GetIsProductKindInField(EnumProductKind kind, int fieldValue)
        {
            int value = 1 << (int)kind;
            return (fieldValue & value) == value;
        }

        /// <summary>
        /// Setting the kind with value 2 in field 1 gives 1 | 4 = 5; an already set bit leaves the
        /// field unchanged.
        /// </summary>
        public int SetProductKindInField(EnumProductKind kind, int fieldValue)
        {
            int kindValue = 1 << (int)kind;
            return fieldValue | kindValue;
        }

        /// <summary>
        /// Clearing the kind with value 2 from field 6 gives 6 &amp; ~4 = 2; clearing a bit that is
        /// not set changes nothing.
        /// </summary>
        public int ResetProductKindInField(EnumProductKind kind, int fieldValue)
        {
            int kindValue = 1 << (int)kind;
            return fieldValue & ~kindValue;
        }

        /// <summary>
        /// Only FORALLKINDS, or SPECIALSETTING with both bit fields empty, reports that nothing is
        /// restricted; every other mode counts as restricting.
        /// </summary>
        public bool HasDisabledProductKinds
        {
            get
            {
                if (this.UsageWithProductKinds == (int)EnumUsageWithProductKinds.FORALLKINDS)
                    return false;
                if (this.UsageWithProductKinds == (int)EnumUsageWithProductKinds.SPECIALSETTING)
                { //over, zda pomoci Disabled a Allowed neni vse povoleno
                    if ((this.DisabledForProductKinds == 0 || this.DisabledForProductKinds == Int32.MinValue)
                        && (this.AllowedForProductKinds == 0 || this.AllowedForProductKinds == Int32.MinValue))
                        return false;
                }
                return true;
            }
        }

        public bool AllDeliveryAttrsLoaded { get { return this._AllDeliveryAttrs != null; } }

        /// <summary>
        /// Only combos whose payment ID is a key of allowedPayments are considered; the first one
        /// that is an in-advance online payment, judged with naSplatkyAllowed, returns true.
        /// </summary>
        public bool hasOnlinePaymentMethods(bool naSplatkyAllowed, Dictionary<int, PaymentMethod> allowedPayments)
        {
            DeliveryMethod deliveryMethod = this;

            for (int i = 0; i < deliveryMethod.PaymentDeliveryCombos.Count; i++)
            {
                PaymentMethod pm = deliveryMethod.PaymentDeliveryCombos[i].PaymentMethod;
                if (allowedPayments.ContainsKey(pm.IDPaymentMethod))
                {

                    if (pm.IsInAdvanceOnlinePayment(naSplatkyAllowed))
                        return true;
                }
            }
            return false;
        }

        public double DeliveryPriceForProduct {get;set;}
        public double DeliveryPriceWithVatForProduct {get;set;}
        public double DeliveryAndPaymentPriceForProduct {get;set;}
        public double DeliveryAndPaymentPriceWithVatForProduct {get;set; }
        
        /// <summary>
        /// Definice, jestli se doprava a platba, ze které je dopravní cena "defaultní"? Tedy využívá se jako default pro danou zemi a doporučená platba.
        /// </summary>
        public bool UseAsFallback
        {
            // Read once from the merchant attribute with false as default; the setter stores
            // "True" or "False" from bool.ToString and updates the cache so the next read needs no
            // lookup.
            get
            {
                if (!_UseAsFallback.HasValue)
                    _UseAsFallback = GetMerchantValue("UseAsFallback", false);
                return _UseAsFallback.Value;
            }
            set
            {
                // Because bool.ToString is never empty, this call always keeps or adds the
                // attribute instead of removing it.
                SetMerchantValue("UseAsFallback", value.ToString(), false);
                _UseAsFallback = value;
            }
        }
        /// <summary>
        /// Doprava bude omezena velikostí balíčků (celé produkty a nebudou se krájet na 3D rýhách)
        /// </summary>
        public bool LimitParcelsBySize 
        {
            // Cached and stored the same way as UseAsFallback; IsParcelFoldingRequired reads it.
            get
            {
                if (!_LimitParcelsBySize.HasValue)
                    _LimitParcelsBySize = GetMerchantValue("LimitParcelsBySize", false);
                return _LimitParcelsBySize.Value;
            }
            set
            {
                SetMerchantValue("LimitParcelsBySize", value.ToString(), false);
                _LimitParcelsBySize = value;
            }
        }

        /// <summary>
        /// The collection is created with OnlyActive set before it is returned, so callers see only
        /// active pickup points.
        /// </summary>
        public PickupPointCollection PickupPoints
        {
            get
            {
                if (_PickupPoints == null)
                {
                    _PickupPoints = new PickupPointCollection(_BusinessCore, "PickupPoints", this);
                    _PickupPoints.OnlyActive = true;
                }
                return _PickupPoints;
            }
        }

        public string PickupPointProviderID { get; set; }

        /// <summary>
        /// Returns the raw stored text of the named merchant attribute, as
        /// DeliveryMethodMerchantAttrs.GetValue gives it.
        /// </summary>
        public string GetMerchantValue(string id)
        {
            return this.DeliveryMethodMerchantAttrs.GetValue(id);
        }   

        /// <summary>
        /// A missing or empty value gives defValue without conversion; otherwise the text is
        /// converted, with defValue passed through to the converter. The int and double overloads
        /// work the same way.
        /// </summary>
        public bool GetMerchantValue(string id, bool defValue)
        {
            var value = this.DeliveryMethodMerchantAttrs.GetValue(id);
            if (String.IsNullOrEmpty(value))
                return defValue;
            return StaticFunctions.ConvertToBool(value, defValue);
        }
        public int GetMerchantValue(string id, int defValue)
        {
            var value = this.DeliveryMethodMerchantAttrs.GetValue(id);
            if (String.IsNullOrEmpty(value))
                return defValue;
            return StaticFunctions.ConvertToInt(value, defValue);
        }

        public double GetMerchantValue(string id, double defValue)
        {
            var value = this.DeliveryMethodMerchantAttrs.GetValue(id);
            if (String.IsNullOrEmpty(value))
                return defValue;
            return StaticFunctions.ConvertToDouble(value, defValue);
        }

        /// <summary>
        /// Doubles are stored with three decimals in invariant culture, so 12.5 becomes "12.500"
        /// whatever the thread culture.
        /// </summary>
        public bool SetMerchantValue(string id, double value)
        {
            string strValue = value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
            return SetMerchantValue(id, strValue, false);
        }
        /// <summary>
        /// Returns true when an existing attribute was matched or a new one was added. An empty
        /// value with EmptyAllowed false deletes the matching attribute, and when no attribute
        /// matches it adds nothing and returns false.
        /// </summary>
        public bool SetMerchantValue(string id, string value, bool EmptyAllowed)
        {
            bool isAssigned = false;
            bool retval = false;
            // Names are matched case-insensitively by lower-casing both sides, in line with the
            // case-insensitive AllDeliveryAttrs dictionary.
            for (int i = 0; i <= this.DeliveryMethodMerchantAttrs.Count - 1; i++)
                if (this.DeliveryMethodMerchantAttrs[i].Name.ToLower().CompareTo(id.ToLower()) == 0)
                {
                    isAssigned = true;
                    if (this.DeliveryMethodMerchantAttrs[i].Value != value)
                    {
                        this.DeliveryMethodMerchantAttrs[i].Value = value;
                    }
                    // The value is assigned before the removal check, so the entry is removed only
                    // after it has been updated.
                    if (String.IsNullOrEmpty(value) && !EmptyAllowed)
                    {
                        this.DeliveryMethodMerchantAttrs.Remove(i);
                    }
                    retval = true;
                    break;
                }
            
            // A new attribute is created only when no name matched and the value is non-empty or
            // empty values are allowed.
            if (!isAssigned && (EmptyAllowed || !String.IsNullOrEmpty(value)))
            {
                DeliveryMethodMerchantAttrs dmma = new DeliveryMethodMerchantAttrs(_BusinessCore, this);
                dmma.Name = id;
                dmma.Value = value;
                this.DeliveryMethodMerchantAttrs.Add(dmma);
                retval = true;
            }

            
            // The merged dictionary is patched only if it was already built, so setting a value
            // never forces the forced and merchant attributes to load.
            if (AllDeliveryAttrsLoaded)
            {
                if (AllDeliveryAttrs.ContainsKey(id))
                    AllDeliveryAttrs[id] = value;
                else
                    AllDeliveryAttrs.Add(id, value);
            }

            return retval;
        }

        /// <summary>
        /// Získá datovou strukturu nastavení výdejního místa pro određenou síť
        /// </summary>
        /// <param name="network">Aliace sítě</param>
        /// <returns></returns>
        public PickupNetworkSetting GetPickupNetworkSetting(string network)
        {
            // Each network's rule is kept under the attribute name "Network-" plus the network
            // alias; a missing attribute gives a default setting (usage ALWAYS, no flags, no size
            // limits).
            PickupNetworkSetting setting;
            if (this.DeliveryMethodMerchantAttrs["Network-" + network] != null)
            {
                string attrValue = this.DeliveryMethodMerchantAttrs["Network-" + network].Value;
                setting = new PickupNetworkSetting(attrValue);
            }
            else
            {
                setting = new PickupNetworkSetting();
            }

            return setting;
        }

        /// <summary>
        /// Uloží podležitosti výdejního místa
        /// </summary>
        /// <param name="network">Aliace sítě</param>
        /// <param name="setting">Data o podmínkách pro používaní výdejního místa</param>
        public void SetPickupNetworkSetting(string network, PickupNetworkSetting setting)
        {
            // EmptyAllowed is true, so the attribute is written even when the serialised setting
            // is empty.
            SetMerchantValue("Network-" + network, setting.ToString(), true);
        }
        /// <summary>
        /// Networks are joined with ';'. An empty list gives an empty string, which removes the
        /// KnownNetworks attribute because EmptyAllowed is false.
        /// </summary>
        public void SetKnownPickupNetworks(IEnumerable<string> networks)
        {
            string strValue = string.Join(";", networks);
            SetMerchantValue("KnownNetworks", strValue, false);
        }

        /// <summary>
        /// Splits the stored KnownNetworks value on ';'; with no attribute, the list is empty
        /// except for the one UniqueID handled below.
        /// </summary>
        public List<string> GetKnownPickupNetworks()
        {
            List<string> networks = new List<string>();
            if (this.DeliveryMethodMerchantAttrs["KnownNetworks"] != null)
            {
                string line = this.DeliveryMethodMerchantAttrs["KnownNetworks"].Value;
                string[] netArray = line.Split(';');
                networks.AddRange(netArray);
            }
            else
            {
                // pokud není nastavení sítí, tak vrať ty které používáme
                if (this.UniqueID == "CPBALIKOVNA")
                {
                    // These five names are returned only for that UniqueID when no KnownNetworks
                    // attribute is stored.
                    networks.Add("pošta");
                    networks.Add("depo");
                    networks.Add("balíkovna partner");
                    networks.Add("AlzaBox");
                    networks.Add("Box OX");
                }
            }

            return networks;
        }

        /// <summary>
        /// Stored as the text ALWAYS, NEVER or ByCart by PickupNetworkSetting.ToString and read
        /// back ignoring case.
        /// </summary>
        public enum PickupNetworkUsage
        {
            ALWAYS,
            NEVER,
            BYCART
        }

        /// <summary>
        /// ONLYFORFLAGS makes a pickup network require a flagged product in the cart; NOTFORFLAGS
        /// excludes the network when one is present.
        /// </summary>
        public enum EnumByFlags
        {
            NONE = 0,
            ONLYFORFLAGS = 1,
            NOTFORFLAGS = 2
        }

        /// <summary>
        /// ALLEXCEPT drops the listed groups or strengths; ONLYSELECTED keeps only them.
        /// </summary>
        private enum EnumBoxUsage
        {
            ALLEXCEPT = 0,
            ONLYSELECTED = 1
        }

        /// <summary>
        /// Empty or unknown text, in any letter case, becomes ALLEXCEPT; only "ONLYSELECTED"
        /// selects the other mode.
        /// </summary>
        private EnumBoxUsage boxUsageFromStr(string value)
        {
            if (String.IsNullOrEmpty(value))
                value = "ALLEXCEPT";

            switch (value.ToUpper())
            {
                case "ONLYSELECTED":
                    return EnumBoxUsage.ONLYSELECTED;
                default:
                    return EnumBoxUsage.ALLEXCEPT;
            }
        }

        /// <summary>
        /// Filters the shop's packing boxes by the merchant attributes SelectedBoxGroups and
        /// SelectedStrengthCategories. When neither list is set, the full collection is returned as
        /// is, without the IsEnabled check applied in the loop.
        /// </summary>
        public PackingBoxCollection GetUsablePackingBoxes()
        {
            PackingBoxCollection allBoxes = this._BusinessCore.GetPackingBoxes(true);

            // načtu skupiny a procenta
            string groupsLine = GetMerchantValue("SelectedBoxGroups");
            string strenghtsLine = GetMerchantValue("SelectedStrengthCategories");

            // Prerobim retezce na pole
            string[] selectedGroupsArray = null; // EXTGGROUPID
            // Both lists are ';'-separated; an empty attribute leaves its array null, which turns
            // that filter off.
            if (!String.IsNullOrEmpty(groupsLine))
                selectedGroupsArray = groupsLine.Split(';');
            
            string[] selectedStrengthsArray = null;
            if (!String.IsNullOrEmpty(strenghtsLine))
                selectedStrengthsArray = strenghtsLine.Split(';');

            if (selectedGroupsArray != null || selectedStrengthsArray != null)
            {
                List<GenericGroup> genericGroups = new List<GenericGroup>();
                if (selectedGroupsArray != null)
                {
                    foreach (string external in selectedGroupsArray)
                    {
                        // Groups are looked up by external ID, and the box group test below
                        // compares boxes against these objects.
                        GenericGroup gg = _BusinessCore.GetGenericGroupByExternalID(external);
                        genericGroups.Add(gg);
                    }
                }

                // With no usage attribute, the listed groups are excluded; "ONLYSELECTED" keeps
                // only boxes in them. Strength usage defaults the same way through
                // boxUsageFromStr.
                string selectedGroupUsage = GetMerchantValue("BoxGroupsUsage");
                if (String.IsNullOrEmpty(selectedGroupUsage))
                    selectedGroupUsage = "ALLEXCEPT"; //automaticka pouzivaji se vsechny 

                EnumBoxUsage groupUsage = boxUsageFromStr(selectedGroupUsage);

                string selectedStrengthUsage = GetMerchantValue("StrengthCategoryUsage");
                EnumBoxUsage strengthUsage = boxUsageFromStr(selectedStrengthUsage);


                PackingBoxCollection newBoxes = new PackingBoxCollection(_BusinessCore, "PackingBoxesForDelivery");
                // Marked as filled by hand, so the collection holds exactly the boxes added below.
                newBoxes.ManuallyFilled = true;
                // Set when at least one box is rejected; if none is, the original collection is
                // returned instead of the copy.
                bool newBoxesHasSomething = false;
                for (int i = 0; i < allBoxes.Count; i++)
                {
                    PackingBox pb = allBoxes[i];
                    // A disabled box is rejected before the group and strength filters run.
                    bool use = pb.IsEnabled();

                    if (use && selectedGroupsArray != null && selectedGroupsArray.Length > 0)
                    {
                        bool isInGroup = pb.IsInAnyGroup(genericGroups);

                        if (groupUsage == EnumBoxUsage.ONLYSELECTED)
                            use = isInGroup;
                        else
                            use = !isInGroup;
                    }
                    if (use && selectedStrengthsArray != null && selectedStrengthsArray.Length > 0)
                    {
                        // Strengths are compared as text, so StrengthCategory.ToString() must
                        // match a listed entry exactly.
                        int found = StaticFunctions.IndexInArray(selectedStrengthsArray, pb.StrengthCategory.ToString());
                        if (strengthUsage == EnumBoxUsage.ONLYSELECTED)
                            use = found != -1;
                        else
                            use = found == -1;
                    }
                    if (use)
                    {
                        newBoxes.Add(pb);
                    }
                    else
                    {
                        newBoxesHasSomething = true;
                    }
                }
                if (newBoxesHasSomething)
                    allBoxes = newBoxes;
            }
            return allBoxes;
        }

        /// <summary>
        /// Definice nastavení výdejního místa
        /// </summary>
        public class PickupNetworkSetting
        {
            // Kdy chci povolit výdejní místo
            public PickupNetworkUsage UsageType = PickupNetworkUsage.ALWAYS;

            // sada výrobků určující platnost (pokud ByFlags != NONE)
            public EnumByFlags ByFlags = EnumByFlags.NONE;
            /// <summary>
            /// Flags are parsed from the comma-separated Flags value and matter only when ByFlags
            /// is not NONE.
            /// </summary>
            public List<ProductFlag> SelectedFlags = new List<ProductFlag>();

            // pravidlo podle max délky balíčku (pokud určené)
            public double? MaxLength;
            public double? MaxWidth;
            public double? MaxHeight;

            public PickupNetworkSetting()
            {

            }

            /// <summary>
            /// Parses a stored line; keys ignore case, "Usage" and "UsageType" are both accepted,
            /// unknown keys are skipped, and fields without a key keep their defaults.
            /// </summary>
            public PickupNetworkSetting(string line)
            {
                // StaticFunctions.SplitLineToDictionary turns the ';'-separated line into
                // key/value pairs, the inverse of what ToString writes.
                Dictionary<string, string> atts = StaticFunctions.SplitLineToDictionary(line, ';');
                foreach (string key in atts.Keys)
                {
                    string value = atts[key];
                    // Empty size values leave the limit unset (null), which IsMaxSizeDefined
                    // treats as no limit.
                    switch (key.ToLower())
                    {
                        case "usage":
                        case "usagetype":
                            UsageType = strToUsageType(value);
                            break;
                        case "byflags":
                            ByFlags = strToEnumByFlags(value);
                            break;
                        case "flags":
                            SelectedFlags = strToSelectedFlags(value);
                            break;
                        case "maxlength":
                            if (!String.IsNullOrEmpty(value))
                                MaxLength = StaticFunctions.ConvertToDouble(value);
                            break;
                        case "maxwidth":
                            if (!String.IsNullOrEmpty(value))
                                MaxWidth = StaticFunctions.ConvertToDouble(value);
                            break;
                        case "maxheight":
                            if (!String.IsNullOrEmpty(value))
                                MaxHeight = StaticFunctions.ConvertToDouble(value);
                            break;
                    }
                }
            }

            /// <summary>
            /// ALWAYS and NEVER are written without flags or sizes, so those fields are lost on
            /// save and come back as defaults when the text is parsed.
            /// </summary>
            public override string ToString()
            {
                string str = String.Empty;
                if (UsageType == PickupNetworkUsage.ALWAYS)
                    return "Usage=ALWAYS";
                else if (UsageType == PickupNetworkUsage.NEVER)
                    return "Usage=NEVER";
                else
                {
                    // A BYCART rule with ONLYFORFLAGS and MaxLength 30 is written as
                    // "Usage=ByCart;ByFlags=ONLYFORFLAGS;Flags=" followed by the comma-joined flag
                    // names and then ";MaxLength=30.000".
                    str = "Usage=ByCart;";
                    str += "ByFlags=" + ByFlags.ToString() + ";";
                    str += "Flags=" + string.Join(",", SelectedFlags);
                    if (MaxLength.HasValue)
                        str += ";MaxLength=" + MaxLength.Value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
                    if (MaxWidth.HasValue)
                        str += ";MaxWidth=" + MaxWidth.Value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
                    if (MaxHeight.HasValue)
                        str += ";MaxHeight=" + MaxHeight.Value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture);
                    return str;
                }
            }

            /// <summary>
            /// True when at least one of the three dimensions is set; IsAllowedForCart runs its
            /// size check only then.
            /// </summary>
            public bool IsMaxSizeDefined()
            {
                if (MaxLength.HasValue)
                    return true;
                if (MaxWidth.HasValue)
                    return true;
                if (MaxHeight.HasValue)
                    return true;
                return false;
            }


            /// <summary>
            /// Null or unknown text gives ALWAYS, so a damaged value never blocks a pickup network.
            /// </summary>
            private PickupNetworkUsage strToUsageType(string value)
            {
                if (value == null)
                    return PickupNetworkUsage.ALWAYS;

                switch (value.ToLower())
                {
                    case "always":
                        return PickupNetworkUsage.ALWAYS;
                    case "never":
                        return PickupNetworkUsage.NEVER;
                    case "bycart":
                        return PickupNetworkUsage.BYCART;
                    default:
                        return PickupNetworkUsage.ALWAYS;
                }
            }

            /// <summary>
            /// Null or unknown text gives NONE, which turns the flag rule off.
            /// </summary>
            private EnumByFlags strToEnumByFlags(string value)
            {
                if (value == null)
                    return EnumByFlags.NONE;

                switch (value.ToLower())
                {
                    case "onlyforflags":
                        return EnumByFlags.ONLYFORFLAGS;
                    case "notforflags":
                        return EnumByFlags.NOTFORFLAGS;
                    default:
                        return EnumByFlags.NONE;
                }
            }

            /// <summary>
            /// Names that fail to parse are dropped, so an empty Flags value gives an empty list.
            /// </summary>
            private List<ProductFlag> strToSelectedFlags(string value)
            {
                string[] items = value.Split(',');
                List<ProductFlag> list = new List<ProductFlag>();
                list.AddRange(getProductFlagsByNames(items));
                return list;
            }
            /// <summary>
            /// Parsing ignores case; since Enum.TryParse also accepts numeric text, a number naming
            /// a defined value is accepted too.
            /// </summary>
            private static List<ProductFlag> getProductFlagsByNames(string[] names)
            {
                List<ProductFlag> list = new List<ProductFlag>();
                foreach (string name in names)
                {
                    ProductFlag pf;
                    if (Enum.TryParse<ProductFlag>(name, true, out pf))
                    {
                        list.Add(pf);
                    }
                }
                return list;
            }

            /// <summary>
            /// Adds or removes one flag so the list never holds a duplicate; asking for the state
            /// it already has changes nothing.
            /// </summary>
            public void SetFlagSelected(ProductFlag sign, bool isChecked)
            {
                if (this.SelectedFlags.Contains(sign))
                {
                    if (!isChecked)
                        this.SelectedFlags.Remove(sign);
                }
                else
                {
                    if (isChecked)
                    {
                        this.SelectedFlags.Add(sign);
                    }
                }
            }

            /// <summary>
            /// Both rules must pass: first the flag rule, when ByFlags is not NONE, then the size
            /// rule, when a size is defined; with neither set, every cart is allowed.
            /// </summary>
            public bool IsAllowedForCart(ICartContentAnalyzer cart)
            {
                // The flags are passed to the cart as their enum names. NOTFORFLAGS rejects a cart
                // holding a flagged item; ONLYFORFLAGS rejects a cart without one.
                if (ByFlags != EnumByFlags.NONE)
                {
                    List<string> list = this.SelectedFlags.ConvertAll<string>(item => item.ToString());
                    if (ByFlags == EnumByFlags.NOTFORFLAGS) // výdejní místo nenapovoleno, pokud košík obsahuje výrobek s daným příznakem
                    {
                        bool contains = cart.ContainsGoodsWithSigns(list.ToArray());
                        if (contains)
                            return false;
                    }
                    else
                    {
                        bool contains = cart.ContainsGoodsWithSigns(list.ToArray());
                        if (!contains)
                            return false;
                    }
                }
                // Unset dimensions are passed as null to the cart's size check, alongside the
                // limits that are set.
                if (IsMaxSizeDefined())
                {
                    if (!cart.IsAllItemsInSizeLimit(MaxLength, MaxWidth, MaxHeight))
                        return false;
                }

                return true;

            }

        }

    }

}
