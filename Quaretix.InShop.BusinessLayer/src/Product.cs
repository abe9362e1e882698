/*
 * Holds the business-object view of one shop product. Nearly every public property wraps a field
 * of the shared _Attributes record: it reads after CheckAttributes and writes through
 * SetAttrribute, or through SetPartialDataAttribute for stock data. Unit properties such as
 * WeightG or LengthMM only scale and forward to their base property, and the
 * ValidateLength/ValidateWeight methods named in ExchangeAttrs turn text into numbers in the
 * target unit. The setters for Forbidden, Hidden, AmountInStore and AmountInStoreValidOn capture
 * the value they replace the first time they change it, so later checks compare against that
 * starting value rather than the last assignment. AmountInStore and AmountInStoreValidOn
 * cooperate: assigning the validity date first lets a later stock change in server exchange mode
 * request reservation recalculation, while on the client a stock assignment stamps the validity
 * date itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc.Logging;
using bl = Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer
{

    #region Product

    /// <summary>
    /// Třída je reprezentací produktu, seznam reprezentuje ProductCollection
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Kinds of product by the value of Type (EnumProductType).
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// The only member reuses the numeric value of EnumProductType.STANDARDPRODUCT, so
            /// casting between Types and EnumProductType keeps the same meaning.
            /// </summary>
            Product = (int)EnumProductType.STANDARDPRODUCT
        }

        /// <summary>
        /// dalsi soukrome promenne
        /// </summary>
        #region Private fields

        //objekty vztahující se k objektu produktu
        private Supplier _Supplier;
        private VATRate _VATRate;
        private Storeroom _Storeroom;
        private ProductBase _ProductBase;
        private PriceList _EndPriceList;
        private PriceList _RecommendedPriceList;
        private PriceList _BuyingPriceList;
        private Manufacturer _Manufacturer;
        private Currency _Currency;
        private RecommendedProductCollection _RecommendedProducts;
        private SpeciallyRecommendedProductCollection _SpeciallyRecommendedProducts;
        private RecommendedToProductCollection _RecommendedToProducts;
        private SpeciallyRecommendedToProductCollection _SpeciallyRecommendedToProducts;
        private BandedProductCollection _BandedProducts;
        private BandedToProductCollection _BandedToProducts;
        private CoupledProductCollection _CoupledProducts;
        private CodeInProductCollection _CodeInProductColl;
        private PriceCollection _Prices;
        private PriceCollection _AllPrices;
        private ProductInDiscountCollection _ProductInDiscounts;
        private ProductInStoreroomCollection _ProductInStorerooms;
        private ProductPropertyRefinementCollection _ProductPropertyRefinements;
        private GroupedProductCollection _GroupedProducts;
        private GroupedWithProductCollection _GroupedWithProducts;
        private InlevelsCollection _Inlevels;
        private List<Level> _prevInlevels;
        private AlternateProductCollection _AlternateProducts;
        private AlternateToProductCollection _AlternateToProducts;
        private ComponentOfProductCollection _ComponentOfProducts;
        private ComponentGroupForProductCollection _ComponentGroupForProducts;

        /// <summary>
        /// Each snapshot holds the value in place before its setter first changed it, and null
        /// means that setter has not changed it yet. Forbidden, Hidden, AmountInStore and
        /// AmountInStoreValidOn fill these once and never overwrite them here, so their comparisons
        /// are against the starting value, not the previous assignment.
        /// </summary>
        private bool? _prevHidden;
        private bool? _prevForbidden;
        private double? _prevAmountInStore;
        private DateTime? _prevAmountInStoreValidOn;
        private bool? _InheritedSaleForbidden;
        private double? _insertedSettlingMultiplier;
        private string _insertedSettlingCode;

        /// <summary>
        /// Applies a pending stock amount and date only once both NewStoreAmount and NewStoreDatum
        /// have been assigned, so setting just one of them has no effect. With LastStoreUpdate
        /// equal to DateTime.MinValue the pair is taken as it is. Otherwise only a newer date wins:
        /// a pending date one day after the recorded one replaces it, and one a day earlier is
        /// ignored. LastStoreUpdate returns DBEngine.DATETIME_NULL_VALUE whatever is assigned, so
        /// the outcome rests on how that constant compares with MinValue and the pending date.
        /// </summary>
        private void SetAmmontStock()
        {
            if (_NewStoreDatumSet && _NewStoreAmountSet)
            {
                if (LastStoreUpdate == DateTime.MinValue)
                {
                    AmountInStore = _NewStoreAmount;
                    LastStoreUpdate = _NewStoreDatum;
                }
                else
                {
                    if (_NewStoreDatum > LastStoreUpdate)
                    {
                        AmountInStore = _NewStoreAmount;
                        LastStoreUpdate = _NewStoreDatum;
                    }
                }
            }
        }

        /// <summary>
        /// Soukromý _amountInStoreroomAccessor
        /// </summary>
        private AmountInStoreroomAccessor _amountInStoreroomAccessor;

        /// <summary>
        /// Soukromý _fixedComponents
        /// </summary>
        private ComponentOfProductCollection _fixedComponents;

        /// <summary>
        /// Soukromý _optionalComponents
        /// </summary>
        private ComponentOfProductCollection _optionalComponents;

        /// <summary>
        /// Soukromý _primaryKeyLabelLower
        /// </summary>
        private static string _primaryKeyLabelLower;

        /// <summary>
        /// Soukromý _ProductLevels
        /// </summary>
        private LevelCollection _ProductLevels;

        /// <summary>
        /// Soukromý _langAttrAccessor
        /// </summary>
        private LangAttrAccessor _langAttrAccessor;
        private Price _EndPrice;
        private int _IDEndPriceCurrency;

        private const string PICTURES_PROPERTY = "pictures";
        private const string THUMBS_PROPERTY = "thumbs";

        /// <summary>
        /// Soukromý _priceAccessor
        /// </summary>
        private PriceAccessor _priceAccessor;
        private Hashtable _levelsTable;

        private Nullable<XmlFeedSettings.EnumLevelSelectionMethod> _feedLevelSelectionMethod;
        #region new

        private const short LEVEL_TYPE_ALL_STORE = 4;
        private const short LEVEL_TYPE_NORMAL = 1;
        #endregion // new
        #region Level paths and departments

        #region AllowImportWhenCategoryMissing

        private Nullable<bool> _AllowImportWhenCategoryMissing;

        #endregion // AllowImportWhenCategoryMissing

        #region EnhInshopCollection<String> LevelPaths

        private Quaretix.InShop.Modules.EnhInshopCollection<string> _LevelPaths;

        #endregion // EnhInshopCollection<String> LevelPaths

        #region ProductLevelColection inCategoriesForLevelPath

        private ProductLevelCollection _inCategoriesForLevelPath;

        #endregion // ProductLevelColection inCategoriesForLevelPath

        #region LevelCollection Departments

        private LevelCollection _departments;

        #endregion // LevelCollection Departments

        #endregion // Level paths and departments

        #region LOG AMOUT IN STORE ENABLED

        /// <summary>
        /// Static fields, shared by every Product instance in the process. The stock logging in
        /// AmountInStore and AmountInStoreValidOn reads the LogAmountInStoreEnabled property rather
        /// than this field directly.
        /// </summary>
        private static Nullable<bool> _LogAmountInStoreEnabled;

        private static Nullable<bool> _SubtractReservedFromAmountInStore;
        #endregion

        private ExternalCategoryForProductCollection _ExternalCategories;
        #endregion //private fields

        #region ShipmmentPrepare

        /// <summary>
        /// Vraci true, pokud je produkt skladem
        /// </summary>
        public bool IsInStore
        {
            // A product flagged NotInStore is never in store. Otherwise an unknown stock, meaning
            // AmountInStore equal to TypeDef.NullValue, counts as in store, as does any positive
            // amount. For example, AmountInStore 3 gives true, while 0 or a negative amount other
            // than the sentinel gives false.
            get
            {
                bool ret = !NotInStore;
                if (ret) // potud je OK
                {
                    ret = (AmountInStore == TypeDef.NullValue || AmountInStore > 0);
                }

                return ret;
            }
        }

        #endregion // ShipmmentPrepare

        #region Exchange attributes
        /// <summary>ID produktu, základní atribut</summary>
        [ExchangeAttrs(true)]
        public int IDProduct
        {
            // Read-only and, unlike the other wrappers, reads _Attributes without calling
            // CheckAttributes first.
            get { return _Attributes.IDProduct; }
        }

        /// <summary>
        /// If the product can be in the cart directly or the client must first choose from the sets,
        /// or if it is a "bonus" product.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool CanChooseFromAllParts
        {
            // Typical wrapper: the getter calls CheckAttributes with the attribute name before
            // reading _Attributes. The setter passes the field by reference, with the new value
            // and the name, to SetAttrribute and stores whatever it returns. Most properties below
            // repeat this shape with their own field and name.
            get { CheckAttributes("CanChooseFromAllParts"); return _Attributes.CanChooseFromAllParts; }
            set 
            {
                _Attributes.CanChooseFromAllParts = SetAttrribute(ref _Attributes.CanChooseFromAllParts, value, "CanChooseFromAllParts"); 
            }
        }
        /// <summary>
        /// Určuje zda je produkt poštovným nezatížen
        /// </summary>
        [ExchangeAttrs(true)]
        public bool FreeShipping
        {
            // DBFreeShipping encodes three states: 0 for no free shipping, 1 for free shipping of
            // this product, and 2 for free shipping of the whole order (see FreeShippingForOrder).
            // Any value above 0 reads as true here.
            get {return DBFreeShipping>0;}
            // Setting true raises 0 to 1 but leaves 2 alone, so order-wide free shipping is kept.
            // Setting false drops the code to 0, which also clears the order-wide level.
            set { if (value) { if (DBFreeShipping != 2) DBFreeShipping = 1; } 
                else { DBFreeShipping = 0; } }
        }
        /// <summary>
        /// Určuje, zda je poštovné zdarma pro celou objednávku.
        /// Při vypnutí zůstane poštovné zdarma alespoň pro produkt.
        /// </summary>
        [ExchangeAttrs(true)]
        public bool FreeShippingForOrder
        {
            // True only when DBFreeShipping is 2 or higher.
            get { return DBFreeShipping > 1; }
            set
            {
                if (value)
                {
                    DBFreeShipping = 2;
                }
                else
                {
                    // Turning the order-wide flag off steps 2 back to 1, so the product keeps its
                    // own free shipping. The values 0 and 1 stay unchanged, and turning it on
                    // always writes 2.
                    if (DBFreeShipping == 2) DBFreeShipping = 1;
                }
            }
        }
        /// <summary>
        /// Produkt je zakázán pro prodej
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Forbidden
        {
            get { CheckAttributes("Forbidden"); return _Attributes.Forbidden; }
            set 
            {
                // CheckAttributes runs first because the setter reads _Attributes.Forbidden before
                // writing it. Assigning the current value skips everything, including the capture.
                CheckAttributes("Forbidden");
                if (_Attributes.Forbidden != value)
                {
                    // The value before the first real change is stored once and remains the
                    // reference for _IsForbiddenChanged, however many times the property is
                    // reassigned.
                    if (!_prevForbidden.HasValue)
                        _prevForbidden = _Attributes.Forbidden;
                    _Attributes.Forbidden = SetAttrribute(ref _Attributes.Forbidden, value, "Forbidden");
                    // Compares with the starting value, not the previous assignment. Going from
                    // false to true sets the flag, and a later change back to false clears it
                    // again because the product is back where it started.
                    if (_prevForbidden.Value != value)
                        _IsForbiddenChanged = true;
                    else
                        _IsForbiddenChanged= false;
                }
            }
        }

        /// <summary>
        /// Returns the value captured before the first change, or the current Forbidden when the
        /// setter has never changed it, so it equals Forbidden until a real change happens.
        /// </summary>
        public bool PrevForbidden
        {
            get
            {
                if (_prevForbidden.HasValue)
                    return _prevForbidden.Value;
                return this.Forbidden;
            }
        }

        /// <summary>
        /// Pomocná informace, zda Export produkt do XML feedu má nebo nemá nastaveno Forbidden
        /// </summary>
        [ExchangeAttrs(true)]
        public bool XMLForbidden
        {
            get { CheckAttributes("XMLForbidden"); return _Attributes.XMLForbidden; }
            set 
            { 
                _Attributes.XMLForbidden = SetAttrribute(ref _Attributes.XMLForbidden, value, "XMLForbidden" ); 
            }
        }

        /// <summary>
        /// Atribut definuje poštovné produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public int DBFreeShipping
        {
            // Raw stored code behind FreeShipping and FreeShippingForOrder. Writing it directly
            // skips their rules, and their getters interpret whatever is stored through the tests
            // > 0 and > 1.
            get { CheckAttributes("DBFreeShipping"); return _Attributes.DBFreeShipping; }
            set 
            { 
                _Attributes.DBFreeShipping = SetAttrribute(ref _Attributes.DBFreeShipping, value, "DBFreeShipping"); 
            }
        }

        [ExchangeAttrs(true)]
        public bool DiscountsDisabled
        {
            get { CheckAttributes("DiscountsDisabled"); return _Attributes.DiscountsDisabled; }
            set 
            { 
                _Attributes.DiscountsDisabled = SetAttrribute(ref _Attributes.DiscountsDisabled, value, "DiscountsDisabled"); 
            }
        }

        /// <summary>
        /// ValidationMethod names ValidateWeightKG as a string, so that string must match the
        /// method name. The input text is converted to kilograms, the unit Weight is stored in.
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = "ValidateWeightKG")]
        public double Weight
        {
            get { CheckAttributes("Weight"); return _Attributes.Weight; }
            set
            {
                _Attributes.Weight = SetAttrribute(ref _Attributes.Weight, value, "Weight");
            }
        }

        /// <summary>
        /// Grams view of Weight. Stored kilograms are multiplied by 1000 only when above the
        /// TypeDef.NullValue sentinel, so 2.5 kg reads as 2500 g. Otherwise the sentinel is
        /// returned unscaled, so "no value" survives the conversion.
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = "ValidateWeightG")]
        public double WeightG
        {
            get
            {
                if (this.Weight > TypeDef.NullValue)
                    return this.Weight * 1000;

                return TypeDef.NullValue;
            }
            // Reverse conversion: 750 g stores 0.75 kg. Any value at or below the sentinel stores
            // the sentinel itself rather than a divided number.
            set
            {
                if (value > TypeDef.NullValue)
                    this.Weight = value / 1000;
                else
                    this.Weight = TypeDef.NullValue;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateWeightKG")]
        public double PackingWeight
        {
            get { CheckAttributes("PackingWeight"); return _Attributes.PackingWeight; }
            set
            {
                _Attributes.PackingWeight = SetAttrribute(ref _Attributes.PackingWeight,value, "PackingWeight");
            }
        }

        /// <summary>
        /// Same scaling and sentinel handling as WeightG, applied to PackingWeight.
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = "ValidateWeightG")]
        public double PackingWeightG
        {
            get { 
                if (this.PackingWeight > TypeDef.NullValue)                
                    return this.PackingWeight * 1000;
                
                return TypeDef.NullValue;
            }
            set {
                if(value > TypeDef.NullValue)
                    this.PackingWeight = value / 1000;
                else
                    this.PackingWeight = TypeDef.NullValue;
            }
        }

        /// <summary>
        /// Lengths are stored in centimetres. The MM properties below multiply or divide by 10 and
        /// pass the sentinel through.
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double Length
        {
            get { CheckAttributes("Length"); return _Attributes.Length; }
            set
            {
                _Attributes.Length = SetAttrribute(ref _Attributes.Length, value, "Length");
            }
        }

        /// <summary>
        /// Named by the ExchangeAttrs of the centimetre properties; returns the parsed input in
        /// centimetres.
        /// </summary>
        public double ValidateLengthCM(string input)
        {
            return ValidateLengthTo(input, MeasurementUnitConverter.LengthUnitEnum.cm);
        }

        /// <summary>
        /// Named by the attributes of LengthMM, WidthMM and HeightMM. The result is in millimetres,
        /// which their setters then divide by 10 for storage.
        /// </summary>
        public double ValidateLengthMM(string input)
        {
            return ValidateLengthTo(input, MeasurementUnitConverter.LengthUnitEnum.mm);
        }

        /// <summary>
        /// Null, empty or whitespace-only input yields TypeDef.NullValue, which the unit setters
        /// treat as "no value". Anything else is trimmed and passed to toNumberInUnit with the
        /// target unit. The catch block rethrows with a bare throw, so a conversion failure reaches
        /// the caller unchanged, with its stack trace intact.
        /// </summary>
        private double ValidateLengthTo(string input, MeasurementUnitConverter.LengthUnitEnum targetUnit)
        {
            try
            {
                if (input != null)
                {
                    // Trimming first makes input such as "   " count as empty rather than reaching
                    // the converter.
                    input = input.Trim();

                    if (!string.IsNullOrEmpty(input))
                    {
                        return toNumberInUnit(input, targetUnit);
                    }
                }
                return TypeDef.NullValue;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public double ValidateWeightKG(string input)
        {
            return ValidateWeightTo(input, MeasurementUnitConverter.WeightUnitEnum.kg);
        }

        public double ValidateWeightG(string input)
        {
            return ValidateWeightTo(input, MeasurementUnitConverter.WeightUnitEnum.g);
        }

        /// <summary>
        /// Weight counterpart of ValidateLengthTo, with the same handling of null, blank input and
        /// exceptions, converting to kilograms or grams.
        /// </summary>
        private double ValidateWeightTo(string input, MeasurementUnitConverter.WeightUnitEnum targetUnit)
        {
            try
            {
                if (input != null)
                {
                    input = input.Trim();

                    if (!string.IsNullOrEmpty(input))
                    {
                        return toNumberInUnit(input, targetUnit);
                    }
                }
                return TypeDef.NullValue;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double Width
        {
            get { CheckAttributes("Width"); return _Attributes.Width; }
            set
            {
                _Attributes.Width = SetAttrribute(ref _Attributes.Width, value, "Width");
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double Height
        {
            get { CheckAttributes("Height"); return _Attributes.Height; }
            set
            {
                _Attributes.Height = SetAttrribute(ref _Attributes.Height, value, "Height");
            }
        }

        /// <summary>
        /// Millimetre view of Length: 12 cm reads as 120 mm, and the sentinel is returned as it is.
        /// </summary>
        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthMM")]
        public double LengthMM
        {
            get
            {
                if (this.Length > TypeDef.NullValue)
                    return 10 * this.Length;

                return TypeDef.NullValue;
            }
            // 45 mm stores 4.5 cm, and values at or below the sentinel store the sentinel.
            set
            {
                if (value > TypeDef.NullValue)
                    this.Length = value / 10;
                else
                    this.Length = TypeDef.NullValue;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthMM")]
        public double WidthMM
        {
            get
            {
                if (this.Width > TypeDef.NullValue)
                    return 10 * this.Width;

                return TypeDef.NullValue;
            }
            set
            {
                if (value > TypeDef.NullValue)
                    this.Width = value / 10;
                else
                    this.Width = TypeDef.NullValue;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthMM")]
        public double HeightMM
        {
            get
            {
                if (this.Height > TypeDef.NullValue)
                    return 10 * this.Height;

                return TypeDef.NullValue;
            }
            set
            {
                if (value > TypeDef.NullValue)
                    this.Height = value / 10;
                else
                    this.Height = TypeDef.NullValue;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double PackingLength
        {
            get { CheckAttributes("PackingLength"); return _Attributes.PackingLength; }
            set
            {
                _Attributes.PackingLength = SetAttrribute(ref _Attributes.PackingLength, value, "PackingLength");
            }
        }

        /// <summary>
        /// Unlike LengthMM, the packing millimetre properties carry no ExchangeAttrs, though they
        /// scale PackingLength, PackingWidth and PackingHeight in the same way.
        /// </summary>
        public double PackingLengthMM
        {
            get
            {
                if (this.PackingLength > TypeDef.NullValue)
                    return 10 * this.PackingLength;

                return TypeDef.NullValue;
            }
            set
            {
                if (value > TypeDef.NullValue)
                    this.PackingLength = value / 10;
                else
                    this.PackingLength = TypeDef.NullValue;
            }
        }

        public double PackingWidthMM
        {
            get
            {
                if (this.PackingWidth > TypeDef.NullValue)
                    return 10 * this.PackingWidth;

                return TypeDef.NullValue;
            }
            set
            {
                if (value > TypeDef.NullValue)
                    this.PackingWidth = value / 10;
                else
                    this.PackingWidth = TypeDef.NullValue;
            }
        }

        public double PackingHeightMM
        {
            get
            {
                if (this.PackingHeight > TypeDef.NullValue)
                    return 10 * this.PackingHeight;

                return TypeDef.NullValue;
            }
            set
            {
                if (value > TypeDef.NullValue)
                    this.PackingHeight = value / 10;
                else
                    this.PackingHeight = TypeDef.NullValue;
            }
        }

        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double PackingWidth
        {
            get { CheckAttributes("PackingWidth"); return _Attributes.PackingWidth; }
            set
            {
                _Attributes.PackingWidth = SetAttrribute(ref _Attributes.PackingWidth, value, "PackingWidth");
            }
        }
        [ExchangeAttrs(true, ValidationMethod = "ValidateLengthCM")]
        public double PackingHeight
        {
            get { CheckAttributes("PackingHeight"); return _Attributes.PackingHeight; }
            set
            {
                _Attributes.PackingHeight = SetAttrribute(ref _Attributes.PackingHeight, value, "PackingHeight");
            }
        }

        /// <summary>
        /// Získaný počet bodů za nákup tohoto produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public double PointsGain
        {
            get { CheckAttributes("PointsGain"); return _Attributes.PointsGain; }
            set
            {
                _Attributes.PointsGain = SetAttrribute(ref _Attributes.PointsGain, value, "PointsGain");
            }
        }

        /// <summary>
        /// Oversized, Fragile and KeepUpside follow the wrapper pattern but are not marked with
        /// ExchangeAttrs.
        /// </summary>
        public bool Oversized
        {
            get { CheckAttributes("Oversized"); return _Attributes.Oversized; }
            set
            {
                _Attributes.Oversized = SetAttrribute(ref _Attributes.Oversized, value, "Oversized");
            }
        }

        public bool Fragile
        {
            get { CheckAttributes("Fragile"); return _Attributes.Fragile; }
            set
            {
                _Attributes.Fragile = SetAttrribute(ref _Attributes.Fragile, value, "Fragile");
            }
        }

        public bool KeepUpside
        {
            get { CheckAttributes("KeepUpside"); return _Attributes.KeepUpside; }
            set
            {
                _Attributes.KeepUpside = SetAttrribute(ref _Attributes.KeepUpside, value, "KeepUpside");
            }
        }

        /// <summary>
        /// Zda je produkt možné kupit za extratransakční měnu
        /// </summary>
        [ExchangeAttrs(true)]
        public short CanBuyForPoints
        {
            get { CheckAttributes("CanBuyForPoints"); return _Attributes.CanBuyForPoints; }
            set
            {
                _Attributes.CanBuyForPoints = SetAttrribute(ref _Attributes.CanBuyForPoints, value, "CanBuyForPoints");
            }
        }

        /// <summary>
        /// Cena produktu v extratransakční měně (většinou se jedná o body)
        /// </summary>
        [ExchangeAttrs(true)]
        public double PriceInPoints
        {
            get { CheckAttributes("PriceInPoints"); return _Attributes.PriceInPoints; }
            set
            {
                _Attributes.PriceInPoints = SetAttrribute(ref _Attributes.PriceInPoints, value, "PriceInPoints");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.5
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign5
        {
            // Sign4 to Sign10 are plain flag wrappers, each mapped to the _Attributes field and
            // attribute name of the same name.
            get { CheckAttributes("Sign5"); return _Attributes.Sign5; }
            set
            {
                _Attributes.Sign5 = SetAttrribute(ref _Attributes.Sign5, value, "Sign5");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.4
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign4
        {
            get { CheckAttributes("Sign4"); return _Attributes.Sign4; }
            set
            {
                _Attributes.Sign4 = SetAttrribute(ref _Attributes.Sign4, value, "Sign4");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.6
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign6
        {
            get { CheckAttributes("Sign6"); return _Attributes.Sign6; }
            set
            {
                _Attributes.Sign6 = SetAttrribute(ref _Attributes.Sign6, value, "Sign6");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.7
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign7
        {
            get { CheckAttributes("Sign7"); return _Attributes.Sign7; }
            set
            {
                _Attributes.Sign7 = SetAttrribute(ref _Attributes.Sign7, value, "Sign7"); 
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.8
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign8
        {
            get { CheckAttributes("Sign8"); return _Attributes.Sign8; }
            set
            {
                _Attributes.Sign8 = SetAttrribute(ref _Attributes.Sign8, value, "Sign8");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.9
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign9
        {
            get { CheckAttributes("Sign9"); return _Attributes.Sign9; }
            set
            {
                _Attributes.Sign9 = SetAttrribute(ref _Attributes.Sign9, value, "Sign9");
            }
        }

        /// <summary>
        /// Informace, který specifikuje zda se má v UI zobrazovat atribut Produktu č.10
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Sign10
        {
            get { CheckAttributes("Sign10"); return _Attributes.Sign10; }
            set
            {
                _Attributes.Sign10 = SetAttrribute(ref _Attributes.Sign10, value, "Sign10");
            }
        }

        /// <summary>
        /// Removes every Inlevels entry whose level matches the given one, or whose level's
        /// Department matches it. Passing a department therefore also drops this product's
        /// placements in levels under that department.
        /// </summary>
        public void DeleteFromDepartment(Level level)
        {
            // Walks from the end so that Remove(i) only shifts entries already visited. A forward
            // loop would skip the element after each removal.
            for (int i = Inlevels.Count - 1; i >= 0; i--)
            {
                if (level.Compare(Inlevels[i].Level))
                {
                    Inlevels.Remove(i);
                }
                else if (Inlevels[i].Level.Department != null &&
                         level.Compare(Inlevels[i].Level.Department))
                {
                    Inlevels.Remove(i);
                }
            }
        }

        /// <summary>
        /// Měrná jednotka produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public string MeasurementUnit
        {
            get { CheckAttributes("MeasurementUnit"); return _Attributes.MeasurementUnit; }
            set 
            { 
                _Attributes.MeasurementUnit = SetAttrribute(ref _Attributes.MeasurementUnit, value, "MeasurementUnit"); 
            }
        }

        /// <summary>
        /// Množství produktu v rámci jedné jednotky.
        /// </summary>
        [ExchangeAttrs(true)]
        public double AmountUnit
        {
            // The getter checks and reads the attribute named UnitAmount, while the setter reports
            // the name AmountUnit. GetPropertyForAttribute maps the name UnitAmount back to this
            // property.
            get { CheckAttributes("UnitAmount"); return _Attributes.UnitAmount; }
            set 
            { 
                _Attributes.UnitAmount = SetAttrribute(ref _Attributes.UnitAmount, value , "AmountUnit"); 
            }
        }

        /// <summary>
        /// Alias that forwards both ways to AmountUnit, so both names share the single
        /// _Attributes.UnitAmount field.
        /// </summary>
        public double UnitAmount
        {
            get
            {
                return this.AmountUnit;
            }
            set
            {
                this.AmountUnit = value;
            }
        }

        /// <summary>
        /// Overrides the base to report that this class requires no setting holder.
        /// </summary>
        protected override bool IsSettingHolderRequired()
        {
            return false;
        }

        /// <summary>
        /// The match is case-insensitive, so "UnitAmount" or "unitamount" resolve to the AmountUnit
        /// property. A null name makes ?. yield null, which fails the match and goes to the base
        /// implementation.
        /// </summary>
        protected override string GetPropertyForAttribute(string attrName)
        {
            if (attrName?.ToLower() == "unitamount")
            {
                return "AmountUnit";
            }
            return base.GetPropertyForAttribute(attrName);
        }

        /// <summary>
        /// Udává množství v komerční jednotce.
        /// </summary>
        [ExchangeAttrs(true)]
        public double PieceAmount
        {
            get { CheckAttributes("PieceAmount"); return _Attributes.PieceAmount; }
            set
            {
                _Attributes.PieceAmount = SetAttrribute(ref _Attributes.PieceAmount, value, "PieceAmount");
            }
        }

        /// <summary>
        /// Zda je podporováno částečné balení
        /// </summary>
        [ExchangeAttrs(true)]
        public bool SupportPartialPacking
        {
            get { CheckAttributes("SupportPartialPacking"); return _Attributes.SupportPartialPacking; }
            set
            {
                _Attributes.SupportPartialPacking = SetAttrribute(ref _Attributes.SupportPartialPacking, value, "SupportPartialPacking");
            }
        }

        /// <summary>
        /// Náhled produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public string Thumbnail
        {
            get { CheckAttributes("Thumbnail"); return _Attributes.Thumbnail; }
            set 
            { 
                // The parameterless CheckAttributes runs before _Attributes.Thumbnail is read for
                // the old value.
                CheckAttributes();
                // The old value is lowercased before it is compared with the raw new value and
                // before it is stored. Replacing "A.jpg" with "b.jpg" leaves PrevThumbnail as
                // "a.jpg".
                string oldValue = _Attributes.Thumbnail.ToLower();
                _Attributes.Thumbnail = SetAttrribute(ref _Attributes.Thumbnail, value, "Thumbnail");
                // Clearing the thumbnail also clears IDThumbnail, whose setter in turn records the
                // old code in PrevIDThumbnail.
                if (string.IsNullOrEmpty(_Attributes.Thumbnail))
                    this.IDThumbnail = String.Empty;
                // An empty previous value is never recorded, so PrevThumbnail keeps the last
                // non-empty thumbnail that was replaced.
                if ((!String.IsNullOrEmpty(oldValue)) && oldValue != value)
                    this.PrevThumbnail = oldValue;
            }
        }

        public string PrevThumbnail { get; set; }

        /// <summary>
        /// Obrázek produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public string Picture
        {
            get { CheckAttributes("Picture"); return _Attributes.Picture ; }
            set 
            { 
                CheckAttributes();
                // Same scheme as Thumbnail: the old value is lowercased, IDPicture is cleared
                // together with the picture, and PrevPicture is set only when the old value was
                // non-empty and differs from the new one.
                string oldValue = _Attributes.Picture.ToLower() ;
                _Attributes.Picture = SetAttrribute(ref _Attributes.Picture , value, "Picture" );
                if (string.IsNullOrEmpty(_Attributes.Picture))
                    this.IDPicture = String.Empty;
                if (oldValue != value && oldValue.Length > 0) this.PrevPicture = oldValue;
            }
        }

        /// <summary>
        /// Empty when there is no thumbnail; otherwise it is the code
        /// SelectedProduct.GetNoWatermarkingCode returns for the thumbnail value.
        /// </summary>
        public string ThumbnailNoWMCode { get { return string.IsNullOrEmpty(this.Thumbnail) ? string.Empty : SelectedProduct.GetNoWatermarkingCode(this.Thumbnail); } }
        public string PictureNoWMCode { get { return string.IsNullOrEmpty(this.Picture) ? string.Empty : SelectedProduct.GetNoWatermarkingCode(this.Picture); } }

        public string PrevPicture { get; set; }

        /// <summary>
        /// Kód prědstavující náhled produktu
        /// </summary>
        public string IDThumbnail
        {
            get { CheckAttributes("IDThumbnail"); return _Attributes.IDThumbnail; }
            set
            {
                CheckAttributes("IDThumbnail");
                // Unlike Thumbnail, the previous code keeps its original case and is compared with
                // the stored result of SetAttrribute rather than the raw input.
                string actualValue = _Attributes.IDThumbnail;
                _Attributes.IDThumbnail = SetAttrribute(ref _Attributes.IDThumbnail, value, "IDThumbnail");
                if ((!string.IsNullOrEmpty(actualValue)) && actualValue != _Attributes.IDThumbnail)
                    this.PrevIDThumbnail = actualValue;
            }
        }

        /// <summary>
        /// Private, and written only by the IDThumbnail setter; PrevIDPicture below is the same for
        /// IDPicture.
        /// </summary>
        private string PrevIDThumbnail { get; set; }

        private string PrevIDPicture { get; set; }

        /// <summary>
        /// Kód představující obrázek produktu
        /// </summary>
        public string IDPicture
        {
            get { CheckAttributes("IDPicture"); return _Attributes.IDPicture; }
            set 
            {
                CheckAttributes("IDPicture");
                string actualValue = _Attributes.IDPicture;
                _Attributes.IDPicture = SetAttrribute(ref _Attributes.IDPicture, value, "IDPicture");
                if ((!string.IsNullOrEmpty(actualValue)) && actualValue != _Attributes.IDPicture)
                    this.PrevIDPicture = actualValue;
            }
        }

        /// <summary>
        /// Datum přidání produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime AddedOn
        {
            get { CheckAttributes("AddedOn"); return _Attributes.AddedOn; }
            set 
            { 
                _Attributes.AddedOn = SetAttrribute(ref _Attributes.AddedOn, value, "AddedOn"); 
            }
        }

        /// <summary>
        /// Udává aktuální stav skladu produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public double AmountInStore
        {
            get { CheckAttributes("AmountInStore"); return _Attributes.AmountInStore; }
            set 
            {
                // The starting amount is captured only once per object, and never for a newly
                // inserted product. A new product therefore has no previous amount, and the change
                // branch below never runs for it.
                if (!_prevAmountInStore.HasValue && this._SaveState != EnumSaveState.INSERTED)
                    _prevAmountInStore = this.AmountInStore;
                // Written through SetPartialDataAttribute under the PRODUCTINSTOREROOMS part, the
                // same part used by AmountInStoreValidOn, ReservedFixedOn and NextSupply.
                _Attributes.AmountInStore = SetPartialDataAttribute(ref _Attributes.AmountInStore,
                                                              value, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "AmountInStore");

                // The "R" round-trip format keeps the full double in the log, and "NULL" marks a
                // missing previous amount.
                string oldValueStr = "NULL";
                if (_prevAmountInStore.HasValue)
                    oldValueStr = _prevAmountInStore.Value.ToString("R");

                if (LogAmountInStoreEnabled)
                    _BusinessCore.WriteMessage("IDProduct" + IDProduct.ToString() + ": assigning AmountInStore=" + value.ToString("R") + ", PrevAmountInStore=" + oldValueStr  + ", ServerMode=" + _BusinessCore.ServerMode + ", AmountInStoreValidOn=" + AmountInStoreValidOn.ToString("o"), 0, Quaretix.InShop.Misc.Logging.LogRequestType.NETWORK);

                // Compares the captured starting amount with the stored one. Changing 5 to 8 and
                // then back to 5 takes the else branch on the second assignment.
                if (_prevAmountInStore.HasValue &&
                    _prevAmountInStore.Value != _Attributes.AmountInStore)
                {
                    if (LogAmountInStoreEnabled)
                    {
                        // The object change log entry, with "old;new" as its data, is written only
                        // when amount logging is enabled.
                        this.ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, this._BusinessCore.LogSourceType,
                                                      "AmountInStoreChanged",
                                                      String.Format("{0};{1}", _prevAmountInStore.Value, _Attributes.AmountInStore),
                                                      String.Format("Stav skladu změněn z {0} na {1}", _prevAmountInStore.Value, _Attributes.AmountInStore)
                                                      , null, null);
                    }
                    
                    // In server exchange mode, reservations are recalculated only if the validity
                    // date was already given a later value than its own captured start.
                    // AmountInStoreValidOn must therefore be assigned before AmountInStore;
                    // otherwise _prevAmountInStoreValidOn is still empty here and nothing is
                    // requested.
                    if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
                    {
                        if (_prevAmountInStoreValidOn.HasValue &&
                            AmountInStoreValidOn > _prevAmountInStoreValidOn.Value)
                        {
                            SetRecalculateReservationsNeeded();
                        }
                    }
                    else if ((!_BusinessCore.ServerMode) && (!_BusinessCore.ImportFromServer))
                    { 
                        // On a client that is not importing from the server, the validity date is
                        // stamped with the last order download time if it lies within the last 30
                        // days, for example three days ago. For an older download, such as 45 days
                        // ago, it is stamped with the current time minus 5 minutes. The assignment
                        // goes through the AmountInStoreValidOn setter, which captures its own
                        // starting date.
                        if (_BusinessCore.DateLastOrdersDownloaded > DateTime.Now.AddDays(-30))
                            AmountInStoreValidOn = _BusinessCore.DateLastOrdersDownloaded;
                        else
                            AmountInStoreValidOn = DateTime.Now.AddMinutes(-5); //FIX: in case both dates are identical, the server may overwrite the client's value
                    }
                }
                else
                {
                    // Even with no change, a client exchange that is not a server import restamps
                    // the validity date, using the same 30-day rule as above.
                    if (_BusinessCore.ForExchange && (!_BusinessCore.ServerMode) && (!_BusinessCore.ImportFromServer))
                    {
                        bool HandleAmountInStoreValidity = true;

                        // Without a SpecialProductImport the stamp is always applied. With one,
                        // its KeepAmountInStoreValidity set to true suppresses the stamp.
                        if (_BusinessCore.SpecialProductImport != null)
                        {
                            HandleAmountInStoreValidity = !_BusinessCore.SpecialProductImport.KeepAmountInStoreValidity;
                        }

                        if (HandleAmountInStoreValidity)
                        {
                            // save the date of the last successfully downloaded order 
                            // to the AmountInStoreValidOn attribute 
                            // ( if the date is older than 30 days, 
                            // save the current date and time minus 5 minutes to be on the safe side)
                            if (_BusinessCore.DateLastOrdersDownloaded > DateTime.Now.AddDays(-30))
                                AmountInStoreValidOn = _BusinessCore.DateLastOrdersDownloaded;
                            else
                                AmountInStoreValidOn = DateTime.Now.AddMinutes(-5); //FIX: in case both dates are identical, the server may overwrite the client's value
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Udává čas posledního nastavení AmountInStore.
        /// POZOR: Pokud je súčasný čas menší než zde nastavený po uložení, znamná chybu
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime AmountInStoreValidOn
        {
            get { CheckAttributes("AmountInStoreValidOn"); return _Attributes.AmountInStoreValidOn; }
            set 
            {
                // Captures the starting date on the first assignment. The log line and the check
                // below read _prevAmountInStoreValidOn.Value, which has a value from this point
                // on.
                if (!_prevAmountInStoreValidOn.HasValue)
                    _prevAmountInStoreValidOn = this.AmountInStoreValidOn;
                // In server exchange mode on an unchanged object, the date goes straight into
                // _Attributes without SetPartialDataAttribute, and _AmountInStoreValidityUpdated
                // records that it moved. An equal value changes nothing.
                if (_BusinessCore.ForExchange && _BusinessCore.ServerMode && _SaveState == EnumSaveState.UNCHANGED)
                {
                    CheckAttributes("AmountInStoreValidOn");
                    if (_Attributes.AmountInStoreValidOn != value)
                    {
                        _Attributes.AmountInStoreValidOn = value;
                        _AmountInStoreValidityUpdated = true;
                    }
                }
                else
                {
                    // Every other case goes through SetPartialDataAttribute under the
                    // PRODUCTINSTOREROOMS part.
                    _Attributes.AmountInStoreValidOn = SetPartialDataAttribute(ref _Attributes.AmountInStoreValidOn,
                                                              value, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "AmountInStoreValidOn");
                }
                // Both dates use the round-trip "o" format; this logging runs before the
                // recalculation check.
                if (LogAmountInStoreEnabled)
                    _BusinessCore.WriteMessage("IDProduct: " + IDProduct.ToString() 
                    + ": assigning AmountInStoreValidOn=" + value.ToString("o")
                        + ", PrevAmountInStoreValidOn=" + _prevAmountInStoreValidOn.Value.ToString("o")
                        + ", ServerMode=" + _BusinessCore.ServerMode + ", AmountInStore=" + AmountInStore, 0, Quaretix.InShop.Misc.Logging.LogRequestType.NETWORK);
                // When the check is enabled, a new date that is later than DateTime.MinValue and
                // differs from the captured start requests reservation recalculation. This happens
                // only in server exchange mode and only while the stock amount is known, meaning
                // not equal to TypeDef.NullValue.
                if (_BusinessCore.CheckAmountInStoreValidOnEnabled)
                {
                    if ((value != _prevAmountInStoreValidOn.Value) && value > DateTime.MinValue)
                    {
                        if (_BusinessCore.ForExchange && _BusinessCore.ServerMode)
                        {
                            if (AmountInStore != TypeDef.NullValue)
                            {
                                SetRecalculateReservationsNeeded();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Udává rezervované množství
        /// </summary>
        [ExchangeAttrs(false)]
        public double ReservedAmount
        {
            // Reservation figures are marked ExchangeAttrs(false), unlike most attributes in this
            // region; ReservedFixedOn and ProcessingOrdersAmount below are marked the same way.
            get { CheckAttributes("ReservedAmount"); return _Attributes.ReservedAmount; }
            set
            {
                _Attributes.ReservedAmount = SetAttrribute(ref _Attributes.ReservedAmount, value, "ReservedAmount");
            }
        }

        /// <summary>
        /// Určuje od kdy je vypočtené rezervované množství
        /// </summary>
        [ExchangeAttrs(false)]
        public DateTime ReservedFixedOn
        {
            get { CheckAttributes("ReservedFixedOn"); return _Attributes.ReservedFixedOn; }
            set
            {
                _Attributes.ReservedFixedOn = SetPartialDataAttribute(ref _Attributes.ReservedFixedOn,
                                                              value, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "ReservedFixedOn");
            }
        }

        /// <summary>
        /// Udává celkové množství již objednaného zboží, nad rámec zboží které už je na skladě
        /// </summary>
        [ExchangeAttrs(false)]
        public double ProcessingOrdersAmount
        {
            get { CheckAttributes("ProcessingOrdersAmount"); return _Attributes.ProcessingOrdersAmount; ; }
            set
            {
                _Attributes.ProcessingOrdersAmount = SetAttrribute(ref _Attributes.ProcessingOrdersAmount, value, "ProcessingOrdersAmount");
            }
        }

        /// <summary>
        /// Udává datum a čas příchodu zboží
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime NextSupply
        {
            get { CheckAttributes("NextSupply"); return _Attributes.NextSupply; }
            set 
            { 
                _Attributes.NextSupply = SetPartialDataAttribute(ref _Attributes.NextSupply,
                                                              value, (short)Modules.PartialDataExchange.PartIDEnum.PRODUCTINSTOREROOMS, "NextSupply");
            }
        }

        /// <summary>
        /// Již nepodporovaný atribut, vrací vždy prázdné datum
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime LastStoreUpdate
        {
            // Always returns DBEngine.DATETIME_NULL_VALUE and ignores assignments; this is the
            // value SetAmmontStock reads and writes.
            get { return DBEngine.DATETIME_NULL_VALUE; }
            set { }
        }

        /// <summary>
        /// Reads AmountInStore in either ServerMode. The setter does not touch AmountInStore; it
        /// only stores the value and a flag for SetAmmontStock.
        /// </summary>
        public double NewStoreAmount
        {
            get { return this._BusinessCore.ServerMode ? this.AmountInStore : this.AmountInStore; }
            set 
            {
                _NewStoreAmount = value;
                _NewStoreAmountSet = true;
            }
        }

        /// <summary>
        /// Paired with NewStoreAmount: returns the stored date in either mode and marks it as set,
        /// so SetAmmontStock can apply amount and date together.
        /// </summary>
        public DateTime NewStoreDatum
        {
            get { return this._BusinessCore.ServerMode ? this._NewStoreDatum : this._NewStoreDatum; }
            set 
            { 
                _NewStoreDatum = value;
                _NewStoreDatumSet = true;
            }
        }

        /// <summary>
        /// Povoleno vkládat a odebírat automatické nabídky
        /// </summary>
        [ExchangeAttrs(true)]
        public bool InclusionInAutoOffers
        {
            get { CheckAttributes("InclusionInAutoOffers"); return _Attributes.InclusionInAutoOffers; }
            set 
            { 
                _Attributes.InclusionInAutoOffers = SetAttrribute(ref _Attributes.InclusionInAutoOffers , value, "InclusionInAutoOffers"); 
            }
        }

        /// <summary>
        /// Simulované denní prodané množství
        /// </summary>
        [ExchangeAttrs(true)]
        public double DailySaleSimulationAmount
        {
            get { CheckAttributes("DailySaleSimulationAmount"); return _Attributes.DailySaleSimulationAmount; }
            set 
            { 
                _Attributes.DailySaleSimulationAmount = SetAttrribute(ref _Attributes.DailySaleSimulationAmount , value, "DailySaleSimulationAmount"); 
            }
        }

        /// <summary>
        /// Udává zda lze produkt prodávat pouze v celých baleních
        /// </summary>
        [ExchangeAttrs(true)]
        public bool OnlySellWholePackages
        {
            get
            {
                CheckAttributes("OnlySellWholePackages");
                return _Attributes.OnlySellWholePackages;
            }
            set
            {
                _Attributes.OnlySellWholePackages = SetAttrribute(ref _Attributes.OnlySellWholePackages, value, "OnlySellWholePackages");
            }
        }

        /// <summary>
        /// Ovlivňuje ceny produktu.
        /// </summary>
        /// <param name="property">Název vlasnosti, která nás zajímá</param>
        /// <param name="collection">Kolekce na vstupu u které je nutno ověřit, jestli ovlivňuje</param>
        /// <returns>True pokud kolekce vlastnost ovlivňuje</returns>
        internal static bool IsPricesAffectingCollection(string property, BasicCollection collection)
        {
            // Any price, level-placement or discount collection counts regardless of the property
            // name. Only for other collections does the name decide.
            if (collection is PriceCollection)
                return true;
            
            if (collection is InlevelsCollection)
                return true;

            if (collection is ProductInDiscountCollection)
                return true;

            // Names are compared in upper case, so "AllPrices" and "ALLPRICES" both match. A null
            // property reaches ToUpper only when the collection is none of the three types, and
            // then throws NullReferenceException.
            switch (property.ToUpper())
            {
                case "ALLPRICES":
                    return true;
                case "ENDPRICES":
                    return true;
                case "AMOUNTENDPRICES":
                    return true;
                case "INLEVELS":
                    return true;
                case "PRODUCTINDISCOUNTS":
                    return true;
                case "COMPONENTOFPRODUCTS":
                    return true;
                case "COMPONENTGROUPFORPRODUCTS":
                    return true;
                // Every other name, for example "Weight", reports no effect on prices.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Zda se je produkt akeční
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Action
        {
            get { CheckAttributes("Action"); return this._Attributes.Action; }
            set
            {
                this._Attributes.Action = this.SetAttrribute(ref this._Attributes.Action, value, "Action");
            }
        }

        /// <summary>
        /// Nabídka dočasně nedostupná
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Hidden
        {
            get { CheckAttributes("Hidden"); return _Attributes.Hidden; }
            set {
                // Same first-change capture as Forbidden: _prevHidden keeps the value before the
                // first change, and _IsHiddenChanged is true only while Hidden differs from it.
                CheckAttributes("Hidden"); 
                // Assigning the current value does nothing, not even the capture.
                if (_Attributes.Hidden != value)
                {
                    if (!_prevHidden.HasValue) 
                    {
                        _prevHidden = _Attributes.Hidden;
                    }
                    _Attributes.Hidden = SetAttrribute(ref _Attributes.Hidden, value, "Hidden");
                    if (_prevHidden.Value != value)
                        _IsHiddenChanged = true;
                    else
                        _IsHiddenChanged = false;
                }
            }
        }

        /// <summary>
        /// Returns the starting Hidden value, or the current Hidden if the setter has never changed
        /// it.
        /// </summary>
        public bool PrevHidden
        {
            get
            {
                if (_prevHidden.HasValue)
                    return _prevHidden.Value;
                return this.Hidden;
             }
        }

        /// <summary>
        /// Zda nabídka je či není skrytá přes AccessGroup
        /// </summary>
        public bool AGHidden
        {
            // Read-only with no setter, so AGHidden reflects only what is already in _Attributes.
            get { CheckAttributes("AGHidden"); return _Attributes.AGHidden; }
        }
        #endregion //Exchange attributes
    }
    #endregion //Product
}
