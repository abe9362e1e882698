/*
 * Models a product or component picked for a cart, combining the product, the chosen count, the
 * chosen property values and a PartPriceValues record of calculated prices. Every price getter
 * first calls RecalculatePrice(true), which derived classes implement by overriding one of the two
 * overloads. IsRecalculatingRequired tells such an override when the cached values are stale:
 * never calculated, count changed, or the active VAT country or currency differs from the one
 * recorded. Extra pays are summed by discount type from the ExtraPay list after the same
 * recalculation call.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PriceModule;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// A product or component as chosen for a cart: the product, the count, the selected
    /// property values and the part prices calculated for the active currency and country.
    /// </summary>
    public abstract class SelectedProductPart : BaseBusinessObject
    {
        /// <summary>
        /// Calculated prices of the part (without its components and properties), kept in the
        /// cache and in the final part price table (sp_read/sp_save_FinalProductPartPrices).
        /// </summary>
        public class PartPriceValues
        {
            public double ForCount;
            public int IDInitCurrency;

            public double PartBasePrice;
            public double PartBasePriceWithVat;
            public bool IsAdjustedPartBasePrice;
            public bool IsAdjustedPartBasePriceWithVat;

            public double UnitPartBasePrice;
            public double UnitPartBasePriceWithVat;
            public bool IsAdjustedUnitPartBasePrice;
            public bool IsAdjustedUnitPartBasePriceWithVat;

            public double AmountPartBasePrice;
            public double AmountPartBasePriceWithVat;
            public bool IsAdjustedAmountPartBasePrice;
            public bool IsAdjustedAmountPartBasePriceWithVat;

            public double CataloguePrice;
            public double CataloguePriceWithVat;
            public bool IsAdjustedCataloguePrice;
            public bool IsAdjustedCataloguePriceWithVat;
            public bool CataloguePriceByHistory;
            /// <summary>
            /// Stays DateTime.MinValue unless a row supplies the optional column.
            /// </summary>
            public DateTime CataloguePriceValidSince = DateTime.MinValue;

            /// <summary>
            /// Set when the record is constructed; the reader constructor overwrites it from
            /// datCreatedOn.
            /// </summary>
            public DateTime CreatedOn = DateTime.Now;
            public DateTime PriceValidTo = DBEngine.DATETIME_NULL_VALUE;

            public PartPriceValues()
            {
            }

            /// <summary>
            /// Reads a row of the final part price table (the columns the save parameters name).
            /// </summary>
            public PartPriceValues(DbDataReader reader)
            {
                // Required columns are read directly: a missing column makes the indexer throw,
                // and a DBNull value makes Convert throw.
                ForCount = Convert.ToDouble(reader["numCount"]);
                IDInitCurrency = Convert.ToInt32(reader["intIDInitCurrency"]);
                PartBasePrice = Convert.ToDouble(reader["numPartBasePrice"]);
                PartBasePriceWithVat = Convert.ToDouble(reader["numPartBasePriceWithVat"]);
                IsAdjustedPartBasePrice = Convert.ToBoolean(reader["bitIsAdjustedPartBasePrice"]);
                IsAdjustedPartBasePriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedPartBasePriceWithVat"]);
                UnitPartBasePrice = Convert.ToDouble(reader["numUnitPartBasePrice"]);
                UnitPartBasePriceWithVat = Convert.ToDouble(reader["numUnitPartBasePriceWithVat"]);
                IsAdjustedUnitPartBasePrice = Convert.ToBoolean(reader["bitIsAdjustedUnitPartBasePrice"]);
                IsAdjustedUnitPartBasePriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedUnitPartBasePriceWithVat"]);
                AmountPartBasePrice = Convert.ToDouble(reader["numAmountPartBasePrice"]);
                AmountPartBasePriceWithVat = Convert.ToDouble(reader["numAmountPartBasePriceWithVat"]);
                IsAdjustedAmountPartBasePrice = Convert.ToBoolean(reader["bitIsAdjustedAmountPartBasePrice"]);
                IsAdjustedAmountPartBasePriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedAmountPartBasePriceWithVat"]);
                CataloguePrice = Convert.ToDouble(reader["numCataloguePrice"]);
                CataloguePriceWithVat = Convert.ToDouble(reader["numCataloguePriceWithVat"]);
                IsAdjustedCataloguePrice = Convert.ToBoolean(reader["bitIsAdjustedCataloguePrice"]);
                IsAdjustedCataloguePriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedCataloguePriceWithVat"]);
                CreatedOn = Convert.ToDateTime(reader["datCreatedOn"]);
                // For the optional columns the field's own initial value is passed as the default,
                // so an absent or null column keeps it.
                PriceValidTo = ReadDate(reader, "datValidTo", PriceValidTo);
                CataloguePriceValidSince = ReadDate(reader, "datCataloguePriceValidSince", CataloguePriceValidSince);
                // The same optional lookup for a boolean, matched ignoring case; without the
                // column or on null the field stays false.
                for (int i = 0; i < reader.FieldCount; i++)
                    if (string.Equals(reader.GetName(i), "bitCataloguePriceByHistory", StringComparison.OrdinalIgnoreCase) && !reader.IsDBNull(i))
                        CataloguePriceByHistory = Convert.ToBoolean(reader.GetValue(i));
            }

            /// <summary>
            /// The date of an optional column; the default when the column is missing or null.
            /// </summary>
            private static DateTime ReadDate(DbDataReader reader, string column, DateTime defaultValue)
            {
                // Scans the column names, ignoring case, so a missing column yields the default
                // instead of an exception.
                for (int i = 0; i < reader.FieldCount; i++)
                    if (string.Equals(reader.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                        return reader.IsDBNull(i) ? defaultValue : Convert.ToDateTime(reader.GetValue(i));
                return defaultValue;
            }

            /// <summary>
            /// A PriceValidTo of DateTime.MinValue never expires; a later one once it is past.
            /// </summary>
            internal bool Expired()
            {
                // E.g. a PriceValidTo one hour ago gives true, one tomorrow gives false.
                return PriceValidTo > DateTime.MinValue && PriceValidTo < DateTime.Now;
            }
        }

        protected Product _Product;
        /// <summary>
        /// Starts as an empty record, so every price in it is zero until a calculation fills it.
        /// </summary>
        protected PartPriceValues _PartPriceValues = new PartPriceValues();
        protected AppliedDiscountCollection _AppliedDiscounts;
        protected string _ObjectDataID;
        /// <summary>
        /// Cleared by the Count setter when the value changes; while false, IsRecalculatingRequired
        /// returns true.
        /// </summary>
        protected bool _PricesLoaded;
        /// <summary>
        /// int.MinValue means no country or currency recorded, and IsRecalculatingRequired then
        /// skips that comparison.
        /// </summary>
        protected int _IDCountry = int.MinValue;
        protected int _IDCurrency = int.MinValue;
        private SelectedPropertyValueCollection _SelectedPropertyValues;
        private ProductDiscountCollection _ProductDiscounts;
        /// <summary>
        /// Null until assigned through ExtraPay; RecalculatePay treats null as no extra pays.
        /// </summary>
        private List<ExtraPay> _ExtraPay;

        #region Constructors

        protected SelectedProductPart(BusinessCore inBusinessCore)
            : base(inBusinessCore) { }

        protected SelectedProductPart(BusinessCore inBusinessCore, Product inProduct, int ID)
            : base(inBusinessCore)
        {
            _Product = inProduct;
            // The key is set to ID as given, independent of the product's own key.
            Attributes.SetPrimaryKey(ID);
        }

        /// <summary>
        /// A row of a selected product list: the product comes from the row's "Product" table.
        /// </summary>
        protected SelectedProductPart(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore)
        {
            // Throws ERecodSetDataMissing when no table is mapped under PropertyName.
            MappedTable table = Data.FindTable(PropertyName);
            if (table == null)
                throw new ERecodSetDataMissing("SelectedProduct data missing");
            _Prefix = table.Prefix;
            _lPrefix = table.LPrefix;
            _ObjectDataID = PropertyName;
            _ObjectData = Data;
            // The product table name is the prefix plus ".Product", or plain "Product" without a
            // prefix; e.g. prefix "Items" gives "Items.Product".
            string productProperty = (_Prefix != string.Empty ? _Prefix + "." : string.Empty) + "Product";
            if (Data.FindTable(productProperty) == null)
                throw new ERecodSetDataMissing("Product data missing");
            _Product = new Product(inBusinessCore, Data, productProperty);
            // The part takes the product's primary key as its own.
            Attributes.SetPrimaryKey(_Product.PrimaryKey);
            // Loading from data is not an edit, so the save state is set to UNCHANGED.
            _SaveState = EnumSaveState.UNCHANGED;
        }

        protected SelectedProductPart(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs) { }

        #endregion

        #region Product and selection

        private SelectedProductPartAttributes PartAttributes
        {
            // Derived classes must supply SelectedProductPartAttributes through Attributes, or
            // this cast throws InvalidCastException.
            get { return (SelectedProductPartAttributes)Attributes; }
        }

        public Product Product
        {
            get { return _Product; }
        }

        public int IDProduct
        {
            // int.MinValue when no product is set, as after the constructor taking only the
            // BusinessCore.
            get { return _Product != null ? _Product.IDProduct : int.MinValue; }
        }

        public double Count
        {
            get { return PartAttributes.Count; }
            set
            {
                // Only a real change clears _PricesLoaded; setting the same value keeps the cached
                // prices. Doubles are compared exactly.
                if (PartAttributes.Count != value) _PricesLoaded = false;
                PartAttributes.Count = value;
            }
        }

        public Discount ActionDiscount
        {
            // These pass through to Product and throw NullReferenceException when no product is
            // set.
            get { return Product.ActionDiscount; }
        }

        public ProductInStoreroomCollection ProductInStorerooms
        {
            get { return Product.ProductInStorerooms; }
        }

        public DateTime NextSupply
        {
            get { return Product.NextSupply; }
        }

        public GroupedWithProductCollection GroupedWithProducts
        {
            get { return Product.GroupedWithProducts; }
        }

        public GroupedProductCollection GroupedProducts
        {
            get { return Product.GroupedProducts; }
        }

        /// <summary>
        /// Values chosen for the product's selectable properties (kept with the cart item only).
        /// </summary>
        public SelectedPropertyValueCollection SelectedPropertyValues
        {
            get
            {
                // Created on first access and cached; later reads return the same collection.
                if (_SelectedPropertyValues == null)
                {
                    _SelectedPropertyValues = new SelectedPropertyValueCollection(_BusinessCore, "SelectedPropertyValues", this);
                    _SelectedPropertyValues.ManuallyFilled = true;
                }
                return _SelectedPropertyValues;
            }
        }

        /// <summary>
        /// True while no property value was chosen, so the default prices apply.
        /// </summary>
        protected bool UseDefaultProps()
        {
            // Reads the field, not the property, so the check never creates the collection.
            return _SelectedPropertyValues == null || _SelectedPropertyValues.Count == 0;
        }

        protected string getCurrentDomain()
        {
            return _BusinessCore.TargetWebAppDomain;
        }

        public virtual ProductDiscountCollection ProductDiscounts
        {
            get
            {
                // Created on first access for the current Product and cached.
                if (_ProductDiscounts == null)
                    _ProductDiscounts = new ProductDiscountCollection(_BusinessCore, "ProductDiscounts", Product);
                return _ProductDiscounts;
            }
        }

        public Task<ProductDiscountCollection> GetProductDiscountsAsync()
        {
            // Completes at once with the cached collection; no work runs in the background.
            return Task.FromResult(ProductDiscounts);
        }

        #endregion

        #region Prices

        /// <summary>
        /// Prices must be (re)calculated when none were calculated yet or the active country or
        /// currency changed since.
        /// </summary>
        protected bool IsRecalculatingRequired()
        {
            // E.g. prices calculated with _IDCurrency 2 while the active currency is now 3 force a
            // recalculation; with _IDCurrency still int.MinValue the currency is not compared.
            if (!_PricesLoaded) return true;
            if (_IDCountry != int.MinValue && _IDCountry != _BusinessCore.PriceModule.ActiveVatCountry.IDCountry) return true;
            if (_IDCurrency != int.MinValue && _IDCurrency != _BusinessCore.PriceModule.ActiveCurrency.IDCurrency) return true;
            return false;
        }

        /// <summary>
        /// Each part recalculates in one of the two forms; the other one passes it on.
        /// </summary>
        public virtual void RecalculatePrice(bool SupportedCache)
        {
            RecalculatePrice(SupportedCache, Count);
        }

        public virtual void RecalculatePrice(bool SupportedCache, double cartAmount)
        {
            RecalculatePrice(SupportedCache);
        }

        public List<ExtraPay> ExtraPay
        {
            get { return _ExtraPay; }
            set { _ExtraPay = value; }
        }

        /// <summary>
        /// Sums the extra pays of the type for the required amount.
        /// </summary>
        protected void RecalculatePay(EnumDiscountType type, out double value, out double valueWithVat)
        {
            // Outputs start at zero, so a null or empty list yields 0 and 0.
            value = 0;
            valueWithVat = 0;
            if (_ExtraPay == null) return;
            foreach (ExtraPay pay in _ExtraPay)
            {
                // Entries without ExtraPayDef are skipped, and the type is compared as a short;
                // e.g. two EXTRAPAY_1 pays of 10 and 5 give a value of 15.
                if (pay.ExtraPayDef != null && pay.ExtraPayDef.DiscountType == (short)type)
                {
                    value += pay.ValueForAmount;
                    valueWithVat += pay.ValueWithForAmount;
                }
            }
        }

        private double GetPay(EnumDiscountType type, bool withVat)
        {
            // Calls RecalculatePrice(true) before summing, the same as every price getter.
            RecalculatePrice(true);
            double value, valueWithVat;
            RecalculatePay(type, out value, out valueWithVat);
            return withVat ? valueWithVat : value;
        }

        public virtual double CataloguePrice
        {
            // Each price getter triggers RecalculatePrice(true) and then reads the cached record;
            // whether work is actually redone is up to the overriding RecalculatePrice.
            get { RecalculatePrice(true); return _PartPriceValues.CataloguePrice; }
        }

        public virtual double CataloguePriceWithVat
        {
            get { RecalculatePrice(true); return _PartPriceValues.CataloguePriceWithVat; }
        }

        public bool IsAdjustedCataloguePrice
        {
            get { RecalculatePrice(true); return _PartPriceValues.IsAdjustedCataloguePrice; }
        }

        public bool IsAdjustedCataloguePriceWithVat
        {
            get { RecalculatePrice(true); return _PartPriceValues.IsAdjustedCataloguePriceWithVat; }
        }

        /// <summary>
        /// Price of the part before discounts.
        /// </summary>
        public virtual double BasicPrice
        {
            get { RecalculatePrice(true); return _PartPriceValues.PartBasePrice; }
        }

        public virtual double BasicPriceWithVat
        {
            get { RecalculatePrice(true); return _PartPriceValues.PartBasePriceWithVat; }
        }

        /// <summary>
        /// Unit price of the part after its discounts.
        /// </summary>
        public double PartPriceForRequiredAmount
        {
            get { RecalculatePrice(true); return _PartPriceValues.UnitPartBasePrice; }
        }

        public double PartPriceForRequiredAmountWithVat
        {
            get { RecalculatePrice(true); return _PartPriceValues.UnitPartBasePriceWithVat; }
        }

        public virtual double CustomerPrice
        {
            // By default the customer price is the unit price after discounts; derived classes can
            // override it.
            get { return PartPriceForRequiredAmount; }
        }

        public virtual double CustomerPriceWithVat
        {
            get { return PartPriceForRequiredAmountWithVat; }
        }

        /// <summary>
        /// Discount of the customer price against the basic price in percent; 0 without a basic
        /// price.
        /// </summary>
        public double ProcentualBasicDiscountWithVat
        {
            get
            {
                double basic = BasicPriceWithVat;
                // The exact zero check keeps the division from yielding infinity or NaN; e.g.
                // basic 200 and customer 150 give (200 - 150) / 200 * 100 = 25.
                if (basic == 0) return 0;
                return (basic - CustomerPriceWithVat) / basic * 100;
            }
        }

        /// <summary>
        /// Discount types EXTRAPAY_1 to EXTRAPAY_5 map to the settling, author and three user extra
        /// pays; each getter recalculates prices, sums that type and returns the value with or
        /// without VAT.
        /// </summary>
        public virtual double SettlingExtraPay { get { return GetPay(EnumDiscountType.EXTRAPAY_1, false); } }
        public virtual double SettlingExtraPayWithVat { get { return GetPay(EnumDiscountType.EXTRAPAY_1, true); } }
        public virtual double AuthorExtraPay { get { return GetPay(EnumDiscountType.EXTRAPAY_2, false); } }
        public virtual double AuthorExtraPayWithVat { get { return GetPay(EnumDiscountType.EXTRAPAY_2, true); } }
        public virtual double UserExtraPay1 { get { return GetPay(EnumDiscountType.EXTRAPAY_3, false); } }
        public virtual double UserExtraPayWithVat1 { get { return GetPay(EnumDiscountType.EXTRAPAY_3, true); } }
        public virtual double UserExtraPay2 { get { return GetPay(EnumDiscountType.EXTRAPAY_4, false); } }
        public virtual double UserExtraPayWithVat2 { get { return GetPay(EnumDiscountType.EXTRAPAY_4, true); } }
        public virtual double UserExtraPay3 { get { return GetPay(EnumDiscountType.EXTRAPAY_5, false); } }
        public virtual double UserExtraPayWithVat3 { get { return GetPay(EnumDiscountType.EXTRAPAY_5, true); } }

        #endregion
    }
}
