/*
 * Represents one price of a product in a given currency and price list, valid from a minimum
 * amount, with all stored values held in a PriceAttributes record. Each scalar getter calls
 * CheckAttributes before it reads, and each setter goes through SetAttrribute. The related
 * Product, PriceList and Currency are loaded lazily from the stored IDs through GetPropertyValue;
 * when one is assigned, SetProperty writes its ID back into the record, and a null object gives
 * int.MinValue. The internal constructor looks up an existing row by currency, product, price list
 * and minimum amount, and can fall back to CreateNew. Both save paths add identifying data to
 * primary-key-violation SQL errors and then rethrow them.
 */
using System;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using System.Reflection;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    public class Price : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Holds every persisted value. All ID and value properties read from or write into this
        /// record, and the Attributes override hands the same instance to the base class.
        /// </summary>
        PriceAttributes _Attributes = new PriceAttributes();

        /// <summary>
        /// Caches for the related objects. The property getters and setters fill them, and
        /// CreateNew assigns them directly.
        /// </summary>
        Product _Product = null;
        PriceList _PriceList = null;
        Currency _Currency = null;

        /// <summary>
        /// Unlike the other getters, this one reads without calling CheckAttributes.
        /// </summary>
        public int IDPrice
        {
            get
            {
                return _Attributes.IDPrice;
            }
        }
        
        [ExchangeAttrs(true)]
        public double Value
        {
            get
            {
                CheckAttributes("Value");
                return _Attributes.Value;
            }
            set
            {
                _Attributes.Value = SetAttrribute(ref _Attributes.Value, value, "Value");
            }
        }
        [ExchangeAttrs(true)]
        public double MinAmount
        {
            get
            {
                CheckAttributes("MinAmount");
                return _Attributes.MinAmount;
            }
            set
            {
                _Attributes.MinAmount = SetAttrribute(ref _Attributes.MinAmount, value, "MinAmount");
            }
        }
        [ExchangeAttrs(true)]
        public double ValueWithVat
        {
            get
            {
                CheckAttributes("ValueWithVat");
                return _Attributes.ValueWithVat;
            }
            set
            {
                _Attributes.ValueWithVat = SetAttrribute(ref _Attributes.ValueWithVat, value, "ValueWithVat");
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
        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
        }
        public int IDPriceList
        {
            get
            {
                CheckAttributes("IDPriceList");
                return _Attributes.IDPriceList;
            }
        }

        public Product Product
        {
            get
            {
                // The loaded object is stored in _Product, and _Product is passed back into
                // GetPropertyValue on the next read.
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
            }
            internal set
            {
                // A null product stores int.MinValue as IDProduct, the marker this code uses for
                // "no ID".
                _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value != null ? value.IDProduct : int.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public PriceList PriceList
        {
            get
            {
                return _PriceList = (PriceList)GetPropertyValue("PriceList", _PriceList, IDPriceList);
            }
            internal set
            {
                _PriceList = (PriceList)SetProperty(_PriceList, value, ref _Attributes.IDPriceList, value != null ? value.IDPriceList : int.MinValue);
            }
        }

        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                // In XML feed mode one Currency object is shared through BusinessCore.Container
                // under a key built from the ID, so currency 3 uses "$CURRENCYOBJECT_3" and prices
                // with the same currency reuse one object.
                if (_BusinessCore.XmlFeedMode)
                {
                    string key = "$CURRENCYOBJECT_" + IDCurrency;
                    if (_BusinessCore.Container.ContainsKey(key))
                    {
                        _Currency = _BusinessCore.Container[key] as Currency;
                        // An entry that is not a Currency gives null through "as". The code then
                        // falls through to a normal load, which overwrites the container entry.
                        if (_Currency != null)
                            return _Currency;
                    }
                    _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
                    _BusinessCore.Container[key] = _Currency;
                    return _Currency;
                }
                else
                {
                    return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
                }
            }
            internal set
            {
                _Currency = (Currency)SetProperty(_Currency, value, ref _Attributes.IDCurrency, value != null ? value.IDCurrency : int.MinValue);
            }
        }

        protected Price(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
        }

        /// <summary>
        /// These public constructors only forward to the matching BaseBusinessObject constructors
        /// and add nothing of their own.
        /// </summary>
        public Price(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey)
        {
        }

        public Price(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property)
        {
        }

        public Price(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            :base(inBusinessCore, objAttrs)
        {
        }
        public Price(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public Price(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }
        public Price(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, string[] ExtIDs)
            : base(inBusinessCore, propertyInfos, ExtIDs)
        {
        }
        

        /// <summary>
        /// Passes a minimum amount of 0, which selects the base price that has no quantity
        /// threshold.
        /// </summary>
        internal Price(BusinessCore inBusinessCore, Product inProduct, Currency inCurrency, PriceList inPriceList, bool CreateNewIfNotExists)
            : this(inBusinessCore, inProduct, inCurrency, inPriceList, 0, CreateNewIfNotExists)
        {
        }

        internal Price(BusinessCore inBusinessCore, Product inProduct, Currency inCurrency, PriceList inPriceList, double inMinAmount, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // All three related objects are required, and any null throws ENullObject.
            if (inProduct == null || inCurrency == null || inPriceList == null)
                throw new ENullObject();

            // The foreign-key lookup runs only when every related object has a real ID, meaning
            // none is int.MinValue. Otherwise the code skips the lookup and either creates the
            // price or throws.
            if (inProduct.IDProduct != int.MinValue && inCurrency.IDCurrency != int.MinValue && inPriceList.IDPriceList != int.MinValue)
            {
                // Field names and values are matched by position, so both arrays must keep the
                // same order.
                string[] FKeyFields = { "intIDCurrency", "intIDProduct", "intIDPriceList", "numMinAmount" };
                object[] FKeyValues = { inCurrency.IDCurrency, inProduct.IDProduct, inPriceList.IDPriceList, inMinAmount };

                try
                {
                    LoadByForeignKeys(FKeyFields, FKeyValues);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, inCurrency, inPriceList, inMinAmount);
                }
            }
            else
            {
                if (CreateNewIfNotExists)
                    CreateNew(inProduct, inCurrency, inPriceList, inMinAmount);
                else
                    throw new EObjectNotInserted();
            }
        }

        protected void CreateNew(Product inProduct, Currency inCurrency, PriceList inPriceList)
        {
            CreateNew(inProduct, inCurrency, inPriceList, 0);
        }

        /// <summary>
        /// Assigns the caches and attribute IDs directly, bypassing SetProperty, and then marks the
        /// object with the INSERTED save state.
        /// </summary>
        protected void CreateNew(Product inProduct, Currency inCurrency, PriceList inPriceList, double inMinAmount)
        {
            _PriceList = inPriceList;
            _Currency = inCurrency;
            _Product = inProduct;

            _Attributes.IDCurrency = inCurrency.IDCurrency;
            // These IDs are read from the objects just cached, so they equal the arguments' IDs.
            _Attributes.IDProduct = _Product.IDProduct;
            _Attributes.IDPriceList = _PriceList.IDPriceList;
            _Attributes.MinAmount = inMinAmount;

            _SaveState = EnumSaveState.INSERTED;
        }

        protected override BaseAttributes Attributes
        {
            get 
            {
                return _Attributes;
            }
        }

        /// <summary>
        /// Only ESQLError is intercepted, and any other exception passes through unchanged.
        /// </summary>
        protected override void SaveAttrs(bool CheckVersion)
        {
            try
            {
                base.SaveAttrs(CheckVersion);
            }
            catch (ESQLError ex)
            {
                // A duplicate price is recognised by the "Violation of PRIMARY KEY" text, searched
                // for within the exception.
                bool duplicatePrimaryKey = StaticFunctions.ExceptionDeepSearch(ex, "Violation of PRIMARY KEY", false, true, true, false, false, true, 2);
                if (duplicatePrimaryKey)
                {
                    // These Data entries let callers identify the clashing price by price list,
                    // currency and minimum amount. The bare throw below rethrows the same
                    // exception with its stack intact.
                    ex.Data.Add("DUPLICATEPRICE", true);
                    ex.Data.Add("PriceListUID", PriceList.UniqueID);
                    ex.Data.Add("CurrencyUID", Currency.UniqueID);
                    ex.Data.Add("MinAmount", this.MinAmount);
                    // Values are added only when they are above int.MinValue, the marker for an
                    // unset value.
                    if (Value > int.MinValue)
                        ex.Data.Add("Value", this.Value);
                    if (ValueWithVat > int.MinValue)
                        ex.Data.Add("ValueWithVat", this.ValueWithVat);
                }
                throw;
            }
        }

        /// <summary>
        /// Same as SaveAttrs, except that the null-conditional access adds a null entry when
        /// PriceList or Currency is missing, instead of throwing inside the catch.
        /// </summary>
        protected override async Task SaveAttrsAsync(bool CheckVersion)
        {
            try
            {
                await base.SaveAttrsAsync(CheckVersion);
            }
            catch (ESQLError ex)
            {
                bool isPrimaryKeyViolation = StaticFunctions.ExceptionDeepSearch(ex, "Violation of PRIMARY KEY", false, true, true, false, false, true, 2);
                if (isPrimaryKeyViolation)
                {
                    ex.Data.Add("DUPLICATEPRICE", true);
                    ex.Data.Add("PriceListUID", PriceList?.UniqueID);
                    ex.Data.Add("CurrencyUID", Currency?.UniqueID);
                    ex.Data.Add("MinAmount", MinAmount);
                    if (Value > int.MinValue)
                        ex.Data.Add("Value", this.Value);
                    if (ValueWithVat > int.MinValue)
                        ex.Data.Add("ValueWithVat", this.ValueWithVat);
                }
                throw;
            }
        }

        /// <summary>
        /// A price counts as null only when both values hold the int.MinValue marker. Setting
        /// either value makes it non-null.
        /// </summary>
        public bool PriceIsNull()
        {
            return this.Value == int.MinValue && this.ValueWithVat == int.MinValue;
        }
        
        /// <summary>
        /// The label is cached in a static field shared by every Price. Once a non-empty label has
        /// been stored, later calls return it without asking the base class.
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower)) return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();

            return _primaryKeyLabelLower;
        }

        /// <summary>
        /// Returns a static dictionary, so the per-property write table is shared by all Price
        /// instances. ConcurrentDictionary allows access from several threads.
        /// </summary>
        protected override System.Collections.Concurrent.ConcurrentDictionary<string, bool> getWriteInPropertyTable()
        {
            return _canWriteInPropertyTable;
        }
        private static System.Collections.Concurrent.ConcurrentDictionary<string, bool> _canWriteInPropertyTable = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();
        private static string _primaryKeyLabelLower;
    }
}
