/*
 * Models a postage band with a minimum and maximum bound, default prices, per-country lump prices,
 * nested weight intervals and an optional setting holder for limits such as MaxSize and MaxWeight.
 * Parcel pricing picks a weight interval, or falls back to the default prices, and wraps the
 * result in a CalcPrice in the delivery method's postage currency. Lump prices are looked up per
 * country through a one-entry cache held in private fields. Saving writes the setting holder
 * first, then this object's attributes, then the child collections. PostageIntervalCollection
 * finds the band that matches an amount or a parcel's dimensions.
 */
namespace Quaretix.InShop.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Quaretix.InShop.BusinessLayer.DynSql;
    using Quaretix.InShop.MicroCore;
    using Quaretix.InShop.Misc.Exceptions;
    using Quaretix.InShop.Modules.PriceModule;

    /// <summary>
    /// Child objects are loaded lazily and kept in fields, so save and change-state checks only
    /// touch the parts that were actually accessed.
    /// </summary>
    public class PostageInterval : BaseBusinessObject
    {
        private PostageIntervalAttributes _Attributes = new PostageIntervalAttributes();

        private DeliveryMethod _DeliveryMethod = null;
        private SettingHolder _SettingHolder = null;
        private PostageIntervalLumpPriceToCountryCollection _PostageIntervalLumpPriceToCountries = null;
        private WeightIntervalCollection _WeightIntervals = null;
        /// <summary>
        /// Int32.MinValue marks that no country is cached yet, so the first price lookup for any
        /// real country ID always runs AssignPricesForCountry.
        /// </summary>
        private int _IDSelectedCountry = System.Int32.MinValue;
        /// <summary>
        /// Together with the with-VAT field below, this holds the prices of the country in
        /// _IDSelectedCountry; both are valid only for that ID.
        /// </summary>
        private double _LumpPriceForCountry = System.Int32.MinValue;
        private double _LumpPriceForCountryWithVAT = System.Int32.MinValue;


        public PostageInterval(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }
        public PostageInterval(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }
        internal PostageInterval(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }
        /// <summary>
        /// Assigns KeyObjects[i] to propertyInfos[i] by reflection, one pair at a time, so
        /// KeyObjects must have at least as many entries as propertyInfos.
        /// </summary>
        public PostageInterval(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : this(inBusinessCore)
        {
            for (int i = 0; i < propertyInfos.Length; i++)
                propertyInfos[i].SetValue(this, KeyObjects[i], null);
        }

        public int IDPostageInterval
        {
            get { return _Attributes.IDPostageInterval; }
        }
        
        [ExchangeAttrs(true)]
        public double Minimum
        {
            get
            {
                CheckAttributes("Minimum");
                return _Attributes.Minimum;
            }
            // The value returned by SetAttrribute is stored back into the attribute field, and the
            // property name is passed along with it.
            set { _Attributes.Minimum = SetAttrribute(ref _Attributes.Minimum, value, "Minimum"); }
        }
        
        [ExchangeAttrs(true)]
        public double Maximum
        {
            get
            {
                CheckAttributes("Maximum");
                return _Attributes.Maximum;
            }
            set { _Attributes.Maximum = SetAttrribute(ref _Attributes.Maximum, value, "Maximum"); }
    }
        
        
        [ExchangeAttrs(true)]
        public double DefaultPriceWithVAT
        {
            get
            {
                CheckAttributes("DefaultPriceWithVat");
                return _Attributes.DefaultPriceWithVAT;
            }
            set { _Attributes.DefaultPriceWithVAT = SetAttrribute(ref _Attributes.DefaultPriceWithVAT, value, "DefaultPriceWithVAT"); }
        }
        
        
        [ExchangeAttrs(true)]
        public double DefaultPrice
        {
            get
            {
                CheckAttributes("DefaultPrice");
                return _Attributes.DefaultPrice;
            }
            set { _Attributes.DefaultPrice = SetAttrribute(ref _Attributes.DefaultPrice, value, "DefaultPrice"); }
        }

        [ExchangeAttrs(true)]
        public bool AlwaysUseLumpPrice
        {
            get
            {
                CheckAttributes("AlwaysUseLumpPrice");
                return _Attributes.AlwaysUseLumpPrice;
            }
            set { _Attributes.AlwaysUseLumpPrice = SetAttrribute(ref _Attributes.AlwaysUseLumpPrice, value, "AlwaysUseLumpPrice"); }
        }
        
        /// <summary>
        /// There is no setter, so this ID changes only through the DeliveryMethod setter, which
        /// writes it by reference.
        /// </summary>
        public int IDDeliveryMethod
        {
            get
            {
                CheckAttributes("IDDeliveryMethod");
                return _Attributes.IDDeliveryMethod;
            }
        }
        
        public int IDSettingHolder
        {
            get
            {
                CheckAttributes("IDSettingHolder");
                return _Attributes.IDSettingHolder;
            }
            set { _Attributes.IDSettingHolder = SetAttrribute(ref _Attributes.IDSettingHolder, value, "IDSettingHolder"); }
        }
        
        public DeliveryMethod DeliveryMethod
        {
            get
            {
                // The loaded object is cached in _DeliveryMethod, and GetPropertyValue receives
                // both the cached value and the foreign key.
                return _DeliveryMethod = (DeliveryMethod)GetPropertyValue("DeliveryMethod", _DeliveryMethod, IDDeliveryMethod);
            }
            set
            {
                // SetProperty updates _Attributes.IDDeliveryMethod by reference; assigning null
                // stores int.MinValue as the key.
                _DeliveryMethod = (DeliveryMethod)SetProperty(_DeliveryMethod, value, ref _Attributes.IDDeliveryMethod, value != null ? value.IDDeliveryMethod : int.MinValue, "DeliveryMethod");
            }
        }
        
        [ExchangeAttrs(true, CreateObjectMethod="EnsureSettingHolder")]
        public SettingHolder SettingHolder
        {
            get
            {
                // A failure while loading the setting holder is passed on to the caller. The Get*Attr
                // methods fall back to their default values only when no holder exists.
                try
                {
                    return _SettingHolder = (SettingHolder)GetPropertyValue("SettingHolder", _SettingHolder, IDSettingHolder);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            // As with DeliveryMethod, the holder's ID is copied into IDSettingHolder, and null
            // writes int.MinValue.
            set { _SettingHolder = (SettingHolder)SetProperty(_SettingHolder, value, ref _Attributes.IDSettingHolder, value != null ? value.IDSettingHolder : int.MinValue, "SettingHolder"); }
        }

        [ExchangeAttrs(true, "PostageInterval")]
        public PostageIntervalLumpPriceToCountryCollection PostageIntervalLumpPriceToCountries
        {
            get
            {
                // The collection is created on first access with this object as its owner, so the
                // field stays null until then.
                if (_PostageIntervalLumpPriceToCountries == null)
                    _PostageIntervalLumpPriceToCountries = new PostageIntervalLumpPriceToCountryCollection(_BusinessCore, "PostageIntervalLumpPriceToCountries", this);
                return _PostageIntervalLumpPriceToCountries;
            }
        }
        
        /// <summary>
        /// Returns the existing entry when one matches the country through Compare, so the list
        /// holds at most one entry per country added this way; otherwise it creates a new entry for
        /// this interval and appends it.
        /// </summary>
        public PostageIntervalLumpPriceToCountry AddPriceToCountry(Country inCountry)
        {
            for (int i = 0; i < PostageIntervalLumpPriceToCountries.Count; i++)
            {
                if (inCountry.Compare(PostageIntervalLumpPriceToCountries[i].Country))
                    return PostageIntervalLumpPriceToCountries[i];
            }

            PostageIntervalLumpPriceToCountry newPortingPriceToCountry = new PostageIntervalLumpPriceToCountry(_BusinessCore, this, inCountry, true);
            PostageIntervalLumpPriceToCountries.Add(newPortingPriceToCountry);
            return newPortingPriceToCountry;
        }

        /// <summary>
        /// Removes only the first entry whose country matches, and throws EdbItmNotExists when none
        /// does.
        /// </summary>
        public void RemovePriceToCountry(Country inCountry)
        {
            for (int i = 0; i < PostageIntervalLumpPriceToCountries.Count; i++)
            {
                if (inCountry.Compare(PostageIntervalLumpPriceToCountries[i].Country))
                {
                    PostageIntervalLumpPriceToCountries.Remove(i);
                    return;
                }
            }

            throw new EdbItmNotExists();
        }

        [ExchangeAttrs(true, "PostageInterval")]
        public WeightIntervalCollection WeightIntervals
        {
            get
            {
                if (_WeightIntervals == null)
                    _WeightIntervals = new WeightIntervalCollection(_BusinessCore, "WeightIntervals", this);
                return _WeightIntervals;
            }
        }

        /// <summary>
        /// The new interval points back to this object but is not added to WeightIntervals;
        /// CloneItem adds it after copying values into it.
        /// </summary>
        public WeightInterval CreateWeightInterval()
        {
            WeightInterval weightInterval = new WeightInterval(_BusinessCore);
            weightInterval.PostageInterval = this;
            return weightInterval;
        }

        /// <summary>
        /// Rejects min &gt; max, then requires every existing interval to lie strictly below or
        /// strictly above the new one. Example: with [0,5] present, [6,10] passes, but [5,10]
        /// throws because the shared endpoint 5 is neither below 5 nor above 10.
        /// </summary>
        public WeightInterval AddNewWeightInterval(double minValue, double maxValue)
        {
            if (minValue > maxValue)
                throw new EInValidIntervalValues();

            // Kontrola jestli nejsou intervaly v konfliktu ???
            for (int i = 0; i < WeightIntervals.Count; i++)
            {
                WeightInterval tmpWeightInterval = WeightIntervals[i];
                if ((tmpWeightInterval.Minimum < minValue && tmpWeightInterval.Maximum < minValue)
                    || (tmpWeightInterval.Minimum > maxValue && tmpWeightInterval.Maximum > maxValue))
                { 
                }
                else
                    throw new EInValidIntervalValues();

            }

            WeightInterval weightInterval = new WeightInterval(_BusinessCore);
            weightInterval.Minimum = minValue;
            weightInterval.Maximum = maxValue;
            weightInterval.PostageInterval = this;
            WeightIntervals.Add(weightInterval);
            return weightInterval;
        }

        /// <summary>
        /// Applies the same ordering and overlap rules as the overload above, but does not set
        /// PostageInterval on the item, so the caller must do that.
        /// </summary>
        public void AddNewWeightInterval(WeightInterval weightInterval)
        {
            if (weightInterval.Minimum > weightInterval.Maximum)
                throw new EInValidIntervalValues();

            // Kontrola jestli nejsou intervaly v konfliktu ???
            for (int i = 0; i < WeightIntervals.Count; i++)
            {
                WeightInterval tmpWeightInterval = WeightIntervals[i];
                if ((tmpWeightInterval.Minimum < weightInterval.Minimum && tmpWeightInterval.Maximum < weightInterval.Minimum)
                    || (tmpWeightInterval.Minimum > weightInterval.Maximum && tmpWeightInterval.Maximum > weightInterval.Maximum))
                { 
                }
                else
                    throw new EInValidIntervalValues();

            }

            WeightIntervals.Add(weightInterval);
        }

        /// <summary>
        /// Adds an interval with no bounds set, which skips the overlap check entirely.
        /// </summary>
        public WeightInterval AddNewWeightInterval()
        {
            WeightInterval weightInterval = new WeightInterval(_BusinessCore);
            weightInterval.PostageInterval = this;
            WeightIntervals.Add(weightInterval);
            return weightInterval;
        }

        /// <summary>
        /// Scans the lump prices for the country ID. On a hit it caches that entry's prices; on a
        /// miss it caches DefaultPrice and DefaultPriceWithVAT. Either way the ID is remembered, so
        /// repeated calls for the same country are answered from the cache.
        /// </summary>
        private void AssignPricesForCountry(int IDCountry)
        {
            //unsorted suche...
            bool found = false;
            for (int i = 0; i < PostageIntervalLumpPriceToCountries.Count; i++)
            {
                if (PostageIntervalLumpPriceToCountries[i].IDCountry == IDCountry)
                {
                    _IDSelectedCountry = IDCountry;
                    // This reads the backing field directly, which is safe only because the
                    // PostageIntervalLumpPriceToCountries getter in the loop condition has already
                    // created it.
                    _LumpPriceForCountry = _PostageIntervalLumpPriceToCountries[i].Price;
                    _LumpPriceForCountryWithVAT = _PostageIntervalLumpPriceToCountries[i].PriceWithVAT;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                _IDSelectedCountry = IDCountry;
                _LumpPriceForCountry = DefaultPrice;
                _LumpPriceForCountryWithVAT = DefaultPriceWithVAT;
            }
        }
        /// <summary>
        /// A cache hit returns the stored price without scanning. Switching between countries A and
        /// B on each call rescans every time, because only one country is held.
        /// </summary>
        public double GetPriceForCountry(int IDCountry)
        {
            if(_IDSelectedCountry == IDCountry)
            {
                return _LumpPriceForCountry;
            }
            else
            {
                AssignPricesForCountry(IDCountry);
                return _LumpPriceForCountry;
            }
        }
        /// <summary>
        /// This shares its cache with GetPriceForCountry, so a call for one country also refreshes
        /// the price without VAT.
        /// </summary>
        public double GetPriceWithVatForCountry(int IDCountry)
        {
            if (_IDSelectedCountry == IDCountry)
            {
                return _LumpPriceForCountryWithVAT;
            }
            else
            {
                AssignPricesForCountry(IDCountry);
                return _LumpPriceForCountryWithVAT;
            }
        }
        
        /// <summary>
        /// With no matching weight interval, the band's defaults are used. Otherwise the interval's
        /// per-country prices are used, unless both come back as the Int32.MinValue sentinel, in
        /// which case the defaults are used again. CalculatePricesForVat then runs on whichever
        /// values were chosen.
        /// </summary>
        public CalcPrice CalcPriceForParcel(double Weight, CountryVATRate CountryVAT, Country DeliveryCountry, bool Floor)
        {
            CalcPrice ret = new CalcPrice(_BusinessCore, BasicPostageCurrency, CountryVAT);
            
            WeightInterval weightInterval = WeightIntervals.FindWeightInterval(Weight, Floor);
            if (weightInterval == null)
            {
                ret.Value = DefaultPrice;
                ret.ValueWithVat = DefaultPriceWithVAT;
            }
            else
            {
                // This replaces the CalcPrice created above with a fresh one built from the same
                // currency and VAT rate.
                ret = new CalcPrice(_BusinessCore, BasicPostageCurrency, CountryVAT);
                ret.Value = weightInterval.GetPriceForCountry(DeliveryCountry.IDCountry);
                ret.ValueWithVat = weightInterval.GetPriceWithVatForCountry(DeliveryCountry.IDCountry);
                if (ret.Value == System.Int32.MinValue && ret.ValueWithVat == System.Int32.MinValue)
                {
                    ret.Value = DefaultPrice;
                    ret.ValueWithVat = DefaultPriceWithVAT;
                }
            }
            ret.CalculatePricesForVat(CountryVAT);
            return ret;
        }

        /// <summary>
        /// Uses the delivery method's postage currency, or the price module's default currency when
        /// that is null. This property reads DeliveryMethod, so it needs the delivery method to be
        /// loadable.
        /// </summary>
        private Currency BasicPostageCurrency
        {
            get
            {

                Currency Currency = this.DeliveryMethod.PostageCurrency;
                if (Currency == null)
                    Currency = _BusinessCore.PriceModule.DefaultCurrency;
                return Currency;
            }
        }

        /// <summary>
        /// Takes the prices from the country cache, which means the defaults apply when the country
        /// has no lump price. When both values equal Int32.MinValue, only ValueWithVat is reset to
        /// 0 and Value keeps the sentinel before VAT is applied.
        /// </summary>
        public CalcPrice GetLumpPrice(CountryVATRate CountryVAT, Country DeliveryCountry)
        {
            CalcPrice ret = new CalcPrice(_BusinessCore, BasicPostageCurrency, CountryVAT);

            ret.Value = GetPriceForCountry(DeliveryCountry.IDCountry);
            ret.ValueWithVat = GetPriceWithVatForCountry(DeliveryCountry.IDCountry);
            
            if (ret.Value == System.Int32.MinValue && ret.ValueWithVat == System.Int32.MinValue)
                ret.ValueWithVat = 0;

            ret.CalculatePricesForVat(CountryVAT);
            return ret;
        }

        /// <summary>
        /// Uses WeightIntervals[0], the first item in collection order, and falls back to the
        /// defaults when the list is empty. No VAT recalculation runs on this result.
        /// </summary>
        public CalcPrice CalcPriceForFirstWeightInterval(CountryVATRate CountryVAT, Country DeliveryCountry)
        {
            WeightInterval firstWeightInterval = null;
            CalcPrice ret = new CalcPrice(_BusinessCore, BasicPostageCurrency, CountryVAT);
            
            if (WeightIntervals.Count > 0)
                firstWeightInterval = WeightIntervals[0];
            if (firstWeightInterval == null)
            {
                ret.Value = DefaultPrice;
                ret.ValueWithVat = DefaultPriceWithVAT;
            }
            else
            {
                ret = new CalcPrice(_BusinessCore, BasicPostageCurrency, CountryVAT);
                ret.Value = firstWeightInterval.GetPriceForCountry(DeliveryCountry.IDCountry);
                ret.ValueWithVat = firstWeightInterval.GetPriceWithVatForCountry(DeliveryCountry.IDCountry);
            }
            return ret;
        }

        /// <summary>
        /// Reading SettingHolder loads any existing holder by its ID first. A new holder is created
        /// only when none exists, and it inherits change logging from this object. It is stored in
        /// the field without going through the setter, so IDSettingHolder is only updated later in
        /// SaveAttrs.
        /// </summary>
        public void EnsureSettingHolder()
        {
            if (this.SettingHolder == null)
            {
                _SettingHolder = new SettingHolder(_BusinessCore);
                if (LogChangesEnabled) _SettingHolder.SetLogChangesEnabled();
            }
        }

        public Dictionary<string, string> AllAttrs
        {
            get { return this.SettingHolder.AllAttrs; }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder", CreateCollectionMethod = "EnsureSettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.MERCHANT)]
        public SettingMerchantAttrsCollection MerchantAttrs
        {
            get 
            { 
                // This returns null when there is no holder, and the ExchangeAttrs
                // CreateCollectionMethod names EnsureSettingHolder as the way to create one.
                if (this.SettingHolder != null)
                    return this.SettingHolder.MerchantAttrs;
                else
                    return null; 
            }
        }

        [ExchangeAttrs(true, "SettingHolder", "SettingHolder", CreateCollectionMethod = "EnsureSettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.BASIC)]
        public SettingBasicAttrsCollection BasicAttrs
        { 
            get { return this.SettingHolder.BasicAttrs; }
        }
        [ExchangeAttrs(true, "SettingHolder", "SettingHolder", CreateCollectionMethod = "EnsureSettingHolder")]
        [DefaultPropertyValue("SettingLevel", EnumSettingLevel.FORCED)]
        public SettingForcedAttrsCollection ForcedAttrs
        { 
            get { return this.SettingHolder.ForcedAttrs; }
        }

        public string[] GetAttrArray(string name)
        {
            if (this.SettingHolder != null)
                return this.SettingHolder.GetAttrArray(name);
            else
                return null;
        }

        /// <summary>
        /// Same as GetAttr(name, string.Empty).
        /// </summary>
        public virtual string GetAttr(string name)
        {
            return GetAttr(name, string.Empty);
        }

        public virtual string GetAttr(string name, string defValue)
        {
            // Each Get*Attr method delegates to the holder and returns defValue only when no
            // holder exists. An exception thrown while loading the holder propagates from the
            // SettingHolder getter.
            if (this.SettingHolder != null)
                return this.SettingHolder.GetAttr(name, defValue);
            else
                return defValue;
        }

        public virtual bool GetBoolAttr(string name, bool defValue)
        {
            if (this.SettingHolder != null)
                return this.SettingHolder.GetBoolAttr(name, defValue);
            else
                return defValue;
        }

        public virtual decimal GetDecimalAttr(string name, decimal defValue)
        {
            if (this.SettingHolder != null)
                return this.SettingHolder.GetDecimalAttr(name, defValue);
            else
                return defValue;
        }

        public virtual double GetDoubleAttr(string name, double defValue)
        {
            if (this.SettingHolder != null)
                return this.SettingHolder.GetDoubleAttr(name, defValue);
            else
                return defValue;
        }

        /// <summary>
        /// Each Set*Attr method creates the holder on demand, so setting an attribute never fails
        /// because the holder is missing.
        /// </summary>
        public void SetMerchantAttr(string name, double value)
        {
            EnsureSettingHolder();
            this.SettingHolder.SetMerchantAttr(name, value);
        }

        public void SetMerchantAttr(string name, string value)
        {
            EnsureSettingHolder();
            this.SettingHolder.SetMerchantAttr(name, value);
        }

        public void SetForcedAttr(string name, string value)
        {
            EnsureSettingHolder();
            this.SettingHolder.SetForcedAttr(name, value);
        }
        
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Products.ProductPropertyRefinement;
        }
        /// <summary>
        /// This registers the holder field as it currently stands, which is null if the holder was
        /// never loaded or created.
        /// </summary>
        protected override void RegisterInnerObjects()
        {
            base.RegisterInnerObjects();
            RegisterInnerObject(_SettingHolder);
        }
        /// <summary>
        /// The holder is saved first so that its IDSettingHolder can be copied into _Attributes
        /// before base.SaveAttrs writes them; after that, any collection that was accessed is
        /// saved.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            if (_SettingHolder != null)
            {
                _SettingHolder.Save(CheckVersion);
            // This is the point where a holder made by EnsureSettingHolder gets its ID linked to
            // this interval.
            _Attributes.IDSettingHolder = SetAttrribute(ref _Attributes.IDSettingHolder, _SettingHolder.IDSettingHolder);
            }

            base.SaveAttrs(CheckVersion);
            


            if (_PostageIntervalLumpPriceToCountries != null)
                _PostageIntervalLumpPriceToCountries.SaveCollection(CheckVersion);
            if (_WeightIntervals != null)
                _WeightIntervals.SaveCollection(CheckVersion);
        }
        /// <summary>
        /// After the base clone, this copies Minimum and Maximum and clones the setting holder into
        /// the target's ensured holder. Each weight interval is cloned into a new interval owned by
        /// the target. Lump prices go through the target's AddPriceToCountry, so an entry the
        /// target already has for that country is overwritten rather than duplicated.
        /// </summary>
        public override BaseBusinessObject CloneItem(BaseBusinessObject target, string[] omitFields)
        {
            base.CloneItem(target, omitFields);

            // A target that is not a PostageInterval makes tmp null, and the next line then
            // throws.
            PostageInterval tmp = target as PostageInterval;
            tmp.Minimum = Minimum;
            tmp.Maximum = Maximum;
            if (this.SettingHolder != null)
            {
                tmp.EnsureSettingHolder();
                this.SettingHolder.CloneItem(tmp.SettingHolder);
            }

            // nastaveni cen
            for (int i = 0; i < WeightIntervals.Count; i++)
            {
                WeightInterval wightInterval = WeightIntervals[i];
                WeightInterval newWeightInterval = tmp.CreateWeightInterval();
                wightInterval.CloneItem(newWeightInterval);
                tmp.WeightIntervals.Add(newWeightInterval);
            }

            for (int i = 0; i < PostageIntervalLumpPriceToCountries.Count; i++)
            {
                PostageIntervalLumpPriceToCountry lumpToCountry = PostageIntervalLumpPriceToCountries[i];
                PostageIntervalLumpPriceToCountry cloned = tmp.AddPriceToCountry(lumpToCountry.Country);
                lumpToCountry.CloneItem(cloned);
            }

            return target;
        }

        /// <summary>
        /// A limit of 0 or less, a missing attribute (which defaults to 0), or double.MaxValue each
        /// mean no limit. Example: MaxWeight 2 with weight 2.5 returns false, while MaxWeight 0
        /// accepts any weight.
        /// </summary>
        internal bool IsSizeAndWeightInLimits(double checkSize, double weight)
        {
            double maxSize = GetDoubleAttr("MaxSize", 0);
            double maxWeight = GetDoubleAttr("MaxWeight", 0);

            if (maxSize > 0 && maxSize < double.MaxValue)
            {
                if (checkSize > maxSize)
                    return false;
            }

            if (maxWeight > 0 && maxWeight < double.MaxValue)
            {
                if (weight > maxWeight)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Any collection or holder that reports a state other than UNCHANGED turns the overall
        /// state into MODIFIED. Parts that were never loaded are passed as null fields.
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            EnumSaveState ret = base.GetPropertiesState();
            if (WriteCollectionToSaveInfos(_PostageIntervalLumpPriceToCountries, "postageIntervalLumpPriceToCountries") != EnumSaveState.UNCHANGED)
                ret = EnumSaveState.MODIFIED;
            if (WriteCollectionToSaveInfos(_WeightIntervals, "WeightIntervals") != EnumSaveState.UNCHANGED)
                ret = EnumSaveState.MODIFIED;
            if (WriteSinglePropertyToSaveInfos(_SettingHolder, "SettingHolder") != EnumSaveState.UNCHANGED)
                ret = EnumSaveState.MODIFIED;

            return ret;
        }
    }

    public class PostageIntervalCollection : BasicCollection
    {
        public PostageIntervalCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : 
            base(inpBussinessCore, inpName, Owner)
        { 
        }
        public PostageIntervalCollection(BasicCollection parentCollection) : base(parentCollection)
        { 
        }
        /// <summary>
        /// The lower bound of the first item is its own Minimum, and each later item's lower bound
        /// is the previous item's Maximum. Example: [0,1],[1,5],[5,10] with Amount 5 gives the
        /// third band when Floor is true (5 &lt;= 5 &lt; 10) and the second when it is false (1
        /// &lt; 5 &lt;= 5). Amounts outside every band, or an empty collection, return null.
        /// </summary>
        public PostageInterval FindPostageInterval(double Amount, bool Floor)
        {

            if (Count > 0)
            {
                double ival0Min = this[0].Minimum;
                for (int i = 0; i < Count; i++)
                {
                    if (Floor)
                    {
                        // With Floor set, the band is closed at the bottom and open at the top;
                        // without it, the band is open at the bottom, so an Amount equal to the
                        // first Minimum is not matched.
                        if (ival0Min <= Amount && this[i].Maximum > Amount)
                            return this[i];
                    }
                    else
                    {
                        if (ival0Min < Amount && this[i].Maximum >= Amount)
                            return this[i];
                    }
                    ival0Min = this[i].Maximum;
                }
            }
            return null;
        }
        /// <summary>
        /// Example with l=30, w=20, h=10: the longest side is 30 and the sum is 60. Without
        /// useSumOfSizes, 30 is matched against Maximum and 60 is checked against MaxSize; with it,
        /// the two values swap roles.
        /// </summary>
        public PostageInterval FindPostageIntervalBySize(double l, double w, double h, bool Floor, bool useSumOfSizes, double weight)
        {
            // useSumOfSizes = true => razeni dle soucty velikosti stran
            // useSumOfSizes = false => razeni dle nejdelsi strany

            double lengthSide = Math.Max(l, Math.Max(w, h)); // nejdelsi strana
            double sumSide = l + w + h; // soucty velikosti stran

            // nejvetsi rozmer zabalky
            double maxSide = lengthSide;
            double checkSide = sumSide;

            if (useSumOfSizes)
            //pokud je useSumOfSizes = true, pouzijem pro porovnavani "Maximum" soucet stran
            {
                maxSide = sumSide;
                checkSide = lengthSide;
            }

            PostageInterval retItem = null;
            // vyhledani postovneho nejblizsiho k vepocitanemu postovnemu
            for (int i = 0; i < Count; i++)
            {
                PostageInterval pi = this[i];
                if (Floor)
                {
                    if (pi.Maximum > maxSide && pi.IsSizeAndWeightInLimits(checkSide, weight))
                        if (retItem == null || pi.Maximum < retItem.Maximum)
                            retItem = pi;
                }
                else
                {
                    if (pi.Maximum >= maxSide && pi.IsSizeAndWeightInLimits(checkSide, weight))
                        if (retItem == null || pi.Maximum < retItem.Maximum)
                            retItem = pi;
                }
            }

            // When no band fits, the last item is returned even though it failed the checks. Only
            // an empty collection yields null.
            if (retItem == null)
            {
                // pokud nebyla nalezena zadna velikost koncim se znaminkem tak, poslední možný
                if (Count > 0)
                    retItem = this[Count - 1];
            }

            return retItem;
        }
        /// <summary>
        /// The SQL query and the view filter both get the same ordering, built from the
        /// configuration constraint named MinIntervalValue, so loaded items come back in that
        /// order.
        /// </summary>
        protected override void AddBasicConditions()
        {
            DynamicSql.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
            ViewFilter.Ordering.Add(new Ordering(_BusinessCore.Config.GetConstraint("MinIntervalValue")));
        }
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// This casts the stored object to PostageInterval, so each item in this collection must be
        /// of that type.
        /// </summary>
        public new PostageInterval this[int index]
        {
            get { return (PostageInterval)this.GetObject(index); }
        }
    }
}
