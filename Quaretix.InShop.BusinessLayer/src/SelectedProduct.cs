/*
 * Represents one product as chosen for display, a feed or the cart, together with its selected
 * components, computed prices, stock state, delivery times and image links. Price getters call
 * RecalculatePrice. It reuses PriceValues and PartPriceValues from per-instance feed fields, the
 * session cache or the final-price tables, or else runs DoCalculatePrice through PricesForProduct
 * and saves the result back to the same stores. When the instance sits in a
 * SelectedProductCollection, price lists, default components and stored final prices come from
 * that collection's batch sub-queries, matched by CollectionIndex. Two flags, _AssignDefaultComps
 * and _DefaultCompsLoaded, decide when default components are copied into SelectedComponents and
 * whether cached prices may be used. In feed mode, picture URLs get a salted hash so they can be
 * served without a watermark.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.Modules.PriceModule;
using System.Data.SqlClient;
using System.Data;
using System.Threading.Tasks;
using System.Data.Common;

namespace Quaretix.InShop.BusinessLayer
{
 	/// <summary>
 	/// Derived flags, component collections and prices are built lazily on first read and kept for
 	/// the life of the instance. Changing Currency or Country throws away only the PricesForProduct
 	/// object. The computed PriceValues stay as they are until RecalculatePrice next replaces them.
 	/// </summary>
 	public class SelectedProduct: SelectedProductPart, IItemForPriceCalc, ISubItemForPriceCalc, ICartItem
	{
        /// <summary>
        /// Mixed into every no-watermarking hash after the salt and the lower-cased file name.
        /// Changing this value makes every code issued earlier fail CheckNoWatermarkingCode.
        /// </summary>
        private const string NOWATERMARKING_PASSWORD = "NOWATERMARKING-PASSWORD-PLACEHOLDER";
        /// <summary>
        /// Field initializers run before the base constructor in C#, so this object already exists
        /// when a base constructor or the int-ID constructor reaches Attributes.
        /// </summary>
        private SelectedProductAttributes _Attributes = new SelectedProductAttributes();
        protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        /// <summary>
        /// Takes the salt from the part of the code before its first '$', rebuilds the code for the
        /// given file name with that salt, and compares the whole strings. The comparison is
        /// case-sensitive, but the file name is lower-cased before hashing. For example, "a1$X"
        /// checks the name against salt "a1". A code without '$' gets an empty salt, so it can only
        /// match a code that starts with '$'. Both arguments must be non-null.
        /// </summary>
        public static bool CheckNoWatermarkingCode(string fileName, string code)
        {
            string salt = GetSaltFromCode(code);
            string expectedCode = GetNoWatermarkingCode(fileName, salt);
            return code.Equals(expectedCode);
        }

        /// <summary>
        /// Each call draws a new random salt, so two calls for the same file give different codes,
        /// and both of them pass CheckNoWatermarkingCode.
        /// </summary>
        public static string GetNoWatermarkingCode(string fileName)
        {
            // '$' is swapped for '@' because GetSaltFromCode splits at the first '$'. A salt
            // containing '$' would be cut short, and its code would never verify.
            string salt = Encryption.AesEncryption.GenerateRandomSaltAsString(7).Replace('$', '@');
            return GetNoWatermarkingCode(fileName, salt);
        }

        /// <summary>
        /// Returns the text before the first '$'. It returns empty when the code has no '$', and
        /// also when the code starts with '$', because index 0 fails the "&gt; 0" test.
        /// </summary>
        private static string GetSaltFromCode(string code)
        {
            int separatorIndex = code.IndexOf('$');
            if (separatorIndex > 0) return code.Substring(0, separatorIndex);
            else return string.Empty;
        }

        /// <summary>
        /// Builds the code as salt + "$" + hash of (salt + lower-cased file name + constant). For
        /// example, salt "k3" and file "Pic.JPG" hash the text "k3pic.jpg" followed by the
        /// constant, and return "k3$" followed by that hash. Because of the lower-casing, codes for
        /// "Pic.JPG" and "pic.jpg" are interchangeable.
        /// </summary>
        private static string GetNoWatermarkingCode(string fileName, string salt)
        {
            fileName = fileName.ToLower();
            string data = salt + fileName + NOWATERMARKING_PASSWORD;
            string hash = Quaretix.InShop.Misc.General.StringUtils.GetSHA256Hash(data);
            return salt + "$" + hash;
        }

        /// <summary>
        /// Three component collections, each built on first access. _DefaultComponents holds the
        /// default configuration, and _SelectedComponents holds what is currently chosen. The
        /// SelectedComponents getter may overwrite the chosen set with the defaults.
        /// </summary>
        private SelectedComponentCollection _DefaultComponents = null;
        private SelectedComponentCollection _DefaultComponentsInGroups = null;
        private SelectedComponentCollection _SelectedComponents = null;

        /// <summary>
        /// Filled once by the ProductDiscounts override, with tree discounts appended when they
        /// apply. It is never reset in this class.
        /// </summary>
        private ProductDiscountCollection _ProductDiscounts = null;
        
		/// <summary>
		/// Created on the first read of Prices. The Currency and Country setters set it back to
		/// null, so the next read builds a new PricesForProduct and attaches the price-collection
		/// handler to it.
		/// </summary>
		private Quaretix.InShop.Modules.PriceModule.PricesForProduct _ProductPrices = null;
        public Quaretix.InShop.Modules.PriceModule.PricesForProduct Prices
        {
            get
            {
                if (_ProductPrices == null)
                {
                    // The handler is attached only when the object is created. That way each
                    // PricesForProduct has exactly one subscription, which redirects its
                    // price-list loading to the parent collection's batch queries.
                    _ProductPrices = new PricesForProduct(_BusinessCore, this);
					_ProductPrices.OnGetPriceCollection +=new Quaretix.InShop.Modules.PriceModule.PricesForProductPart.GetPriceCollectionEvent(OnGetPriceCollection);
                }
				return _ProductPrices;
            }
        }

        /// <summary>
        /// Setting Currency or Country clears only _ProductPrices. The cached _PriceValues and the
        /// flags computed earlier (IsActionDiscount, ReccomendedPrice and others) keep their old
        /// values.
        /// </summary>
        private Currency _Currency = null;
        public Currency Currency
        {
            get { return _Currency; }
            set 
            {
                _ProductPrices = null;
                _Currency = value;
            }
        }

        private Country _Country = null;
        public Country Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _ProductPrices = null;
                _Country = value;
            }
        }

        /// <summary>
        /// _AssignDefaultComps means "copy the defaults into SelectedComponents on the next read",
        /// and _DefaultCompsLoaded means the copy has happened. AssignDefaultComponentsAsSelected
        /// sets the first only while the second is false. The SelectedComponents getter swaps them
        /// after copying, and PrepareForConfiguration clears both. UseDefaultComps is true while
        /// either flag is set.
        /// </summary>
        private bool _DefaultCompsLoaded = false;
        private bool _AssignDefaultComps = false;

        /// <summary>
        /// When true, LoadPricesFromCache returns false at once, so RecalculatePrice computes the
        /// full prices again. LoadPartPricesFromCache does not read this flag.
        /// </summary>
        private bool _priceCacheDisabled = false;
        public bool PriceCacheDisabled
        {
            get
            {
                return _priceCacheDisabled;
            }
            set
            {
                _priceCacheDisabled = value;
            }
        }

        /// <summary>
        /// Nullable caches for derived flags, plus the two CalcPrice objects. Each is filled on its
        /// first read and never reset in this class, so a later change to the product's type or
        /// action discount is not picked up by this instance.
        /// </summary>
        private bool? _IsConfigurable = null;
        private bool? _IsConfigurablePrice = null;
        private Quaretix.InShop.Modules.PriceModule.CalcPrice _recPrice = null;
        private bool? _IsRecalculable = null;
        private bool? _IsActionDiscount = null;
        private Quaretix.InShop.Modules.PriceModule.CalcPrice _PriceA = null;

        

        /// <summary>
        /// Every constructor ends by calling AssignDefaultComponentsAsSelected. A new instance
        /// therefore starts with _AssignDefaultComps true, and its first SelectedComponents read
        /// fills in the default components for assemblies.
        /// </summary>
        public SelectedProduct(BusinessCore inBusinessCore, Product inProduct)
            : base(inBusinessCore, inProduct, inProduct.PrimaryKey)
        {
            AssignDefaultComponentsAsSelected();
        }

        /// <summary>
        /// Loads the product by ID in the active language and sets the primary key itself, because
        /// the base constructor used here is given neither of them.
        /// </summary>
        public SelectedProduct(BusinessCore inBusinessCore, int inIDProduct)
            : base(inBusinessCore)
        {
            _Product = new Product(inBusinessCore, inIDProduct, _BusinessCore.ActiveLanguage);
            Attributes.SetPrimaryKey(inIDProduct);
            AssignDefaultComponentsAsSelected();
        }

        public SelectedProduct(BusinessCore inBusinessCore, ObjectData Data, string PropertyName)
            : base(inBusinessCore, Data, PropertyName)
        {
            AssignDefaultComponentsAsSelected();
        }

        public SelectedProduct(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
            AssignDefaultComponentsAsSelected();
        }

        public SelectedProduct(BusinessCore inBusinessCore)
            : base(inBusinessCore)
        {
            AssignDefaultComponentsAsSelected();
        }

        /// <summary>
        /// Builds a CalcPrice from the product's recommended price once. It uses the VAT rate of
        /// the active VAT country for the product's VAT-rate ID, converts to the active currency,
        /// and keeps the object in _recPrice, shared with ReccomendedPriceWithVat. Later changes of
        /// active currency or VAT country do not affect the cached object. The getter returns null
        /// when the product has no recommended price.
        /// </summary>
        public double? ReccomendedPrice
        {
            get
            {
                if (Product.ReccomendedPrice != null)
                {
                    if (_recPrice == null)
                    {
                        _recPrice = new CalcPrice(_BusinessCore, Product.ReccomendedPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                        _recPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    }
                    return _recPrice.Value;
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the same cached _recPrice as ReccomendedPrice, so whichever of the two properties
        /// runs first fixes the currency and VAT rate for both.
        /// </summary>
        public double? ReccomendedPriceWithVat
        {
            get
            {
                if (Product.ReccomendedPrice != null)
                {
                    if (_recPrice == null)
                    {
                        _recPrice = new CalcPrice(_BusinessCore, Product.ReccomendedPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                        _recPrice.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    }
                    return _recPrice.ValueWithVat;
                }
                return null;
            }
        }

        /// <summary>
        /// Products that are not configurable always pass. A configurable product fails when any
        /// required component group has no selected component in that group. When
        /// checkSelectableProps is true, it also fails when any must-choose property has no usable
        /// selection. For example, a required group 12 with no selected member of group 12 returns
        /// false before the properties are looked at.
        /// </summary>
        public bool CheckProductForAddCart(bool checkSelectableProps)
        {
            if (IsConfigurable)
            {
                for (int i = 0; i < Product.ComponentGroupForProducts.Count; i++)
                {
                    if (Product.ComponentGroupForProducts[i].Required)
                    {
                        // Reading SelectedComponents may first copy the default components in, so
                        // a product still holding its defaults passes for every group those
                        // defaults cover.
                        if (!SelectedComponents.FindByIDGroup(Product.ComponentGroupForProducts[i].IDComponentGroup)) return false;
                    }
                }

                if (checkSelectableProps)
                {
                    for (int i = 0; i < Product.SelectableProps.Count; i++)
                    {
                        ProductPropertyRefinement pr = Product.SelectableProps[i];
                        if (pr.MustChoose)
                        {
                            SelectedPropertyValue selValue = SelectedPropertyValues.FindSelectedValue(pr.IDProductPropertyRefinement);
                            // A selection counts as missing when there is no entry, its value is
                            // null, or its value is an empty string. Even then, the next test
                            // accepts it if it points to a predefined text value with an ID above
                            // zero.
                            if (!(selValue != null && selValue.SelectedValue != null) || (selValue.SelectedValue is string && selValue.SelectedValue.ToString() == string.Empty))
                            {
                                if (!(selValue != null && selValue.IDProductPropertyTextValue > 0))
                                    return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        public bool IsConfigurable
        {
            get
            {
                if (!_IsConfigurable.HasValue)
                {
                    // A CONFIGURABLEASSEMBLY is always configurable. Any other type is configurable when it has
                    // selectable properties in the current language. The result is cached for this
                    // instance.
                    _IsConfigurable = (Product.Type == (int)EnumProductType.CONFIGURABLEASSEMBLY);
                    if (!_IsConfigurable.Value)
                    {
                        // This must be set before Count is read, so the count is taken with the
                        // current-language filter. HasRequiredProps sets it the same way.
                        Product.SelectableProps.DynamicSql.ForCurrentLang = true;
                        _IsConfigurable = Product.SelectableProps.Count > 0;
                    }
                }
                return _IsConfigurable.Value;
            }
        }

        /// <summary>
        /// Unlike IsConfigurable, selectable properties do not count here; only
        /// CONFIGURABLEASSEMBLY does. This flag decides whether the price caches may be used only
        /// while the default configuration is in force.
        /// </summary>
        public bool IsConfigurablePrice
        {
            get
            {
                if (!_IsConfigurablePrice.HasValue)
                {
                    _IsConfigurablePrice = (Product.Type == (int)EnumProductType.CONFIGURABLEASSEMBLY);
                }
                return _IsConfigurablePrice.Value;
            }
        }

        /// <summary>
        /// Uses the same test as IsConfigurablePrice but keeps its own cached value.
        /// </summary>
        public bool IsRecalculable
        {
            get
            {
                if (!_IsRecalculable.HasValue)
                {
                    _IsRecalculable = (Product.Type == (int)EnumProductType.CONFIGURABLEASSEMBLY);
                }
                return _IsRecalculable.Value;
            }
        }

        /// <summary>
        /// True only when an action discount exists and the current time lies strictly between
        /// ValidSince and ValidThru. The result is cached, so an action that starts or ends while
        /// this instance is alive keeps its first answer.
        /// </summary>
        public bool IsActionDiscount
        {
            get
            {
                if (!_IsActionDiscount.HasValue)
                {
                    _IsActionDiscount = (Product.ActionDiscount != null);
                    if (_IsActionDiscount.Value)
                    {
                        _IsActionDiscount = Product.ActionDiscount.ValidSince < DateTime.Now && Product.ActionDiscount.ValidThru > DateTime.Now;
                    }
                }
                return _IsActionDiscount.Value;
            }
        }

        /// <summary>
        /// Returns the SelectedComponents collection as IComponentCollection. Reading it runs the
        /// same default-copying step as the property.
        /// </summary>
        public IComponentCollection GetSelectedComponents()
        {
            return SelectedComponents;
        }

        /// <summary>
        /// Defaults are "in use" while they are waiting to be copied or have been copied.
        /// RecalculatePrice skips every cache once both flags are false, which is the state after
        /// PrepareForConfiguration.
        /// </summary>
        protected bool UseDefaultComps()
        {
            return (_AssignDefaultComps || _DefaultCompsLoaded);
        }

        /// <summary>
        /// An all-in-one pack counts as 1. Otherwise the count is the product's PieceAmount when it
        /// is above zero, and 1 when it is not. For example, PieceAmount 6 gives 6, and 0 or the
        /// int.MinValue sentinel gives 1.
        /// </summary>
        public double ProductCountForCart
        {
            get
            {
                if (Product.AllInOnePack) return 1;
                else
                {
                    if (Product.PieceAmount > 0) return Product.PieceAmount;
                    else return 1;
                }
            }
        }

        /// <summary>
        /// True as soon as one required component group has at least one default component; an
        /// empty group list gives false. ConfigureNeeded relies on this when no property forces
        /// configuration.
        /// </summary>
        public bool HasRequiredComps()
        {
            for (int i = 0; i < Product.ComponentGroupForProducts.Count; i++)
            {
                if (Product.ComponentGroupForProducts[i].Required && Product.ComponentGroupForProducts[i].DefaultComponents.Count > 0) return true;
            }
            return false;
        }

        /// <summary>
        /// The CalcPrice is created once from PriceAForSelCurrency, but every read recomputes VAT
        /// with the active VAT country's rate and converts to the active currency before returning.
        /// Unlike ReccomendedPrice, this value therefore follows currency and country changes. With
        /// no source price it returns 0.0 rather than null.
        /// </summary>
        public double PriceA
        {
            get
            {
                if (_PriceA == null)
                {
                    if (Product.PriceAForSelCurrency != null)
                        _PriceA = new CalcPrice(_BusinessCore, Product.PriceAForSelCurrency, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                }
                if (_PriceA != null)
                {
                    _PriceA.CalculatePricesForVat(_BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                    _PriceA.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    return _PriceA.Value;
                }
                else return 0.0;
            }
        }

        /// <summary>
        /// Shares _PriceA with PriceA and repeats the same VAT recomputation and currency
        /// conversion, returning the with-VAT value.
        /// </summary>
        public double PriceAWithVat
        {
            get
            {
                if (_PriceA == null)
                {
                    if (Product.PriceAForSelCurrency != null)
                        _PriceA = new CalcPrice(_BusinessCore, Product.PriceAForSelCurrency, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                }
                if (_PriceA != null)
                {
                    _PriceA.CalculatePricesForVat(_BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                    _PriceA.ExchangeCurrency(_BusinessCore.PriceModule.ActiveCurrency);
                    return _PriceA.ValueWithVat;
                }
                else return 0.0;
            }
        }

        /// <summary>
        /// Returns true when any selectable property in the current language either must be chosen
        /// or has no default value, and false for an empty list. The first property that matches
        /// ends the loop.
        /// </summary>
        public bool HasRequiredProps()
        {
            Product.SelectableProps.DynamicSql.ForCurrentLang = true;
            for (int i = 0; i < Product.SelectableProps.Count; i++)
            {
                if (Product.SelectableProps[i].MustChoose) return true;
                if (Product.SelectableProps[i].DefaultValue == null) return true;
            }
            return false;
        }

        private bool? _ConfigureNeeded = null;
        /// <summary>
        /// Cached on first read. A product that is not configurable never needs configuring. A
        /// configurable one needs it when a property demands a choice, or else when a required
        /// group has default components.
        /// </summary>
        public bool ConfigureNeeded
        {
            get
            {
                if (!_ConfigureNeeded.HasValue)
                {
                    if (IsConfigurable)
                    {
                        if (HasRequiredProps()) _ConfigureNeeded = true;
                        else
                        {
                            _ConfigureNeeded = HasRequiredComps();
                        }
                    }
                    else _ConfigureNeeded = false;
                }
                return _ConfigureNeeded.Value;
            }
        }

        /// <summary>
        /// Built once as a SelledWithProductCollection under the collection name
        /// "SelledProductdWith", with this instance as its owner.
        /// </summary>
        private SelectedProductCollection _SelledProductsWith = null;
        public SelectedProductCollection SelledProductsWith
        {
            get
            {
                if (_SelledProductsWith == null) _SelledProductsWith = new SelledWithProductCollection(_BusinessCore, "SelledProductdWith", this);
                return _SelledProductsWith;
            }
        }

        /// <summary>
        /// Gives the new component a primary key one above the largest key already in
        /// SelectedComponents. For example, keys 3 and 7 give 8, and an empty collection gives 1.
        /// Reading SelectedComponents first may copy in the defaults, whose keys then take part in
        /// the maximum.
        /// </summary>
        public SelectedComponent AddNewSelectedComponent(ComponentOfProduct Component, ComponentGroupForProduct ProductGroup)
        {
            int maxIDParts = 0;
            for (int i = 0; i < SelectedComponents.Count; i++)
            {
                if (((BaseBusinessObject)SelectedComponents[i]).PrimaryKey > maxIDParts) maxIDParts = ((BaseBusinessObject)SelectedComponents[i]).PrimaryKey;
            }
            // The new component is added to the live selection only. DefaultComponents is left
            // unchanged.
            SelectedComponent newSelComp = new SelectedComponent(_BusinessCore, Component, maxIDParts + 1, ProductGroup);
            SelectedComponents.Add(newSelComp);
            return newSelComp;
        }

        /// <summary>
        /// The current-language filter is set again on every read, not only when the collection is
        /// created.
        /// </summary>
        public SelectedComponentCollection DefaultComponentsInGroups
        {
            get
            {
                if (_DefaultComponentsInGroups == null) _DefaultComponentsInGroups = new DefaultSelectedGroupComponentCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                _DefaultComponentsInGroups.DynamicSql.ForCurrentLang = true;
                return _DefaultComponentsInGroups;
            }
        }

        /// <summary>
        /// Inside a SelectedProductCollection, this collection is tied to the parent's batch
        /// sub-query and to this item's CollectionIndex, so the defaults of every listed product
        /// come from one query. Standing alone, it loads only its own rows.
        /// </summary>
        private DefaultComponentForAssemblyCollection _DefaultCompsInGroups = null;
        public DefaultComponentForAssemblyCollection DefaultCompsInGroups
        {
            get
            {
                if (_DefaultCompsInGroups == null)
                {
                    _DefaultCompsInGroups = new DefaultComponentForAssemblyCollection(_BusinessCore, "DefaultComponentsInGroups", this);
                    if (ParentCollection is SelectedProductCollection)
                    {
                        SubQueryPageCollection psqc = (ParentCollection as SelectedProductCollection).GetDefaultComponentsInGroups();
                        _DefaultCompsInGroups.ParentSubQueryCollection = psqc;
						_DefaultCompsInGroups.ParentSubQueryItemIndex = CollectionIndex;
					}
                    _DefaultCompsInGroups.DynamicSql.ForCurrentLang = true;
                }
                return _DefaultCompsInGroups;
            }
        }


        /// <summary>
        /// Built once and filled by hand. The group defaults come first, keyed 0, 1, 2 and so on.
        /// They are followed by the product's group-part components, whose keys continue after them
        /// and whose group is null.
        /// </summary>
        public SelectedComponentCollection DefaultComponents
        {
            get
            {
                if (_DefaultComponents == null)
                {
                    _DefaultComponents = new SelectedComponentCollection(_BusinessCore, "DefaultComps", this);
                    _DefaultComponents.ManuallyFilled = true;
                    SelectedComponent selComp;
                    for (int i = 0; i < DefaultCompsInGroups.Count; i++)
                    {
                        selComp = new SelectedComponent(_BusinessCore, DefaultCompsInGroups[i].ComponentOfProduct, i, DefaultCompsInGroups[i].ComponentGroupForProduct);
                        selComp.Count = selComp.ComponentOfProduct.Amount;
                        // int.MinValue marks an unset amount, so the count falls back in order:
                        // the component's own amount, then the group's default amount, then the
                        // product's piece amount, and finally 1. For example, with the component
                        // amount unset and group default 2, the count becomes 2.
                        if (selComp.Count == int.MinValue) selComp.Count = DefaultCompsInGroups[i].ComponentGroupForProduct.DefaultAmount;
                        if (selComp.Count == int.MinValue) selComp.Count = selComp.ComponentOfProduct.Product.PieceAmount;
                        if (selComp.Count == int.MinValue) selComp.Count = 1;
                        _DefaultComponents.Add(selComp);
                    }

                    BasicCollection partComps;
                    // In a collection, the group parts come from the parent's batch query for this
                    // CollectionIndex. Standing alone, an IsGroupPart = 1 condition is added to
                    // the product's ComponentOfProducts view filter before the view is taken.
                    if (ParentCollection is SelectedProductCollection)
                    {
                        partComps = _Product.ComponentOfProducts.GetViewForCurrentLangauage();
                        partComps.ParentSubQueryCollection = (ParentCollection as SelectedProductCollection).GetPartsOfGroup();
						(partComps as ComponentOfProductCollection).ParentSubQueryItemIndex = CollectionIndex;
					}
                    else
                    {
                        DynSql.WhereFilterValue valExpr = _Product.ComponentOfProducts.ViewFilter.FilterRoot.AddFilterValue(_BusinessCore.Config.GetConstraint("IsGroupPart"));
                        valExpr.Value = "1";
                        valExpr.CompareOperator = DynSql.EnumCompareOperator.EQUAL;

                        partComps = _Product.ComponentOfProducts.GetViewForCurrentLangauage();
                    }

                    // Offsets the part keys past the defaults. For example, with 3 defaults keyed
                    // 0 to 2, the parts get keys 3, 4 and so on.
                    int startCount = _DefaultComponents.Count;
                    for (int i = 0; i < partComps.Count; i++)
                        _DefaultComponents.Add(new SelectedComponent(_BusinessCore, (ComponentOfProduct)partComps[i], startCount + i, null));
                }
                // ManuallyFilled is set again on every read, so the collection keeps being treated
                // as filled by hand even after the first build.
                _DefaultComponents.ManuallyFilled = true;
                return _DefaultComponents;
            }
        }

        /// <summary>
        /// Handler for PricesForProduct. Outside a SelectedProductCollection it leaves
        /// priceCollection untouched. Inside one, it takes this item's price rows for the requested
        /// currency from the parent's batch query. If there are none, it tries each other important
        /// currency until one has rows. When the 30-day minimum selling price is enabled, it then
        /// appends the lowest historic price.
        /// </summary>
        public void OnGetPriceCollection(ref PriceBasicCollection priceCollection, Currency inCurrency)
        {
            if (ParentCollection is SelectedProductCollection)
            {
                try
                {
                    SubQueryPageCollection queryColl = (ParentCollection as SelectedProductCollection).GetPrices(inCurrency);
					// IsRead is captured before FindValuesByID, which opens the query. The opening
					// time is therefore logged only by the first item that triggers the read.
					bool opening = !queryColl.IsRead;
                    priceCollection = (PriceBasicCollection)queryColl.FindValuesByID(CollectionIndex, "intIDProduct");
					if (opening)
					{
						(ParentCollection as SelectedProductCollection).AddSubQueryTime(String.Format("PriceCollection[{0}]", inCurrency.IDCurrency), queryColl.OpeningTime);
					}
                    // This fallback keeps the product priced when no price exists in the requested
                    // currency. Skipping the requested currency avoids reading the same empty
                    // query twice.
                    if (priceCollection.Count == 0)
                    {

                        CurrencyCollection importantCurrencies = _BusinessCore.PriceModule.GetImportantCurrencies();
                        if (importantCurrencies != null)
                        {
                            for (int k = 0; k < importantCurrencies.Count; k++)
                            {
                                Currency impCurr = importantCurrencies[k];
                                if (impCurr.IDCurrency != inCurrency.IDCurrency)
                                {
                                    SubQueryPageCollection queryColl2 = (ParentCollection as SelectedProductCollection).GetPrices(impCurr);
									bool opening2 = !queryColl2.IsRead;
									// priceCollection is replaced on each attempt. If every
									// currency is empty, the handler ends with the last attempt's
									// empty collection.
									priceCollection = (PriceBasicCollection)queryColl2.FindValuesByID(CollectionIndex, "intIDProduct");
									if (opening2)
										(ParentCollection as SelectedProductCollection).AddSubQueryTime(String.Format("PriceCollection[{0}]", impCurr.IDCurrency), queryColl2.OpeningTime);
									if (priceCollection.Count > 0)
                                    {
                                        break;
                                    }
                                }

                            }
                        }
                    }

                    // The historic minimum is appended to whichever collection was kept, including
                    // one taken from a fallback currency.
                    if (_BusinessCore.PriceModule.CanUseMinSellingPriceIn30DaysAsCataloguePrice() == true)
                    {
                        SubQueryPageCollection queryColl2 = (ParentCollection as SelectedProductCollection).GetMinPricesFromHistory(inCurrency);
						bool openingHistory = !queryColl2.IsRead;
						PriceBasicCollection historicPriceColl = (PriceBasicCollection)queryColl2.FindValuesByID(CollectionIndex, "intIDProduct");
						if (openingHistory)
							(ParentCollection as SelectedProductCollection).AddSubQueryTime("PriceCollection[Historic]", queryColl2.OpeningTime);
						if (historicPriceColl.Count > 0)
                        {
                            ConstraintDef checkConstraintDef = _BusinessCore.Config.GetConstraint("IDVatCountry");
                            // Looks for the historic price matching the active VAT country in the
                            // requested currency, then in the default currency. If neither exists,
                            // nothing is added.
                            Price minHistoricPrice = historicPriceColl.FindPriceByConstraint(checkConstraintDef, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, inCurrency);
                            if (minHistoricPrice == null)
                            {
                                minHistoricPrice = historicPriceColl.FindPriceByConstraint(checkConstraintDef, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, _BusinessCore.PriceModule.DefaultCurrency);
                            }
                            if (minHistoricPrice != null)
                            {
                                priceCollection.Add(minHistoricPrice);
                            }
                        }
                    }
                }
                catch (Exception E)
                {
                    // The error is recorded on the business core and then rethrown with its stack
                    // intact, so callers still see the failure.
                    _BusinessCore.SetLastError(E);
                    throw;
                }
            }
        }

        /// <summary>
        /// Async version of the handler, used by PrecalculatePriceAsync. It runs the currency
        /// lookup with fallback enabled and then the same historic-minimum step. The historic step
        /// is skipped when the lookup returned null, which happens only outside a
        /// SelectedProductCollection.
        /// </summary>
        public async Task<PriceBasicCollection> GetPriceCollectionAsync(Currency inCurrency)
        {
            PriceBasicCollection priceCollection = await GetPriceCollectionAsync(inCurrency, true);
            if (priceCollection != null && _BusinessCore.PriceModule.CanUseMinSellingPriceIn30DaysAsCataloguePrice() == true)
            {
                SubQueryPageCollection queryColl2 = (ParentCollection as SelectedProductCollection).GetMinPricesFromHistory(inCurrency);
                PriceBasicCollection historicPriceColl = (PriceBasicCollection)await queryColl2.FindValuesByIDAsync(CollectionIndex, "intIDProduct");
                if (historicPriceColl.Count > 0)
                {
                    ConstraintDef checkConstraintDef = _BusinessCore.Config.GetConstraint("IDVatCountry");
                    Price minHistoricPrice = historicPriceColl.FindPriceByConstraint(checkConstraintDef, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, inCurrency);
                    if (minHistoricPrice == null)
                    {
                        minHistoricPrice = historicPriceColl.FindPriceByConstraint(checkConstraintDef, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, _BusinessCore.PriceModule.DefaultCurrency);
                    }
                    if (minHistoricPrice != null)
                    {
                        priceCollection.Add(minHistoricPrice);
                    }
                }
            }
            return priceCollection;
        }
        /// <summary>
        /// Looks up one currency and, when searchImportantCurrencies is true, recurses with it
        /// false for each other important currency. The fallback is therefore one level deep. It
        /// returns null outside a collection. The opening time is logged under the single label
        /// "PriceCollection", without the currency ID the synchronous handler adds.
        /// </summary>
        private async Task<PriceBasicCollection> GetPriceCollectionAsync(Currency inCurrency, bool searchImportantCurrencies)
        {
            if (ParentCollection is SelectedProductCollection)
            {
                try
                {
                    SubQueryPageCollection queryColl = (ParentCollection as SelectedProductCollection).GetPrices(inCurrency);
                    bool opening = !queryColl.IsRead;
                    PriceBasicCollection priceCollection = (PriceBasicCollection)await queryColl.FindValuesByIDAsync(CollectionIndex, "intIDProduct");
                    if (opening)
                    {
                        (ParentCollection as SelectedProductCollection).AddSubQueryTime("PriceCollection", queryColl.OpeningTime);
                    }
                    if (searchImportantCurrencies && priceCollection.Count == 0)
                    {
                        CurrencyCollection importantCurrencies = _BusinessCore.PriceModule.GetImportantCurrencies();
                        if (importantCurrencies != null)
                        {
                            for (int i = 0; i < importantCurrencies.Count; i++)
                            {
                                Currency impCurr = importantCurrencies[i];
                                if (impCurr.IDCurrency != inCurrency.IDCurrency)
                                {
                                    priceCollection = await GetPriceCollectionAsync(impCurr, false);
                                    if (priceCollection.Count > 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    return priceCollection;
                }
                catch (Exception E)
                {
                    _BusinessCore.SetLastError(E);
                    throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the live selection of components. For assemblies whose defaults are waiting to
        /// be copied, the getter first replaces the selection's contents with the default
        /// components.
        /// </summary>
        public SelectedComponentCollection SelectedComponents
        {
            get
            {
                // A parent collection with WithDefaultProps asks for the defaults again on every
                // read. The request has no effect once they are loaded, because
                // AssignDefaultComponentsAsSelected checks _DefaultCompsLoaded.
                if ((_ParentCollection is SelectedProductCollection) &&
                    (_ParentCollection as SelectedProductCollection).WithDefaultProps
                    )
                {
                    AssignDefaultComponentsAsSelected();
                }

                if (_SelectedComponents == null)
                {
                    _SelectedComponents = new SelectedComponentCollection(_BusinessCore, "SelectedComponents");
                    _SelectedComponents.ParentObject = this;
                    _SelectedComponents.ManuallyFilled = true;
                }
                // Only ASSEMBLY and CONFIGURABLEASSEMBLY products get the defaults copied. For
                // other types _AssignDefaultComps stays true, so UseDefaultComps keeps reporting
                // defaults in use.
                if (_AssignDefaultComps && ProductIsAssembly())
                {
                    // Clearing first means any components added earlier are discarded when the
                    // defaults are applied.
                    _SelectedComponents.Clear();
                    for (int i = 0; i < DefaultComponents.Count; i++)
                    {
                        _SelectedComponents.Add(DefaultComponents[i]);
                        ((SelectedComponent)DefaultComponents[i]).Count = _DefaultComponents[i].Count;
                        ((SelectedComponent)_SelectedComponents[i]).SelectedProduct = this;
                    }
                    // Swapping the flags here means the defaults are copied at most once, until
                    // PrepareForConfiguration clears both flags and a later call asks for them
                    // again.
                    _AssignDefaultComps = false;
                    _DefaultCompsLoaded = true;
                }
                return _SelectedComponents;
            }
        }

        /// <summary>
        /// Appends the default components whose group ID matches the given group, creating the
        /// selection if needed. It neither clears the selection nor checks for duplicates, so
        /// calling it twice for one group adds those components twice. It leaves both
        /// default-component flags unchanged.
        /// </summary>
        public void AssignDefaultComponentsFromGroup(ComponentGroup componentGroup){
			if(_SelectedComponents == null) {
				_SelectedComponents = new SelectedComponentCollection(_BusinessCore, "SelectedComponents");
				_SelectedComponents.ParentObject = this;
				_SelectedComponents.ManuallyFilled = true;
			}
			for (int i = 0; i < DefaultComponents.Count; i++) {
				SelectedComponent selComp= (SelectedComponent)DefaultComponents[i];
				if (selComp.ComponentGroupForProduct != null && selComp.ComponentGroupForProduct.IDComponentGroup == componentGroup.IDComponentGroup) {
					_SelectedComponents.Add(selComp);
                    selComp.Count = _DefaultComponents[i].Count;
                    selComp.SelectedProduct = this;
				}
			}		
		}
		
        /// <summary>
        /// This only asks for the copy; SelectedComponents performs it on its next read. After the
        /// defaults are loaded the call does nothing.
        /// </summary>
        public void AssignDefaultComponentsAsSelected()
        {
            if (!_DefaultCompsLoaded) _AssignDefaultComps = true;
        }

        /// <summary>
        /// Clearing both flags stops SelectedComponents from overwriting manual choices. It also
        /// makes UseDefaultComps false, so every later RecalculatePrice computes prices instead of
        /// reading a cache.
        /// </summary>
        public void PrepareForConfiguration()
        {
            _DefaultCompsLoaded = false;
            _AssignDefaultComps = false;
        }

        /// <summary>
        /// Each price getter from here on first calls RecalculatePrice(true), which loads or
        /// computes _PriceValues, and then returns one stored field.
        /// </summary>
        public double UnitPriceWithoutProps
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UnitPriceWithoutProps;
            }
        }

        public double UnitPriceWithoutPropsWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UnitPriceWithoutPropsWithVat;
            }
        }

        public bool IsAdjustedUnitPriceWithoutProps
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithoutProps;
            }
        }

        public bool IsAdjustedUnitPriceWithoutPropsWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithoutPropsWithVat;
            }
        }

        public double UnitPrice
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UnitPrice;
            }
        }

        public double UnitPriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UnitPriceWithVat;
            }
        }

        public bool IsAdjustedUnitPrice
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPrice;
            }
        }

        public bool IsAdjustedUnitPriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedUnitPriceWithVat;
            }
        }

        /// <summary>
        /// The unit price is rounded with the module's round type and the active currency's product
        /// rounding step, unless the calculation marked it as adjusted. An adjusted value is
        /// returned as it is.
        /// </summary>
        public double RoundedUnitPrice
        {
            get
            {
                RecalculatePrice(true);
                if (!_PriceValues.IsAdjustedUnitPrice) return CalcPrice.RoundValueEx(_PriceValues.UnitPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return _PriceValues.UnitPrice;
            }
        }

        public double RoundedUnitPriceWithVat
        {
            get
            {
                RecalculatePrice(true);
                if (!_PriceValues.IsAdjustedUnitPriceWithVat) return CalcPrice.RoundValueEx(_PriceValues.UnitPriceWithVat, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return _PriceValues.UnitPriceWithVat;
            }
        }

        /// <summary>
        /// When set, DoCalculatePrice turns on Prices logging the first time it runs.
        /// RecalculatePrice also keeps computing while Prices.CalcLog is still null.
        /// </summary>
        public bool PriceCalcLogEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the log stored with the current PriceValues. Values read from the final-price
        /// tables are built without a log, so this is null for them.
        /// </summary>
        public CalcLog PriceCalcLog
        {
            get
            {
                if (_PriceValues.CalcLog != null) return _PriceValues.CalcLog;
                else return null;
            }
        }

        /// <summary>
        /// _calculationLogged keeps logging from being switched on more than once.
        /// _finalPartPriceSavedToDB is set by the part-price saves and allows a full-price write
        /// outside precalculation. _finalPriceSavedToDB is set only by the async full-price save.
        /// </summary>
        bool _calculationLogged = false;
		bool _finalPartPriceSavedToDB = false;
		bool _finalPriceSavedToDB = false;
		/// <summary>
		/// Does nothing unless IsRecalculatingRequired is true. The OR chain is evaluated left to
		/// right. The full-price cache is tried only when defaults and default props are in use,
		/// and the part-price cache only after a full-price hit. Because SupportedCache is tested
		/// after both loads, SupportedCache false still runs the loads and then overwrites their
		/// results with a new calculation.
		/// </summary>
		public override void RecalculatePrice(bool SupportedCache)
        {
            if (IsRecalculatingRequired())
            {
                // A full-price hit followed by a part-price miss still recomputes both sets of
                // values, so the two sets always come from one source.
                if (!UseDefaultComps() || !UseDefaultProps()
                    || !LoadPricesFromCache()
                    || !LoadPartPricesFromCache()
                    || SupportedCache == false
                    || (PriceCalcLogEnabled&&Prices.CalcLog==null)
                    )
                {
                    try
                    {
                        DoCalculatePrice();
                        SavePartPricesToCache(_PartPriceValues);
                        SavePricesToCache(_PriceValues);
                    }
                    catch (Exception E)
                    {
                        _BusinessCore.SetLastError(E);
                        throw;
                    }
                }
                // Runs after a cache hit and after a calculation alike. It records which VAT
                // country and currency the stored values belong to.
                _PricesLoaded = true;
                _IDCountry = this._BusinessCore.PriceModule.ActiveVatCountry.IDCountry;
                _IDCurrency = this._BusinessCore.PriceModule.ActiveCurrency.IDCurrency;
            }
        }

        private void DoCalculatePrice()
        {
            DoCalculatePrice(null);
        }


        /// <summary>
        /// Computes the prices through PricesForProduct, optionally seeded with price rows loaded
        /// earlier. It copies the results into _PartPriceValues and _PriceValues, reloads the
        /// applied discounts and fills in the five extra-pay amounts. The copying runs only when
        /// the calculation did not throw.
        /// </summary>
        private void DoCalculatePrice(PriceBasicCollection preloadedPrices)
        {
            if (PriceCalcLogEnabled&&!_calculationLogged)
            {
                Prices.LoggingEnabled = true;
                _calculationLogged = true;
            }
            // A merchant in preview mode is temporarily switched to the anonymous account, so
            // previewed prices match what an anonymous shopper sees. The finally block puts the
            // saved account back even when the calculation throws.
            Account savedAccount = _BusinessCore.UserSession.UserAccount;
            if (_BusinessCore.UserSession.UserAccount.IsMerchant && _BusinessCore.PreviewMode)
                _BusinessCore.UserSession.UserAccount = _BusinessCore.GetAnonymousAccount();
            try
            {
                bool existsException = false;
                Exception ex = null;
                // Clears or sets the preloaded prices on every call. A null from the synchronous
                // path removes rows that an earlier precalculation left behind.
                Prices.SetPreloadedPrices(preloadedPrices);
                try
                {
                    Prices.CalcPrice(_BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.ActiveVatCountry);
                }
                catch (Quaretix.InShop.Misc.Exceptions.EdbItmNotExists e)
                {
                    existsException = true;
                    ex = e;
                }
                if (existsException)
                    throw ex;
            }
            finally
            {
                _BusinessCore.UserSession.UserAccount = savedAccount;
                // Also runs in the finally block, after errors. When either computed unit price
                // with VAT is zero, it writes a diagnostic to the database log: the product ID,
                // the number of prices, and the base price found for the active currency and
                // default price list. The preloaded count is put in front when present.
                if (this.Prices != null && this.Prices.UnitPriceWithProps != null && this.Prices.UnitPriceWithoutProps != null
                    && (this.Prices.UnitPriceWithProps.ValueWithVat == 0 || this.Prices.UnitPriceWithoutProps.ValueWithVat == 0))
                {
                    Price endPrice = this.Prices.AllPrices.FindBasePrice(IDProduct, this._BusinessCore.PriceModule.ActiveCurrency.IDCurrency, this._BusinessCore.PriceModule.IDDefaultPriceList, 0);
                    string s = string.Empty;
                    if (endPrice != null)
                        s = string.Format("Prices.AllPrices.Count={0}, IDCurrency={1}, PriceModule.IDDefaultPriceList={2}, EndPrice.Value={3}, EndPrice.ValueWithVat={4}, EndPrice.IDCurrency={5}", Prices.AllPrices.Count, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, 
                            _BusinessCore.PriceModule.IDDefaultPriceList, endPrice.Value, endPrice.ValueWithVat, endPrice.IDCurrency);
                    else
                        s = string.Format("Prices.AllPrices.Count={0}, IDCurrency={1}, PriceModule.IDDefaultPriceList={2}, EndPrice not found", Prices.AllPrices.Count, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency,
                            _BusinessCore.PriceModule.IDDefaultPriceList);
                    if (preloadedPrices != null)
                    {
                        s = string.Format("PreloadedPrices.Count={0}, ", preloadedPrices.Count) + s;
                    }
                    _BusinessCore.LogToDB(string.Format("ZERO PRICE for IDProduct: {0}", IDProduct), s);
                }
            }
            // IDInitCurrency is written only when the initial price carries a currency. Otherwise
            // the value from an earlier calculation or load is kept.
            if (Prices.InitPrice != null && Prices.InitPrice.Currency != null) _PartPriceValues.IDInitCurrency = Prices.InitPrice.Currency.IDCurrency;
            _PartPriceValues.AmountPartBasePrice = Prices.AmountPartBasePrice.Value;
            _PartPriceValues.AmountPartBasePriceWithVat = Prices.AmountPartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedAmountPartBasePrice = Prices.AmountPartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedAmountPartBasePriceWithVat = Prices.AmountPartBasePrice.IsAdjustedValueWithVat;
            _PartPriceValues.PartBasePrice = Prices.PartBasePrice.Value;
            _PartPriceValues.PartBasePriceWithVat = Prices.PartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedPartBasePrice = Prices.PartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedPartBasePriceWithVat = Prices.PartBasePrice.IsAdjustedValueWithVat;
            _PartPriceValues.UnitPartBasePrice = Prices.UnitPartBasePrice.Value;
            _PartPriceValues.UnitPartBasePriceWithVat = Prices.UnitPartBasePrice.ValueWithVat;
            _PartPriceValues.IsAdjustedUnitPartBasePrice = Prices.UnitPartBasePrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedUnitPartBasePriceWithVat = Prices.UnitPartBasePrice.IsAdjustedValueWithVat;

            _PartPriceValues.CataloguePrice = Prices.CatPrice.Value;
            _PartPriceValues.CataloguePriceWithVat = Prices.CatPrice.ValueWithVat;
            _PartPriceValues.IsAdjustedCataloguePrice = Prices.CatPrice.IsAdjustedValue;
            _PartPriceValues.IsAdjustedCataloguePriceWithVat = Prices.CatPrice.IsAdjustedValueWithVat;

            _PartPriceValues.CataloguePriceByHistory = Prices.CatPriceByHistory;
            _PartPriceValues.CataloguePriceValidSince = Prices.CatPriceValidSince;

            _PartPriceValues.PriceValidTo = Prices.UnitPartBasePrice.ValidTo;

            if (Prices.InitPrice != null && Prices.InitPrice.Currency != null) _PriceValues.IDInitCurrency = Prices.InitPrice.Currency.IDCurrency;

            _PriceValues.UnitPrice = Prices.UnitPriceWithProps.Value;
            _PriceValues.UnitPriceWithVat = Prices.UnitPriceWithProps.ValueWithVat;
            _PriceValues.IsAdjustedUnitPrice = Prices.UnitPriceWithProps.IsAdjustedValue;
            _PriceValues.IsAdjustedUnitPriceWithVat = Prices.UnitPriceWithProps.IsAdjustedValueWithVat;

            _PriceValues.UnitPriceWithoutProps = Prices.UnitPriceWithoutProps.Value;
            _PriceValues.UnitPriceWithoutPropsWithVat = Prices.UnitPriceWithoutProps.ValueWithVat;
            _PriceValues.IsAdjustedUnitPriceWithoutProps = Prices.UnitPriceWithoutProps.IsAdjustedValue;
            _PriceValues.IsAdjustedUnitPriceWithoutPropsWithVat = Prices.UnitPriceWithoutProps.IsAdjustedValueWithVat;

            _PriceValues.PackingPrice = Prices.PackingPrice.Value;
            _PriceValues.PackingPriceWithVat = Prices.PackingPrice.ValueWithVat;
            _PriceValues.IsAdjustedPackingPrice = Prices.PackingPrice.IsAdjustedValue;
            _PriceValues.IsAdjustedPackingPriceWithVat = Prices.PackingPrice.IsAdjustedValueWithVat;

            _PriceValues.PriceValidTo = Prices.UnitPriceWithProps.ValidTo;
            _PriceValues.CalcLog = Prices.CalcLog;

            // The applied-discount collection is created once and reloaded from each new
            // calculation's discounts.
            if (_AppliedDiscounts == null) _AppliedDiscounts = new AppliedDiscountCollection(_BusinessCore, "AppliedDiscounts", this);
            _AppliedDiscounts.LoadDiscounts(Prices.CalcDiscounts);

            // With no extra pays, all ten amounts are set to zero. Without that, values from an
            // earlier calculation would survive.
            ExtraPay = Prices.GetExtraPay();

            if (ExtraPay.Count > 0)
            {
                RecalculatePay(EnumDiscountType.EXTRAPAY_1, out _PriceValues.SettlingExtraPay, out _PriceValues.SettlingExtraPayWithVat);
                RecalculatePay(EnumDiscountType.EXTRAPAY_2, out _PriceValues.AuthorExtraPay, out _PriceValues.AuthorExtraPayWithVat);
                RecalculatePay(EnumDiscountType.EXTRAPAY_3, out _PriceValues.UserExtraPay1, out _PriceValues.UserExtraPay1WithVat);
                RecalculatePay(EnumDiscountType.EXTRAPAY_4, out _PriceValues.UserExtraPay2, out _PriceValues.UserExtraPay2WithVat);
                RecalculatePay(EnumDiscountType.EXTRAPAY_5, out _PriceValues.UserExtraPay3, out _PriceValues.UserExtraPay3WithVat);
            }
            else
            {
                _PriceValues.SettlingExtraPay = 0;
                _PriceValues.SettlingExtraPayWithVat = 0;
                _PriceValues.AuthorExtraPay = 0;
                _PriceValues.AuthorExtraPayWithVat = 0;
                _PriceValues.UserExtraPay1 = 0;
                _PriceValues.UserExtraPay1WithVat = 0;
                _PriceValues.UserExtraPay2 = 0;
                _PriceValues.UserExtraPay2WithVat = 0;
                _PriceValues.UserExtraPay3 = 0;
                _PriceValues.UserExtraPay3WithVat = 0;
            }

        }

        /// <summary>
        /// A snapshot of the final prices for one currency, VAT country and count. It is kept in
        /// the session cache, in _cachedPrices in feed mode, and in the final-price table, and the
        /// reader constructor builds it back from that table.
        /// </summary>
        internal class PriceValues
        {
            public double ForCount;
            public int IDInitCurrency;

            public double UnitPrice;
            public double UnitPriceWithVat;
            public double UnitPriceWithoutProps;
            public double UnitPriceWithoutPropsWithVat;
            public bool IsAdjustedUnitPrice;
            public bool IsAdjustedUnitPriceWithVat;
            public bool IsAdjustedUnitPriceWithoutProps;
            public bool IsAdjustedUnitPriceWithoutPropsWithVat;

            public double PackingPrice;
            public double PackingPriceWithVat;
            public bool IsAdjustedPackingPrice;
            public bool IsAdjustedPackingPriceWithVat;

            public double SettlingExtraPay;
            public double AuthorExtraPay;
            public double UserExtraPay1;
            public double UserExtraPay2;
            public double UserExtraPay3;
            public double SettlingExtraPayWithVat;
            public double AuthorExtraPayWithVat;
            public double UserExtraPay1WithVat;
            public double UserExtraPay2WithVat;
            public double UserExtraPay3WithVat;
            /// <summary>
            /// CreatedOn is stamped when the object is built, and the reader constructor replaces
            /// it with the stored value.
            /// </summary>
            public DateTime CreatedOn = DateTime.Now;
            public DateTime PriceValidTo = DBEngine.DATETIME_NULL_VALUE;

            public CalcLog CalcLog;

            public PriceValues()
            {
            }

            /// <summary>
            /// Reads one row from the final-price procedure by column name. Convert throws on a
            /// DBNull in any required column, and the indexer throws when a column is missing. Only
            /// datValidTo is optional: a null or DBNull, or any error while reading it, leaves the
            /// default PriceValidTo.
            /// </summary>
            public PriceValues(DbDataReader reader)
            {
                this.ForCount = Convert.ToDouble(reader["numCount"]);
                this.UnitPrice = Convert.ToDouble(reader["numUnitPrice"]);
                this.UnitPriceWithVat = Convert.ToDouble(reader["numUnitPriceWithVat"]);
                this.IsAdjustedUnitPrice = Convert.ToBoolean(reader["bitIsAdjustedUnitPrice"]);
                this.IsAdjustedUnitPriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedUnitPriceWithVat"]);
                this.UnitPriceWithoutProps = Convert.ToDouble(reader["numUnitPriceWithoutProps"]);
                this.UnitPriceWithoutPropsWithVat = Convert.ToDouble(reader["numUnitPriceWithoutPropsWithVat"]);
                this.IsAdjustedUnitPriceWithoutProps = Convert.ToBoolean(reader["bitIsAdjustedUnitPriceWithoutProps"]);
                this.IsAdjustedUnitPriceWithoutPropsWithVat = Convert.ToBoolean(reader["bitIsAdjustedUnitPriceWithoutPropsWithVat"]);

                this.PackingPrice = Convert.ToDouble(reader["numPackingPrice"]);
                this.PackingPriceWithVat = Convert.ToDouble(reader["numPackingPriceWithVat"]);
                this.IsAdjustedPackingPrice = Convert.ToBoolean(reader["bitIsAdjustedPackingPrice"]);
                this.IsAdjustedPackingPriceWithVat = Convert.ToBoolean(reader["bitIsAdjustedPackingPriceWithVat"]);

                this.SettlingExtraPay = Convert.ToDouble(reader["numSettlingExtraPay"]);
                this.AuthorExtraPay = Convert.ToDouble(reader["numAuthorExtraPay"]);
                this.UserExtraPay1 = Convert.ToDouble(reader["numUserExtraPay1"]);
                this.UserExtraPay2 = Convert.ToDouble(reader["numUserExtraPay2"]);
                this.UserExtraPay3 = Convert.ToDouble(reader["numUserExtrapay3"]);

                this.SettlingExtraPayWithVat = Convert.ToDouble(reader["numSettlingExtraPayWithVat"]);
                this.AuthorExtraPayWithVat = Convert.ToDouble(reader["numAuthorExtraPayWithVat"]);
                this.UserExtraPay1WithVat = Convert.ToDouble(reader["numUserExtraPay1WithVat"]);
                this.UserExtraPay2WithVat = Convert.ToDouble(reader["numUserExtraPay2WithVat"]);
                this.UserExtraPay3WithVat = Convert.ToDouble(reader["numUserExtrapay3WithVat"]);
                this.IDInitCurrency = Convert.ToInt32(reader["intIDInitCurrency"]);
                this.CreatedOn = Convert.ToDateTime(reader["datCreatedOn"]);
                try
                {
                    Object validTo = reader["datValidTo"];
                    if (validTo != null && validTo != DBNull.Value) this.PriceValidTo = Convert.ToDateTime(validTo);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Expired only when a validity end is set above DateTime.MinValue and already in the
            /// past. For example, a value that ended an hour ago is expired, while
            /// DateTime.MinValue never expires.
            /// </summary>
            internal bool Expired()
            {
                if (PriceValidTo > DateTime.MinValue && PriceValidTo < DateTime.Now) return true;
                else return false;
            }
        }

        /// <summary>
        /// Starts out all zeros. It is replaced as a whole by each calculation and by each
        /// successful cache or database load.
        /// </summary>
        private PriceValues _PriceValues = new PriceValues();

        private PartPriceValues _cachedPartPrices = null;

        /// <summary>
        /// Used only in XmlFeedMode, where prices are kept on the instance instead of in the shared
        /// cache.
        /// </summary>
        private PriceValues _cachedPrices = null;
        private void SavePricesToCache(PriceValues Data)
        {
            SavePricesToCache(Data, true);
        }

        /// <summary>
        /// Skipped entirely soon after a cache clear, unless prices are being precalculated. For a
        /// configurable-price product, saving happens only while the defaults are in use, so a
        /// price for a custom configuration is never stored. In feed mode the values stay on the
        /// instance. Otherwise they go to the session cache for 20 minutes.
        /// </summary>
        private void SavePricesToCache(PriceValues Data, bool inDBToo)
        {
            // Ulozime odhadnutu cenu jen pokud je korektni uz vychozi konfigurace
            bool doSave = false;
            if (_BusinessCore.IsCacheClearedRecently && !_BusinessCore.PriceModule.PrecalculatingPrices) return;
            if (IsConfigurablePrice)
            {
                if (_DefaultCompsLoaded || _AssignDefaultComps)
                {
                    if (_BusinessCore.XmlFeedMode)
                    {
                        _cachedPrices = Data;
                    }
                    doSave = true;
                }
            }
            else
            {
                if (_BusinessCore.XmlFeedMode)
                {
                    _cachedPrices = Data;
                }
                doSave = true;
            }
            if (doSave)
            {
                if (!_BusinessCore.XmlFeedMode && !_BusinessCore.PriceModule.PrecalculatingPrices)
                {
                    string objType = "PRICEVALUES";
                    // The key combines the active currency ID, the VAT country ID and this.Count.
                    // For example, currency 2, country 5 and count 1 give
                    // "$$__PRICEVALUES_&_CURR_&_2_&_COUNTRY_5_&_AMOUNT_1". The product key and the
                    // session ID complete the entry.
                    string ownerType = string.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", objType, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, this.Count);
                    _BusinessCore.Cache.Add(objType, ownerType, this.Product.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDSession, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20.0));
                }
                //save to the datbase if needed
                if (inDBToo && _BusinessCore.PriceModule.CanUseFinalProductPrices && !_BusinessCore.PriceModule.SavingFinalProductPricesDisabled
                    && (_BusinessCore.PriceModule.PrecalculatingPrices || _finalPartPriceSavedToDB))
                {
                    // The database write requires inDBToo, final prices enabled and saving not
                    // disabled. It also requires either precalculation or an earlier successful
                    // part-price save by this instance, which is why RecalculatePrice saves part
                    // prices first.
                    if (doSave)
                        SaveFinalPricesToDB(Data);
                }
            }
        }

        /// <summary>
        /// Writes the full prices under the account's price-prototype account. The write happens
        /// when the current user is anonymous, or during precalculation when the prototype is
        /// anonymous or is the user's own account. Any database error switches off
        /// CanUseFinalProductPrices for the whole price module. Unlike the async version, it leaves
        /// _finalPriceSavedToDB unchanged.
        /// </summary>
        private void SaveFinalPricesToDB(PriceValues Data)
        {
            Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
            if (checkedAccount != null)
            {
                bool canSave = false;
                if (_BusinessCore.UserSession.UserAccount.IsAnonymous || (_BusinessCore.PriceModule.PrecalculatingPrices && checkedAccount.IsAnonymous))
                    canSave = true;
                else
                    canSave = _BusinessCore.PriceModule.PrecalculatingPrices && _BusinessCore.UserSession.UserAccount.IDAccount == checkedAccount.IDAccount;
                if (canSave)
                {
                    List<SqlParameter> sqlParameters = getFinalPricesSqlParameters(this.Product.PrimaryKey, checkedAccount.IDAccount, Data,this.Count);

                    try
                    {
                        _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "sp_save_FinalProductPrices", sqlParameters.ToArray());
                    }
                    catch (Exception)
                    {
                        _BusinessCore.PriceModule.CanUseFinalProductPrices = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules and effects as SaveFinalPricesToDB, except that it also sets
        /// _finalPriceSavedToDB to record whether the write succeeded.
        /// </summary>
        private async Task SaveFinalPricesToDBAsync(PriceValues Data)
        {
            Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
            if (checkedAccount != null)
            {
                bool canSave = false;
                if (_BusinessCore.UserSession.UserAccount.IsAnonymous || (_BusinessCore.PriceModule.PrecalculatingPrices && checkedAccount.IsAnonymous))
                    canSave = true;
                else
                    canSave = _BusinessCore.PriceModule.PrecalculatingPrices && _BusinessCore.UserSession.UserAccount.IDAccount == checkedAccount.IDAccount;
                if (canSave)
                {
                    List<SqlParameter> sqlParameters = getFinalPricesSqlParameters(this.Product.PrimaryKey, checkedAccount.IDAccount, Data, this.Count);
                    try
                    {
                        await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, "sp_save_FinalProductPrices", sqlParameters.ToArray());
                        _finalPriceSavedToDB = true;
                    }
                    catch (Exception)
                    {
                        _BusinessCore.PriceModule.CanUseFinalProductPrices = false;
                        _finalPriceSavedToDB = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the parameters for sp_save_FinalProductPrices. The key columns (product, VAT
        /// country, currency, price context, account, count) are followed by every PriceValues
        /// amount and adjusted flag.
        /// </summary>
        private List<SqlParameter> getFinalPricesSqlParameters(int IDProduct, int IDAccount, PriceValues Data, double count)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@intIDProduct", IDProduct));
            parameters.Add(new SqlParameter("@intIDCountry", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry));
            parameters.Add(new SqlParameter("@intIDCurrency", _BusinessCore.PriceModule.ActiveCurrency.IDCurrency));
            parameters.Add(new SqlParameter("@intIDPriceContext", _BusinessCore.PriceModule.IDPriceContext));
            parameters.Add(new SqlParameter("@intIDAccount", IDAccount));
            parameters.Add(new SqlParameter("@numCount", count));
            parameters.Add(new SqlParameter("@intIDInitCurrency", Data.IDInitCurrency));
            parameters.Add(new SqlParameter("@numUnitPrice", Data.UnitPrice));
            parameters.Add(new SqlParameter("@numUnitPriceWithVat", Data.UnitPriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPrice", Data.IsAdjustedUnitPrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPriceWithVat", Data.IsAdjustedUnitPriceWithVat));
            parameters.Add(new SqlParameter("@numUnitPriceWithoutProps", Data.UnitPriceWithoutProps));
            parameters.Add(new SqlParameter("@numUnitPriceWithoutPropsWithVat", Data.UnitPriceWithoutPropsWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPriceWithoutProps", Data.IsAdjustedUnitPriceWithoutProps));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPriceWithoutPropsWithVat", Data.IsAdjustedUnitPriceWithoutPropsWithVat));

            parameters.Add(new SqlParameter("@numPackingPrice", Data.PackingPrice));
            parameters.Add(new SqlParameter("@numPackingPriceWithVat", Data.PackingPriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedPackingPrice", Data.IsAdjustedPackingPrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedPackingPriceWithVat", Data.IsAdjustedPackingPriceWithVat));

            parameters.Add(new SqlParameter("@numSettlingExtraPay", Data.SettlingExtraPay));
            parameters.Add(new SqlParameter("@numAuthorExtraPay", Data.AuthorExtraPay));
            parameters.Add(new SqlParameter("@numUserExtraPay1", Data.UserExtraPay1));
            parameters.Add(new SqlParameter("@numUserExtraPay2", Data.UserExtraPay2));
            parameters.Add(new SqlParameter("@numUserExtraPay3", Data.UserExtraPay3));

            parameters.Add(new SqlParameter("@numSettlingExtraPayWithVat", Data.SettlingExtraPayWithVat));
            parameters.Add(new SqlParameter("@numAuthorExtraPayWithVat", Data.AuthorExtraPayWithVat));
            parameters.Add(new SqlParameter("@numUserExtraPay1WithVat", Data.UserExtraPay1WithVat));
            parameters.Add(new SqlParameter("@numUserExtraPay2WithVat", Data.UserExtraPay2WithVat));
            parameters.Add(new SqlParameter("@numUserExtraPay3WithVat", Data.UserExtraPay3WithVat));

            // A validity end is sent only when it lies past the database null date; otherwise null
            // is passed.
            if (Data.PriceValidTo > DBEngine.DATETIME_NULL_VALUE)
                parameters.Add(new SqlParameter("@datValidTo", Data.PriceValidTo));
            else
                parameters.Add(new SqlParameter("@datValidTo", null));
            // With the 30-day minimum active, the stored row also carries the percentage by which
            // the customer price with VAT is below the catalogue price with VAT.
            if (_BusinessCore.PriceModule.UseMinSellingPriceIn30DaysAsCataloguePrice)
            {
                double percentualDiscount = GetPercentualDiscountToCataloguePriceWithVatFromData(Data);
                parameters.Add(new SqlParameter("@numPercentualDiscount", percentualDiscount));
            }
            return parameters;
        }

        /// <summary>
        /// Builds the parameters for sp_save_FinalProductPartPrices. It uses the same key columns
        /// as the full-price version, followed by the base, unit, amount and catalogue part prices
        /// with their adjusted flags.
        /// </summary>
        private List<SqlParameter> getFinalPartPricesSqlParameters(int IDProduct, int IDAccount, PartPriceValues Data, double count)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@intIDProduct", IDProduct));
            parameters.Add(new SqlParameter("@intIDCountry", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry));
            parameters.Add(new SqlParameter("@intIDCurrency", _BusinessCore.PriceModule.ActiveCurrency.IDCurrency));
            parameters.Add(new SqlParameter("@intIDPriceContext", _BusinessCore.PriceModule.IDPriceContext));
            parameters.Add(new SqlParameter("@intIDAccount", IDAccount));
            parameters.Add(new SqlParameter("@numCount", count));
            parameters.Add(new SqlParameter("@intIDInitCurrency", Data.IDInitCurrency));

            parameters.Add(new SqlParameter("@numPartBasePrice", Data.PartBasePrice));
            parameters.Add(new SqlParameter("@numPartBasePriceWithVat", Data.PartBasePriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedPartBasePrice", Data.IsAdjustedPartBasePrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedPartBasePriceWithVat", Data.IsAdjustedPartBasePriceWithVat));

            parameters.Add(new SqlParameter("@numUnitPartBasePrice", Data.UnitPartBasePrice));
            parameters.Add(new SqlParameter("@numUnitPartBasePriceWithVat", Data.UnitPartBasePriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPartBasePrice", Data.IsAdjustedUnitPartBasePrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedUnitPartBasePriceWithVat", Data.IsAdjustedUnitPartBasePriceWithVat));

            parameters.Add(new SqlParameter("@numAmountPartBasePrice", Data.AmountPartBasePrice));
            parameters.Add(new SqlParameter("@numAmountPartBasePriceWithVat", Data.AmountPartBasePriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedAmountPartBasePrice", Data.IsAdjustedAmountPartBasePrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedAmountPartBasePriceWithVat", Data.IsAdjustedAmountPartBasePriceWithVat));

            parameters.Add(new SqlParameter("@numCataloguePrice", Data.CataloguePrice));
            parameters.Add(new SqlParameter("@numCataloguePriceWithVat", Data.CataloguePriceWithVat));
            parameters.Add(new SqlParameter("@bitIsAdjustedCataloguePrice", Data.IsAdjustedCataloguePrice));
            parameters.Add(new SqlParameter("@bitIsAdjustedCataloguePriceWithVat", Data.IsAdjustedCataloguePriceWithVat));

            if (Data.PriceValidTo > DBEngine.DATETIME_NULL_VALUE)
                parameters.Add(new SqlParameter("@datValidTo", Data.PriceValidTo));
            else
                parameters.Add(new SqlParameter("@datValidTo", null));
            // The catalogue-by-history flag and its start date are sent only when the 30-day
            // minimum is active. DateTime.MinValue is sent as a null start date.
            if (_BusinessCore.PriceModule.UseMinSellingPriceIn30DaysAsCataloguePrice)
            {
                parameters.Add(new SqlParameter("@bitCataloguePriceByHistory", Data.CataloguePriceByHistory));
                if (Data.CataloguePriceValidSince == DateTime.MinValue)
                    parameters.Add(new SqlParameter("@datCataloguePriceValidSince", null));
                else
                    parameters.Add(new SqlParameter("@datCataloguePriceValidSince", Data.CataloguePriceValidSince));

            }
            return parameters;
        }

        /// <summary>
        /// Looks in three places in turn: the instance field in feed mode, the session cache, and
        /// then the final-price tables. It returns false when the cache is disabled, during
        /// precalculation, or for a configurable-price product that is no longer on its defaults.
        /// Any exception is recorded and treated as a miss.
        /// </summary>
        private bool LoadPricesFromCache()
        {
            if (_priceCacheDisabled || _BusinessCore.PriceModule.PrecalculatingPrices) return false;
            try
            {

                if (_BusinessCore.XmlFeedMode)
                {
                    if (_cachedPrices != null)
                    {
                        _PriceValues = _cachedPrices;
                        return true;
                    }
                }
                bool canUseCache = false;
                if (IsConfigurablePrice)
                {
                    if (_DefaultCompsLoaded || _AssignDefaultComps)
                    {
                        canUseCache = true;
                    }
                    else return false;
                }
                else
                {
                    canUseCache = true;
                }
                if (canUseCache)
                {
                    object cachedObject = null;
                    // When the parent collection has already read the final prices from the
                    // database, the session cache is skipped and the lookup goes straight to
                    // LoadPricesFromDB, which takes this item's row from the collection.
                    if (!isPricesLoadedForCollection() && !_BusinessCore.XmlFeedMode)
                    {
                        string objType = "PRICEVALUES";
                        string ownerType = string.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", objType, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, this.Count);
                        cachedObject = _BusinessCore.Cache.Get(objType, ownerType, this.Product.PrimaryKey.ToString(), _BusinessCore.UserSession.IDSession, 0, 0, 0, 0);
                    }
                    if (cachedObject != null && cachedObject is PriceValues)
                    {
                        PriceValues cachedData = (PriceValues)cachedObject;
                        // An expired entry is treated as absent, so the lookup moves on to the
                        // database.
                        if (cachedData.Expired()) cachedData = null;
                        if (cachedData != null)
                        {
                            _PriceValues = cachedData;
                            return true;
                        }
                    }
                    // Database reads are skipped while price precalculation is locked, so this
                    // instance computes its prices itself.
                    if (_BusinessCore.PriceModule.CanUseFinalProductPrices && !BusinessCore.IsPricePrecalculationLocked)
                    {
                        if (LoadPricesFromDB())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception E)
            {
                _BusinessCore.SetLastError(E);
                //nothing in cache
            }
            return false;
        }

        /// <summary>
        /// Removes entries grouped under "$$__", the upper-cased full type name and "_&amp;_", for
        /// the given product ID. The price entries stored under PRICEVALUES and PARTPRICEVALUES use
        /// other keys and are removed by ClearCachedPrices.
        /// </summary>
        public static void RemoveDataFromCache(Misc.Cache.CacheManager cacheManager, int IDProduct)
        {
            string groupType = typeof(SelectedProduct).ToString().ToUpper();
            groupType = string.Format("$$__{0}_&_", groupType);
            cacheManager.Remove(groupType, IDProduct.ToString(), 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Passes both price object types together with the product key, which is the same key
        /// Cache.Add receives as its third argument. All currency, country and count variants go in
        /// one call.
        /// </summary>
        public static void ClearCachedPrices(Misc.Cache.CacheManager cache, int IDProduct)
        {
            string[] objectTypes = new string[] { "PRICEVALUES", "PARTPRICEVALUES" };
            cache.RemoveAllByObjectTypesAndOwnerID(objectTypes, IDProduct.ToString());
        }

        /// <summary>
        /// True only when final prices are enabled and the parent SelectedProductCollection reports
        /// that it has finished loading them from the database. The part-price check below works
        /// the same way.
        /// </summary>
        private bool isPricesLoadedForCollection()
        {
            if (_BusinessCore.PriceModule.CanUseFinalProductPrices && ParentCollection!=null && ParentCollection is SelectedProductCollection)
            {
                SelectedProductCollection selProductColl = ParentCollection as SelectedProductCollection;
                return selProductColl.IsFinishedPricesLoadedFromDB();
            }
            return false;
        }

        private bool isPartPricesLoadedForCollection()
        {
            if (_BusinessCore.PriceModule.CanUseFinalProductPrices && ParentCollection != null && ParentCollection is SelectedProductCollection)
            {
                SelectedProductCollection selProductColl = ParentCollection as SelectedProductCollection;
                return selProductColl.IsFinishedPartPricesLoadedFromDB();
            }
            return false;
        }

        /// <summary>
        /// Inside a collection it takes this product's row from the collection's batch read;
        /// standing alone it queries on its own. An expired row counts as missing. A zero price
        /// with VAT is rejected when IgnoreZeroFinalPrice is set, and _PriceValues is then left as
        /// it was.
        /// </summary>
        private bool LoadPricesFromDB()
        {
            if(ParentCollection!=null && ParentCollection is SelectedProductCollection)
            {
                SelectedProductCollection selProductColl = ParentCollection as SelectedProductCollection;
                PriceValues priceValue = selProductColl.GetPriceValuesFromDB(this);
                if (priceValue != null)
                {
                    if (priceValue.Expired()) priceValue = null;
                }
                if(priceValue != null)
                {
                    if (priceValue.UnitPriceWithVat == 0.0 && IgnoreZeroFinalPrice)
                    {
                        return false;
                    }
                    _PriceValues = priceValue;
                }
                return(priceValue != null);
            }
            else
                return LoadPricesFromDBOne();
        }

        /// <summary>
        /// Calls sp_read_FinalProductPrices with the product, the prototype account, VAT country,
        /// currency, price context and the module's invalidation time, and reads only the first
        /// row. With no prototype account it returns false before querying. Errors are written to
        /// the database log and reported as a miss.
        /// </summary>
        private bool LoadPricesFromDBOne()
        {
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@intIDProduct", IDProduct));
                Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
                if (checkedAccount == null) return false;
                parameters.Add(new SqlParameter("@intIDAccount", checkedAccount.IDAccount));
                parameters.Add(new SqlParameter("@intIDCountry", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry));
                parameters.Add(new SqlParameter("@intIDCurrency", _BusinessCore.PriceModule.ActiveCurrency.IDCurrency));
                parameters.Add(new SqlParameter("@intIDPriceContext", _BusinessCore.PriceModule.IDPriceContext));
                parameters.Add(new SqlParameter("@datValidSince", _BusinessCore.PriceModule.FinalProductPricesInvalidationTime));

                using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.StoredProcedure, "sp_read_FinalProductPrices", parameters.ToArray()))
                {

                    if (reader.Read())
                    {
                        double pCount = Convert.ToDouble(reader["numCount"]);
                        // The stored count must equal this.Count exactly. For example, a row saved
                        // for count 1 is ignored by an instance with count 2.
                        if (pCount == this.Count)
                        {

                            PriceValues cachedData = new PriceValues(reader);
                            if (cachedData.Expired()) cachedData = null;
                            if (cachedData != null)
                            {
                                if (cachedData.UnitPriceWithVat == 0.0 && IgnoreZeroFinalPrice)
                                {
                                    return false;
                                }
                                _PriceValues = cachedData;
                                // Copies the loaded values into the session cache only, with
                                // inDBToo false, so they are not written back to the table they
                                // came from.
                                SavePricesToCache(_PriceValues, false);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                _BusinessCore.LogToDB("Error: " + E.Message, E.ToString());
                // nothing in cache or DB
            }

            return false;
        }

        private void SavePartPricesToCache(PartPriceValues Data)
        {
            SavePartPricesToCache(Data, true);
        }

        /// <summary>
        /// True only when both the part-price and the full-price rows were saved. Only
        /// PrecalculatePriceAsync sets the full-price flag.
        /// </summary>
        public bool FinalPricesSavedToDB
        {
            get { return _finalPartPriceSavedToDB && _finalPriceSavedToDB; }
        }
        /// <summary>
        /// Unlike the full-price save, there is no configurable-price check. The session cache
        /// entry is stored with the account ID where full prices use the session ID. The database
        /// write needs final prices enabled and saving allowed, plus either precalculation or no
        /// active price-calculation lock.
        /// </summary>
        private void SavePartPricesToCache(PartPriceValues Data, bool inDBToo)
        {
            if (_BusinessCore.IsCacheClearedRecently && !_BusinessCore.PriceModule.PrecalculatingPrices) return;
            if (_BusinessCore.XmlFeedMode)
            {
                _cachedPartPrices = Data;
            }
            else
            {
                if (!_BusinessCore.PriceModule.PrecalculatingPrices && !_BusinessCore.IsCacheClearedRecently)
                {
                    string objType = "PARTPRICEVALUES";
                    string ownerType = string.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", objType, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, this.Count);
                    _BusinessCore.Cache.Add(objType, ownerType, this.Product.PrimaryKey.ToString(), Data, _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20.0));
                }
            }
            if(inDBToo && _BusinessCore.PriceModule.CanUseFinalProductPrices && !_BusinessCore.PriceModule.SavingFinalProductPricesDisabled
                    && (_BusinessCore.PriceModule.PrecalculatingPrices || !BusinessCore.IsPriceCalculationLocked))
            {
                SavePartFinalPricesToDB(Data);
            }
        }

        /// <summary>
        /// Writes the part prices while holding the business core's price-calculation lock, which
        /// is always released in finally. It uses the same prototype-account rules as the
        /// full-price save. A database error is logged and clears _finalPartPriceSavedToDB, but
        /// final prices stay enabled.
        /// </summary>
        private void SavePartFinalPricesToDB(PartPriceValues Data)
        {
            //sql connections must be operated serialy
            _BusinessCore.LockPriceCalculation();
            try
            {
                bool canSave = false;
                Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
                if (checkedAccount != null)
                {
                    if (_BusinessCore.UserSession.UserAccount.IsAnonymous || (_BusinessCore.PriceModule.PrecalculatingPrices && checkedAccount.IsAnonymous))
                        canSave = true;
                    else
                        canSave = _BusinessCore.PriceModule.PrecalculatingPrices && _BusinessCore.UserSession.UserAccount.IDAccount == checkedAccount.IDAccount;
                    if (canSave)
                    {
                        List<SqlParameter> sqlParameters = getFinalPartPricesSqlParameters(this.Product.PrimaryKey, checkedAccount.IDAccount, Data, this.Count);
                        try
                        {
                            _BusinessCore.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.StoredProcedure, "sp_save_FinalProductPartPrices", sqlParameters.ToArray());
                            _finalPartPriceSavedToDB = true;
                        }
                        catch (Exception E)
                        {
                            _BusinessCore.LogToDB("Error: " + E.Message, E.ToString());
                            _finalPartPriceSavedToDB = false;
                        }
                    }
                }
            }
            finally
            {
                _BusinessCore.UnlockPriceCalculation();
            }
        }

        /// <summary>
        /// Async version of SavePartFinalPricesToDB. The lock is held across the awaited write and
        /// released in finally.
        /// </summary>
        private async Task SavePartFinalPricesToDBAsync(PartPriceValues Data)
        {
            _BusinessCore.LockPriceCalculation();
            try
            {
                bool canSave = false;
                Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
                if (checkedAccount != null)
                {
                    if (_BusinessCore.UserSession.UserAccount.IsAnonymous || (_BusinessCore.PriceModule.PrecalculatingPrices && checkedAccount.IsAnonymous))
                        canSave = true;
                    else
                        canSave = _BusinessCore.PriceModule.PrecalculatingPrices && _BusinessCore.UserSession.UserAccount.IDAccount == checkedAccount.IDAccount;

                    if (canSave)
                    {
                        List<SqlParameter> sqlParameters = getFinalPartPricesSqlParameters(this.Product.PrimaryKey, checkedAccount.IDAccount, Data, this.Count);
                        try
                        {
                            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync(CommandType.StoredProcedure, "sp_save_FinalProductPartPrices", sqlParameters.ToArray());
                            _finalPartPriceSavedToDB = true;
                        }
                        catch (Exception e)
                        {
                            _BusinessCore.LogToDB("Error: " + e.Message, e.ToString());
                            _finalPartPriceSavedToDB = false;
                        }
                    }
                }
            }
            finally
            {
                _BusinessCore.UnlockPriceCalculation();
            }
        }

        /// <summary>
        /// Unlike the full-price loader, it ignores PriceCacheDisabled and has no
        /// configurable-price check. The database is tried only when the cache has no
        /// PartPriceValues entry. An expired cache entry ends the lookup with false rather than
        /// falling through to the database.
        /// </summary>
        private bool LoadPartPricesFromCache()
        {
            try
            {
                if (_BusinessCore.PriceModule.PrecalculatingPrices) return false;
                if (_BusinessCore.XmlFeedMode)
                {
                    if (_cachedPartPrices != null)
                    {
                        _PartPriceValues = _cachedPartPrices;
                        return true;
                    }
                }
                object cachedObject = null;
                if (!_BusinessCore.XmlFeedMode && !isPartPricesLoadedForCollection())
                {
                    string objType = "PARTPRICEVALUES";
                    string ownerType = string.Format("$$__{0}_&_CURR_&_{1}_&_COUNTRY_{2}_&_AMOUNT_{3}", objType, _BusinessCore.PriceModule.ActiveCurrency.IDCurrency, _BusinessCore.PriceModule.ActiveVatCountry.IDCountry, this.Count);
                    cachedObject = _BusinessCore.Cache.Get(objType, ownerType, this.Product.PrimaryKey.ToString(), _BusinessCore.UserSession.IDAccount, 0, 0, 0, 0);
                }
                if (cachedObject != null && cachedObject is PartPriceValues)
                {
                    PartPriceValues cachedData = (PartPriceValues)cachedObject;
                    if (cachedData.Expired()) cachedData = null;
                    if (cachedData != null)
                    {
                        _PartPriceValues = cachedData;
                        return true;
                    }
                }
                else
                {
                    if (_BusinessCore.PriceModule.CanUseFinalProductPrices && !BusinessCore.IsPricePrecalculationLocked)
                    {
                        if (LoadPartProductPricesFromDB())
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception E)
            {
                _BusinessCore.SetLastError(E);
            }
            return false;
        }

        /// <summary>
        /// Read once per instance from the PriceModule.IgnoreZeroFinalPrice setting, defaulting to
        /// true. When true, a stored final price of zero with VAT is treated as missing, so the
        /// price is computed again.
        /// </summary>
        private bool? _IgnoreZeroFinalPrice = null;
        private bool IgnoreZeroFinalPrice
        {
            get
            {
                if (!_IgnoreZeroFinalPrice.HasValue) _IgnoreZeroFinalPrice = _BusinessCore.getWebConfigValue("PriceModule.IgnoreZeroFinalPrice", true);
                return _IgnoreZeroFinalPrice.Value;
            }
        }

        /// <summary>
        /// Inside a collection it takes this product's part row from the parent's batch read,
        /// otherwise it queries alone. It applies the same expiry and zero-price rules as
        /// LoadPricesFromDB, testing the unit part base price with VAT.
        /// </summary>
        private bool LoadPartProductPricesFromDB()
        {
            if (ParentCollection != null && ParentCollection is SelectedProductCollection)
            {
                SelectedProductCollection selProductColl = ParentCollection as SelectedProductCollection;
                PartPriceValues partPriceValue = selProductColl.GetPartPriceValuesFromDB(this);
                if (partPriceValue != null)
                {
                    if (partPriceValue.Expired()) partPriceValue = null;
                }
                if (partPriceValue != null)
                {
                    if (partPriceValue.UnitPartBasePriceWithVat == 0.0 && IgnoreZeroFinalPrice)
                    {
                        return false;
                    }
                    _PartPriceValues = partPriceValue;
                }
                return (partPriceValue != null);
            }
            else
                return LoadPartProductPricesFromDBOne();
        }

        /// <summary>
        /// Calls sp_read_FinalProductPartPrices with the same keys as the full-price read. The
        /// first row is accepted only when its count equals this.Count. An accepted row is also
        /// copied into the session cache without another database write.
        /// </summary>
        private bool LoadPartProductPricesFromDBOne()
        {
            try
            {
                Account checkedAccount = _BusinessCore.UserSession.UserAccount.GetExistingPricePrototypAccount();
                if (checkedAccount == null) return false;
                List<SqlParameter> parameters = new List<SqlParameter>();
                parameters.Add(new SqlParameter("@intIDProduct", IDProduct));
                parameters.Add(new SqlParameter("@intIDAccount", checkedAccount.IDAccount));
                parameters.Add(new SqlParameter("@intIDCountry", _BusinessCore.PriceModule.ActiveVatCountry.IDCountry));
                parameters.Add(new SqlParameter("@intIDCurrency", _BusinessCore.PriceModule.ActiveCurrency.IDCurrency));
                parameters.Add(new SqlParameter("@intIDPriceContext", _BusinessCore.PriceModule.IDPriceContext));
                parameters.Add(new SqlParameter("@datValidSince", _BusinessCore.PriceModule.FinalProductPricesInvalidationTime));

                using (DbDataReader reader = _BusinessCore.DBEngineMod.ExecuteReader(System.Data.CommandType.StoredProcedure, "sp_read_FinalProductPartPrices", parameters.ToArray()))
                {
                    if (reader.Read())
                    {
                        double pCount = Convert.ToDouble(reader["numCount"]);
                        if (pCount == this.Count)
                        {
                            PartPriceValues cachedData = new PartPriceValues(reader);
                            if (cachedData != null && cachedData.Expired()) cachedData = null;
                            if (cachedData != null)
                            {
                                if (cachedData.UnitPartBasePriceWithVat == 0.0 && IgnoreZeroFinalPrice)
                                {
                                    return false;
                                }
                                _PartPriceValues = cachedData;
                                SavePartPricesToCache(_PartPriceValues, false);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                _BusinessCore.SetLastError(E);
            }
            return false;
        }

        /// <summary>
        /// Computes and stores final prices for precalculation without going through
        /// RecalculatePrice or the session cache. It loads the components, the price rows (with
        /// currency fallback and historic minimum) and the discounts asynchronously. It then runs
        /// the synchronous calculation on those preloaded rows and saves part prices before full
        /// prices. On any error both saved flags are cleared and the exception is rethrown.
        /// </summary>
        public async Task PrecalculatePriceAsync()
        {
            try
            {
                int defComponentsCount = await DefaultComponents.GetCountAsync();
                int componentsCount = await SelectedComponents.GetCountAsync();
                PriceBasicCollection preloadedPrices = await GetPriceCollectionAsync(_BusinessCore.PriceModule.ActiveCurrency);
                await Prices.ReadDiscountsAsync();
                DoCalculatePrice(preloadedPrices);
                await SavePartFinalPricesToDBAsync(_PartPriceValues);
                await SaveFinalPricesToDBAsync(_PriceValues);
            }
            catch (Exception E)
            {
                _finalPartPriceSavedToDB = false;
                _finalPriceSavedToDB = false;
                _BusinessCore.SetLastError(E);
                throw;
            }
        }

        /// <summary>
        /// ASSEMBLY and CONFIGURABLEASSEMBLY are assemblies; only CONFIGURABLEASSEMBLY is also configurable.
        /// </summary>
        private bool ProductIsAssembly()
        {
            return (Product.Type == (int)EnumProductType.ASSEMBLY || Product.Type == (int)EnumProductType.CONFIGURABLEASSEMBLY);
        }

        /// <summary>
        /// Starts from the base catalogue price and adds each selected component's catalogue price
        /// times its count, skipping the int.MinValue sentinel. It rounds when the
        /// UNIPRICEWITHPROPS level has rounding and the value is not adjusted. For example, a base
        /// of 100 with one component at 20 and count 2 gives 140 before rounding.
        /// </summary>
        public override double CataloguePrice
        {
            get
            {
                double retPrice = base.CataloguePrice;
                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    if (SelectedComponents[i].CataloguePrice != Int32.MinValue) retPrice += SelectedComponents[i].CataloguePrice * SelectedComponents[i].Count;
                }

                PriceCalculationLevel priceLvl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS);
                if (priceLvl.RoundingType != (int)CalcPrice.EnumRoundType.NOROUND && !IsAdjustedCataloguePrice) retPrice = CalcPrice.RoundValueEx(retPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                return retPrice;
            }
        }

        /// <summary>
        /// When only whole packages are sold, the unit catalogue price is multiplied by the pieces
        /// in a package. For example, 12.5 with 6 pieces per package gives 75. A PiecesInPackage of
        /// zero or less leaves the unit price.
        /// </summary>
        public double CataloguePriceForRequiredCount
        {
            get
            {
                if (Product.OnlySellWholePackages && Product.PiecesInPackage > 0) return CataloguePrice * Product.PiecesInPackage;
                else return CataloguePrice;
            }
        }

        public double CataloguePriceWithVatForRequiredCount
        {
            get
            {
                if (Product.OnlySellWholePackages && Product.PiecesInPackage > 0) return CataloguePriceWithVat * Product.PiecesInPackage;
                else return CataloguePriceWithVat;
            }
        }

        /// <summary>
        /// Another name for CataloguePriceWithVatForRequiredCount.
        /// </summary>
        public double CataloguePriceForRequiredCountWithVat
        {
            get
            {
                return CataloguePriceWithVatForRequiredCount;
            }
        }

        /// <summary>
        /// Same sum and rounding as CataloguePrice, but without the int.MinValue check on component
        /// prices.
        /// </summary>
        public override double CataloguePriceWithVat
        {
            get
            {
                double retPrice = base.CataloguePriceWithVat;
                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    retPrice += SelectedComponents[i].CataloguePriceWithVat * SelectedComponents[i].Count;
                }

                PriceCalculationLevel priceLvl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS);
                if (priceLvl.RoundingType != (int)CalcPrice.EnumRoundType.NOROUND && !IsAdjustedCataloguePriceWithVat) retPrice = CalcPrice.RoundValueEx(retPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                return retPrice;
            }
        }

        /// <summary>
        /// Same sum as CataloguePriceWithVat, but it starts from the stored _PartPriceValues
        /// instead of the base property. The discount written with final prices therefore uses the
        /// same part data that is being saved.
        /// </summary>
        internal double GetCataloguePriceWithVatFromData()
        {
            double retPrice = _PartPriceValues.CataloguePriceWithVat;
            for (int i = 0; i < SelectedComponents.Count; i++)
            {
                retPrice += SelectedComponents[i].CataloguePriceWithVat * SelectedComponents[i].Count;
            }

            PriceCalculationLevel priceLvl = _BusinessCore.PriceModule.GetPriceCalculationLevel(EnumCalculationLevel.UNIPRICEWITHPROPS);
            if (priceLvl.RoundingType != (int)CalcPrice.EnumRoundType.NOROUND && !_PartPriceValues.IsAdjustedCataloguePriceWithVat) retPrice = CalcPrice.RoundValueEx(retPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
            return retPrice;
        }

        /// <summary>
        /// Percentage of catalogue price with VAT that the customer price with VAT is below it. For
        /// example, catalogue 200 and customer 150 give (200 − 150) / 200 × 100 = 25. A catalogue
        /// price of zero gives 0, and a customer price above catalogue gives a negative result.
        /// </summary>
        internal double GetPercentualDiscountToCataloguePriceWithVatFromData(PriceValues priceValues)
        {
            double cataloguePriceWithVat = GetCataloguePriceWithVatFromData();
            double customerPriceWithVat = priceValues.UnitPriceWithVat;
            double percentualDiscount = 0;
            if(cataloguePriceWithVat != 0)
            {
                percentualDiscount = (cataloguePriceWithVat - customerPriceWithVat) / cataloguePriceWithVat * 100;
            }
            return percentualDiscount;
        }


        /// <summary>
        /// Equal to UnitPriceWithVat, so it reflects selected properties and runs RecalculatePrice.
        /// </summary>
        public override double CustomerPriceWithVat
        {
            get
            {
                return this.UnitPriceWithVat;
            }
        }

        /// <summary>
        /// These two divide the with-VAT price by the product's content and scale it to the display
        /// unit through GetPriceForContentUnit.
        /// </summary>
        public double CustomerPriceWithVatForUnit
        {
            get
            {
                return GetPriceForContentUnit(CustomerPriceWithVat);
            }
        }

        public double CataloguePriceWithVatForUnit
        {
            get
            {
                return GetPriceForContentUnit(CataloguePriceWithVat);
            }
        }

        /// <summary>
        /// Builds the display label "&lt;count&gt; &lt;unit&gt;" for per-unit prices, or returns
        /// null when the product has no content amount. If the product's content unit differs from
        /// the display unit and no display unit is set, the converter picks one automatically along
        /// with its count. For example, matching units with UseContentUnitsCount 100 and unit "g"
        /// give "100 g".
        /// </summary>
        public string ContentUnit
        {
            get
            {
                if (Product.ContentAmount > 0)
                {
                    double unitConversion = 1;
                    double unitsCount = 1;
                    string useContentUnit = Product.UseContentUnit;
                    if (Product.ContentAmountInUnit != Product.UseContentUnit && !string.IsNullOrEmpty(Product.ContentAmountInUnit))
                    {
                        unitsCount = Product.UseContentUnitsCount;
                        if (string.IsNullOrEmpty(useContentUnit))
                        {
                            Enum unitAmount = Quaretix.InShop.BusinessLayer.MeasurementUnitConverter.ToUnit(Product.ContentAmountInUnit);
                            Tuple<Enum, decimal> autoUnit = Quaretix.InShop.BusinessLayer.MeasurementUnitConverter.GetAutoUnit(unitAmount, Product.ContentAmount, _BusinessCore.PriceModule.ContentPriceAutoOnlyForMainUnit);
                            useContentUnit = autoUnit.Item1.ToString();
                            unitsCount = (double)autoUnit.Item2;
                        }
                        decimal? convertedCount = MeasurementUnitConverter.GetConversionCoefficient(Product.ContentAmountInUnit, useContentUnit);
                        if (convertedCount.HasValue) unitConversion = (double)convertedCount.Value;
                    }
                    else
                    {
                        // A count of zero or less would make the label meaningless, so it is
                        // raised to 1.
                        unitsCount = Product.UseContentUnitsCount;
                        if (unitsCount <= 0) unitsCount = 1;
                    }
                    string retVal = string.Format("{0} {1}", unitsCount, useContentUnit);
                    return retVal;
                }
                else return null;
            }
        }

        /// <summary>
        /// Returns the price of a display quantity: price ÷ ContentAmount ÷ conversion coefficient
        /// × display count, rounded to a tenth of the currency's product rounding step. For
        /// example, a price of 50 for 500 g shown per 100 g, in the same unit, gives 50 / 500 / 1 ×
        /// 100 = 10. With no content amount the price comes back unchanged.
        /// </summary>
        public double GetPriceForContentUnit(double price)
        {
            double retPrice = price;
            if (Product.ContentAmount > 0)
            {
                double unitConversion = 1;
                double unitsCount = 1;

                if (Product.ContentAmountInUnit != Product.UseContentUnit && !string.IsNullOrEmpty(Product.ContentAmountInUnit))
                {
                    string useContentUnit = Product.UseContentUnit;
                    unitsCount = Product.UseContentUnitsCount;
                    if (string.IsNullOrEmpty(useContentUnit))
                    {
                        Enum unitAmount = Quaretix.InShop.BusinessLayer.MeasurementUnitConverter.ToUnit(Product.ContentAmountInUnit);
                        Tuple<Enum, decimal> autoUnit = Quaretix.InShop.BusinessLayer.MeasurementUnitConverter.GetAutoUnit(unitAmount, Product.ContentAmount, _BusinessCore.PriceModule.ContentPriceAutoOnlyForMainUnit);
                        useContentUnit = autoUnit.Item1.ToString();
                        unitsCount = (double)autoUnit.Item2;
                    }
                    decimal? convertedCount = MeasurementUnitConverter.GetConversionCoefficient(Product.ContentAmountInUnit, useContentUnit);
                    if (convertedCount.HasValue) unitConversion = (double)convertedCount.Value;
                }
                else
                {
                    unitsCount = Product.UseContentUnitsCount;
                    if (unitsCount <= 0) unitsCount = 1;
                }
                // The conversion coefficient stays 1 when the units already match or the converter
                // returns no value.
                retPrice = price / Product.ContentAmount / unitConversion * unitsCount;
                retPrice = CalcPrice.RoundValueEx(retPrice, CalcPrice.EnumRoundType.ROUND, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice / 10);
            }
            return retPrice;
        }



        #region zrusit
        /// <summary>
        /// The three properties in this region only forward to CustomerPrice, CustomerPriceWithVat
        /// and IsAdjustedUnitPriceWithVat.
        /// </summary>
        public double PriceForRequiredAmount
        {
            get
            {
                return CustomerPrice;
            }
        }

        public double PriceWithVatForRequiredAmount
        {
            get
            {
                return CustomerPriceWithVat;
            }
        }

        public bool IsAdjustedCustomerPriceWithVat
        {
            get { return IsAdjustedUnitPriceWithVat; }
        }
        #endregion zrusit

        /// <summary>
        /// Equal to UnitPrice, the price with properties and without VAT.
        /// </summary>
        public override double CustomerPrice
        {
            get
            {
                return UnitPrice;
            }
        }

        public bool IsAdjustedCustomerPrice
        {
            get { return IsAdjustedUnitPrice; }
        }

        /// <summary>
        /// Always rounds, even an adjusted value, unlike RoundedCustomerPriceWithVat, which returns
        /// adjusted values unrounded.
        /// </summary>
        public double RoundedCustomerPrice
        {
            get
            {
                return CalcPrice.RoundValueEx(CustomerPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
            }
        }

        public double RoundedCustomerPriceWithVat
        {
            get
            {
                if (!IsAdjustedCustomerPriceWithVat) return CalcPrice.RoundValueEx(CustomerPriceWithVat, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return this.CustomerPriceWithVat;
            }
        }

        public double RoundedCustomerPriceForRequiredCount
        {
            get
            {
                if (!IsAdjustedCustomerPriceForRequiredCount) return CalcPrice.RoundValueEx(CustomerPriceForRequiredCount, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return this.CustomerPriceForRequiredCount;
            }
        }

        public double RoundedCustomerPriceForRequiredCountWithVat
        {
            get
            {
                if (!IsAdjustedCustomerPriceForRequiredCountWithVat) return CalcPrice.RoundValueEx(CustomerPriceForRequiredCountWithVat, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                else return this.CustomerPriceForRequiredCountWithVat;
            }
        }

        /// <summary>
        /// The required-count prices come from the packing price of the calculation, not from the
        /// unit price multiplied by a count.
        /// </summary>
        public double CustomerPriceForRequiredCount
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.PackingPrice;
            }
        }

        /// <summary>
        /// Returns the same stored value as CustomerPriceForRequiredCountWithVat, but it is virtual
        /// so subclasses can override it.
        /// </summary>
        public virtual double CustomerPriceForRequiredCountWithDPH
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.PackingPriceWithVat;
            }
        }

        public double CustomerPriceForRequiredCountWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.PackingPriceWithVat;
            }
        }

        public bool IsAdjustedCustomerPriceForRequiredCount
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedPackingPrice;
            }
        }

        public bool IsAdjustedCustomerPriceForRequiredCountWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.IsAdjustedPackingPriceWithVat;
            }
        }

        /// <summary>
        /// Base price plus each component's basic price times its count, skipping the int.MinValue
        /// sentinel. The total is always rounded with the module's round type.
        /// </summary>
        public override double BasicPrice
        {
            get
            {
                double retPrice = base.BasicPrice;
                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    if (SelectedComponents[i].BasicPrice != Int32.MinValue) retPrice += SelectedComponents[i].BasicPrice * SelectedComponents[i].Count;
                }
                retPrice = CalcPrice.RoundValueEx(retPrice, _BusinessCore.PriceModule.RoundType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                return retPrice;
            }
        }

        /// <summary>
        /// The sentinel is checked on the component's net BasicPrice even though the with-VAT value
        /// is added. Rounding uses the rounding type of the LEVELPRICEWITHCOUNT calculation level.
        /// </summary>
        public override double BasicPriceWithVat
        {
            get
            {
                double retPrice = base.BasicPriceWithVat;
                for (int i = 0; i < SelectedComponents.Count; i++)
                {
                    if (SelectedComponents[i].BasicPrice != Int32.MinValue) retPrice += SelectedComponents[i].BasicPriceWithVat * SelectedComponents[i].Count;
                }
                PriceCalculationLevel priceLvl = (PriceCalculationLevel)_BusinessCore.PriceModule.PriceCalculationLevels.FindByPrimaryKey((int)EnumCalculationLevel.LEVELPRICEWITHCOUNT);
                retPrice = CalcPrice.RoundValueEx(retPrice, (CalcPrice.EnumRoundType)priceLvl.RoundingType, _BusinessCore.PriceModule.ActiveCurrency.RoundProductPrice);
                return retPrice;
            }
        }

        /// <summary>
        /// Adds up the with-VAT amount for the quantity of every extra pay that is not included in
        /// the catalogue price. It gives 0 when there is no extra-pay collection.
        /// </summary>
        public virtual double ExcludedExtraPayWithVat
        {
            get
            {
                double retVal = 0;
                RecalculatePrice(true);
                if (ExtraPay != null)
                {
                    for (int i = 0; i < ExtraPay.Count; i++)
                    {
                        if (ExtraPay[i].IncludeAt != Quaretix.InShop.Modules.PriceModule.ExtraPay.EnumExtraPayInclude.CATALOGUEPRICE)
                        {
                            retVal += ExtraPay[i].ValueWithForAmount;
                        }

                    }
                }
                return retVal;
            }
        }

        /// <summary>
        /// Adds the five stored with-VAT extra pays, skipping any still holding the int.MinValue
        /// sentinel. The sum is formatted with grouping and two decimals in the current culture, so
        /// 1234.5 becomes "1,234.50" under an English culture.
        /// </summary>
        public virtual string ExtraPayWithVatForXml
        {
            get
            {
                double dSum = 0;
                RecalculatePrice(true);
                if (_PriceValues.AuthorExtraPayWithVat != int.MinValue) dSum += _PriceValues.AuthorExtraPayWithVat;
                if (_PriceValues.SettlingExtraPayWithVat != int.MinValue) dSum += _PriceValues.SettlingExtraPayWithVat;
                if (_PriceValues.UserExtraPay1WithVat != int.MinValue) dSum += _PriceValues.UserExtraPay1WithVat;
                if (_PriceValues.UserExtraPay2WithVat != int.MinValue) dSum += _PriceValues.UserExtraPay2WithVat;
                if (_PriceValues.UserExtraPay3WithVat != int.MinValue) dSum += _PriceValues.UserExtraPay3WithVat;

                return dSum.ToString("#,##0.00");
            }
        }

        /// <summary>
        /// The extra-pay overrides each run RecalculatePrice and return the matching stored amount.
        /// Each amount is zero when the calculation produced no extra pays.
        /// </summary>
        public override double SettlingExtraPay
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.SettlingExtraPay;
            }
        }

        public override double SettlingExtraPayWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.SettlingExtraPayWithVat;
            }
        }

        public override double AuthorExtraPay
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.AuthorExtraPay;
            }
        }

        public override double AuthorExtraPayWithVat
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.AuthorExtraPayWithVat;
            }
        }

        public override double UserExtraPay1
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay1;
            }
        }

        public override double UserExtraPayWithVat1
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay1WithVat;
            }
        }

        public override double UserExtraPay2
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay2;
            }
        }

        public override double UserExtraPayWithVat2
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay2WithVat;
            }
        }

        public override double UserExtraPay3
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay3;
            }
        }

        public override double UserExtraPayWithVat3
        {
            get
            {
                RecalculatePrice(true);
                return _PriceValues.UserExtraPay3WithVat;
            }
        }

        /// <summary>
        /// Both delivery-time properties return object, because the result can be days or hours, a
        /// configured value, or null.
        /// </summary>
        public object DeliveryTime
        {
            get
            {
                return getDeliveryTime();
            }
        }

        public object DeliveryTimeInHours
        {
            get
            {
                return getDeliveryTimeInHours();
            }
        }

        /// <summary>
        /// In feed mode with NoWatermarking on, the picture-related values, matched
        /// case-insensitively, get a "nowm" URL parameter carrying a new code for the URL's file
        /// name. Every other name, and every empty or null value, is returned as the base class
        /// gave it.
        /// </summary>
        public override object GetValue(string Name)
        {
            var retVal = base.GetValue(Name);
            if (_BusinessCore.XmlFeedMode && _BusinessCore.NoWatermarking)
            {
                switch (Name.ToLower())
                {
                    case "pictureforsearchengines":
                    case "picture":
                    case "thumbnail":
                    case "middlepicture":
                    case "fullpicturepath":
                    case "fullmiddlepicturepath":
                    case "fullthumbnailpath":
                        if (retVal != null && !String.IsNullOrEmpty(retVal.ToString()))
                        {
                            string filename = Modules.UrlPath.GetFileName(retVal.ToString());
                            // A new random salt is used on every read, so the same picture gets a
                            // different code each time. Every one of them still verifies.
                            string code = GetNoWatermarkingCode(filename);
                            if (!String.IsNullOrEmpty(code))
                            {
                                retVal = Modules.UrlPath.SetUrlParameter(retVal.ToString(), "nowm", code);
                            }
                        }
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Empty means "not built yet". The URL is built on the first read and kept after that.
        /// </summary>
        private string _Url = string.Empty;

        /// <summary>
        /// The product's address in the shop (a feed's URL, SelectedProductCollection fills the
        /// product's Inlevels for it): the friendly URL manager's, else the product's detail on the
        /// shop's domain, as Level.Url builds a category's. Built once and kept.
        /// </summary>
        public string Url
        {
            get
            {
                if (_Url == string.Empty)
                    if (_BusinessCore.FriendlyUrlManager == null ||
                        !_BusinessCore.FriendlyUrlManager.CreateFriendlyURLForObject(Product, true, null, null, null, false, _BusinessCore.DomainForSEO, false, out _Url))
                    {
                        // Prefers the web application's domain and falls back to the SEO domain.
                        // The fallback address points at the shop's product-detail action with the
                        // product key.
                        string domain = string.IsNullOrEmpty(_BusinessCore.WebAppDomain) ? _BusinessCore.DomainForSEO : _BusinessCore.WebAppDomain;
                        _Url = "http://" + domain + "/scripts/shop.aspx?action=doviewproductdetail&productid=" + Product.PrimaryKey;
                    }
                return _Url;
            }
        }

        /// <summary>
        /// Signs the search-engine picture whenever the shop is in feed mode, without the
        /// NoWatermarking check that GetValue makes. A null picture stays null.
        /// </summary>
        public string PictureForSearchEnginesNoWM
        {
            get
            {
                var retVal = Product.PictureForSearchEngines;
                if (_BusinessCore.XmlFeedMode && retVal!=null)
                {
                    string filename = Modules.UrlPath.GetFileName(retVal.ToString());
                    string code = GetNoWatermarkingCode(filename);
                    if (!String.IsNullOrEmpty(code))
                        retVal = Modules.UrlPath.SetUrlParameter(retVal.ToString(), "nowm", code);
                }
                return retVal;
            }
        }

        /// <summary>
        /// OnStore and OnStore2 are simply the opposites of NotInStore and NotInStore2.
        /// </summary>
        public bool OnStore
        {
            get { return !NotInStore; }
        }

        public bool OnStore2
        {
            get { return !NotInStore2; }
        }

        public bool NotInStore
        {
            get 
            {                
                // The flag alone decides when detection is FLAG or automatic setting is off.
                // Otherwise a set flag still wins, and the stock check can only add not-in-store.
                if ((_BusinessCore.DeliveryTimeSettings.NotInStoreDetection == DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG)||!_BusinessCore.DeliveryTimeSettings.AutoSetNotInStore)
                    return Product.NotInStore;
                else
                {
                    if (Product.NotInStore) return true;
                    else
                    {
                        return !getIsInStore(_BusinessCore.DeliveryTimeSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Differs from NotInStore only in ignoring AutoSetNotInStore, so the stock check applies
        /// whenever detection is not FLAG.
        /// </summary>
        public bool NotInStore2
        {
            get
            {
                if (_BusinessCore.DeliveryTimeSettings.NotInStoreDetection == DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG)
                    return Product.NotInStore;
                else
                {
                    if (Product.NotInStore) return true;
                    else
                    {
                        return !getIsInStore(_BusinessCore.DeliveryTimeSettings);
                    }
                }

            }
        }

        /// <summary>
        /// Static, so the value is read from configuration once for the whole process and shared by
        /// all instances. The setter overrides it for everyone.
        /// </summary>
        private static bool? _SubtractReservedFromAmountInStore = null;
        public static bool SubtractReservedFromAmountInStore
        {
            get
            {
                if (!_SubtractReservedFromAmountInStore.HasValue)
                {
                    _SubtractReservedFromAmountInStore = getSubtractReservedFromAmountInStore();
                }
                return _SubtractReservedFromAmountInStore.Value;
            }
            set
            {
                _SubtractReservedFromAmountInStore = value;
            }
        }

        /// <summary>
        /// Reads the AmountInStore.SubtractReserved setting, defaulting to false.
        /// </summary>
        public static bool getSubtractReservedFromAmountInStore()
        {
            return BusinessCore.getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
        }

        /// <summary>
        /// Starts from the product's stock. When configured, it subtracts reserved plus processing
        /// amounts and floors the result at 0. For example, stock 10 with 3 reserved gives 7, and 2
        /// with 5 reserved gives 0. An int.MinValue stock is left as it is.
        /// </summary>
        public double AmountInStore
        {
            get
            {
                double amount = Product.AmountInStore;
                // odecist z amount in store reserved amount
                if (SubtractReservedFromAmountInStore && amount != Int32.MinValue)
                {
                    double reserved = ReservedAmount;
                    // A negative reservation is ignored unless negative reservations are enabled.
                    // When they are, it adds to the stock: 10 with −2 gives 12.
                    if (reserved < 0 && !this._BusinessCore.OrderSettings.NegativeReservationsEnabled) reserved = 0;
                    amount -= reserved;
                    if (amount < 0) amount = 0;
                }
                // In server mode, outside exchange mode and for a signed-in account, a per-account
                // product value in Num1 replaces the computed amount entirely.
                if (_BusinessCore.ServerMode && !_BusinessCore.ForExchange && !_BusinessCore.UserSession.UserAccount.IsAnonymous)
                {
                    ISObjectToProductInfo infoForProd = _BusinessCore.UserSession.UserAccount.InfosToProduct.GetFirstValueForProduct(this.IDProduct, 1);
                    if (infoForProd != null && infoForProd.Num1 > Int32.MinValue) amount = infoForProd.Num1;
                }
                return amount;
            }
        }

        public double ReservedAmount
        {
            get
            {
                return getReservedAmount();
            }
        }

        /// <summary>
        /// Uses the preloaded table of reserved amounts when it has this product. Otherwise it adds
        /// the product's reserved and processing amounts, counting an int.MinValue sentinel as 0.
        /// For example, 4 reserved and the sentinel for processing give 4.
        /// </summary>
        private double getReservedAmount()
        {
            double reservedAmount;
            //for cache - preloaded
            if (_BusinessCore.StoreReservedAmountTable != null && _BusinessCore.StoreReservedAmountTable.TryGetValue(this.IDProduct, out reservedAmount))
                return reservedAmount;
            double reserved = Product.ReservedAmount;
            if (reserved == Int32.MinValue) reserved = 0;
            double processing = Product.ProcessingOrdersAmount;
            if (processing == Int32.MinValue) processing = 0;
            return reserved + processing;
        }

        /// <summary>
        /// Under FLAG the product flag decides. Under AMOUNT a minimum of 0 means any positive
        /// stock counts; otherwise stock must reach MinAmountInStore × PieceAmount. For example, a
        /// minimum of 2 with 6 pieces needs at least 12. COMBINE works like AMOUNT, except a set
        /// flag always means not in store. Any other mode counts as in store.
        /// </summary>
        private bool getIsInStore(DeliveryTimeSetting setting)
        {
            // spocita se jestli je produkt skladem
            // vypocet jestli je na sklade podle nastaveni
            if (setting.NotInStoreDetection == DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG)
                return !Product.NotInStore;
            else
            {
                double pieceAmount = Product.PieceAmount;
                double amountInStore = AmountInStore;
                switch (setting.NotInStoreDetection)
                {
                    case DeliveryTimeSetting.NotInStoreDetectionEnum.FLAG:
                        return !Product.NotInStore;
                    case DeliveryTimeSetting.NotInStoreDetectionEnum.AMOUNT:
                        if (setting.MinAmountInStore == 0)
                            return amountInStore > 0;
                        return amountInStore >= setting.MinAmountInStore * pieceAmount;
                    case DeliveryTimeSetting.NotInStoreDetectionEnum.COMBINE:
                        bool notInStoreEnum = this.Product.NotInStore;
                        if (notInStoreEnum) return false;
                        if (setting.MinAmountInStore == 0)
                            return amountInStore > 0;
                        return amountInStore >= setting.MinAmountInStore * pieceAmount;
                }
                return true;
            }
        }

        /// <summary>
        /// Decides what delivery time to show, checking in order: the next supply date for products
        /// not in store, the forbidden, hidden and sale-forbidden values, and null for sale
        /// products that are not in store. After that, the configured usage mode decides between
        /// the product's own delivery time and the in-store or not-in-store value.
        /// </summary>
        private object getDeliveryTime()
        {
            bool getSet = true;
            DeliveryTimeSetting setting = _BusinessCore.DeliveryTimeSettings;
            bool isInStore = getIsInStore(setting);

            // ALWAYS uses the product's own delivery time. INSTORE uses it only when the product
            // is not in store, and gives ValueForInStore otherwise. NOTINSTORE uses it only when
            // in store, and gives ValueForNotInStore otherwise.
            switch (setting.Mode)
            {
                case DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS:
                    getSet = true;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.INSTORE:
                    getSet = !isInStore;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE:
                    getSet = isInStore;
                    break;
            }

            // Returns whole days from today to the next supply date plus the configured extra
            // days. For example, supply in 3 days plus 2 gives 5.
            if (!isInStore && setting.UseNextSupplyDate && NextSupply > DBEngine.DATETIME_NULL_VALUE)
            {
                DateTime dtSupply = NextSupply.Date.AddDays(setting.NextSupplyPlusDays);
                return (dtSupply - DateTime.Today).Days;
            }

            if (setting.UseValueForForbidden && Product.Forbidden)
                return setting.ValueForForbidden;

            // Forbidden products also match here, so they get the hidden value when only that
            // option is enabled.
            if (setting.UseValueForHidden && (Product.Hidden || Product.Forbidden))
                return setting.ValueForHidden;

            if (setting.UseValueForSaleForbidden && Product.SaleForbidden)
                return setting.ValueForSaleForbidden;

            if (setting.AutoSetUnAvailableForSale && !isInStore && Product.Sale)
            {
                return null;
            }
            if (getSet == true)
            {
                return Product.DeliveryTime;
            }
            else
            {
                if (setting.Mode == DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE)
                    return setting.ValueForNotInStore;
                else
                    return setting.ValueForInStore;
            }
        }

        /// <summary>
        /// Applies the same rules as getDeliveryTime, with every day value multiplied by 24.
        /// </summary>
        private object getDeliveryTimeInHours()
        {
            bool getSet = true;
            DeliveryTimeSetting setting = _BusinessCore.DeliveryTimeSettings;
            bool isInStore = getIsInStore(setting);

            switch (setting.Mode)
            {
                case DeliveryTimeSetting.DeliveryTimeUsage.ALWAYS:
                    getSet = true;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.INSTORE:
                    getSet = !isInStore;
                    break;
                case DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE:
                    getSet = isInStore;
                    break;
            }

            if (!isInStore && setting.UseNextSupplyDate && NextSupply > DBEngine.DATETIME_NULL_VALUE)
            {
                DateTime dtSupply = NextSupply.Date.AddDays(setting.NextSupplyPlusDays);
                // The supply branch gives an int, so 5 days becomes 120. The other branches give
                // doubles.
                return (dtSupply - DateTime.Today).Days * 24;
            }

            if (setting.UseValueForForbidden && Product.Forbidden)
                return setting.ValueForForbidden * 24d;

            if (setting.UseValueForHidden && (Product.Hidden || Product.Forbidden))
                return setting.ValueForHidden * 24d;

            if (setting.UseValueForSaleForbidden && Product.SaleForbidden)
                return setting.ValueForSaleForbidden * 24d;

            if (setting.AutoSetUnAvailableForSale && !isInStore && Product.Sale)
            {
                return null;
            }
            if (getSet == true)
            {
                return Product.DeliveryTime * 24d;
            }
            else
            {
                if (setting.Mode == DeliveryTimeSetting.DeliveryTimeUsage.NOTINSTORE)
                    return setting.ValueForNotInStore * 24d;
                else
                    return setting.ValueForInStore * 24d;
            }
        }



        /// <summary>
        /// When this product is grouped under others, each call returns a new SelectedProduct for
        /// the first of them. When it groups others, it returns itself; otherwise it returns null.
        /// MainGroupingID reads the property twice and so builds two objects.
        /// </summary>
        public SelectedProduct MainGroupingProduct
        {
            get
            {

                //vykreslovani hierarchie produktu
                if (GroupedWithProducts.Count > 0)
                {
                    return new SelectedProduct(_BusinessCore, GroupedWithProducts[0].Product);
                }
                else
                {
                    if (GroupedProducts.Count > 0)
                        return this;
                }

                return null;
            }
        }

        public int MainGroupingID
        {
            get
            {
                if (MainGroupingProduct != null) return MainGroupingProduct.IDProduct;
                else return 0;
            }
        }

        /// <summary>
        /// Allows Picture and Thumbnail to fall back to the main grouping product's images.
        /// </summary>
        public bool UseMainProductPictureEnabled { get; set; }

        /// <summary>
        /// Items of a collection named "SelectedLinked" always show their own picture. Any other
        /// item with no picture of its own uses the main grouping product's picture, when the
        /// fallback is enabled and that product is a different one.
        /// </summary>
        public string Picture
        {
            get
            {
                if (ParentCollection != null && ParentCollection is SelectedProductCollection && ParentCollection.Name == "SelectedLinked")
                    return Product.Picture;
                else
                    if (String.IsNullOrEmpty(Product.Picture) && UseMainProductPictureEnabled && MainGroupingProduct != null && MainGroupingProduct.IDProduct != this.IDProduct)
                {
                    return MainGroupingProduct.Picture;
                }
                else
                    return Product.Picture;
            }
        }

        /// <summary>
        /// Applies the same fallback rules as Picture to the thumbnail.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                if (ParentCollection != null && ParentCollection is SelectedProductCollection && ParentCollection.Name == "SelectedLinked")
                    return Product.Thumbnail;
                else if (String.IsNullOrEmpty(Product.Thumbnail) && UseMainProductPictureEnabled && MainGroupingProduct != null && MainGroupingProduct.IDProduct != this.IDProduct)
                {
                    return MainGroupingProduct.Thumbnail;
                }
                else
                    return Product.Thumbnail;
            }
        }

        #region ceny v ciselnikach
        /// <summary>
        /// Returns the first currency marked as root, or null when none is.
        /// </summary>
        private Currency getRootCurrency()
        {
            CurrencyCollection currencies = _BusinessCore.GetCurrencies();
            foreach (Currency currency in currencies)
            {
                if (currency.IsRoot)
                {
                    return currency;
                }
            }
            return null;
        }
        /// <summary>
        /// Looks first for the product's price in the given list and currency. Failing that, it
        /// looks for the list's price in the root currency and then any price in the list, unless
        /// an action-list rule stops it. It returns null for a null list or a product with no
        /// prices. For example, a list priced only in the root currency returns that price when
        /// asked for another currency.
        /// </summary>
        public Price GetPriceListPrice(PriceList priceList, Currency currency)
        {
            if (priceList != null && Product.Prices.Count > 0)
            {
                for (int i = 0; i < Product.Prices.Count; i++)
                {
                    Price price = Product.Prices[i];
                    if (price.PriceList.IDPriceList == priceList.IDPriceList && price.IDCurrency == currency.IDCurrency)
                        return price;
                }
                // For the default action list, fallback is disabled when action prices apply only
                // to the selected currency. While an action discount is running, it is disabled
                // when conversion is set to apply only when there is no action discount.
                bool hundleActionPrice = true;
                if (priceList.UniqueID == "PRICELIST_DEFAULTACTION")
                {
                    hundleActionPrice = !_BusinessCore.PriceModule.UseActionPriceOnlyForSelectedCurrency;
                    if (hundleActionPrice)
                    {
                        if (IsActionDiscount) hundleActionPrice = !_BusinessCore.PriceModule.UseActionPriceRecalcForOtherCurrencyWHenNoActionDiscount;
                    }
                }
                if (hundleActionPrice)
                {
                    Currency rootCurrency = getRootCurrency();
                    if (rootCurrency != null)
                    {
                        for (int i = 0; i < Product.Prices.Count; i++)
                        {
                            Price price = Product.Prices[i];
                            if (price.PriceList.IDPriceList == priceList.IDPriceList && price.IDCurrency == rootCurrency.IDCurrency)
                                return price;
                        }
                    }
                    for (int i = 0; i < Product.Prices.Count; i++)
                    {
                        Price price = Product.Prices[i];
                        if (price.PriceList.IDPriceList == priceList.IDPriceList)
                            return price;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Converts the chosen list price to the requested currency and returns its net value
        /// boxed, or null when no list price was found.
        /// </summary>
        public object GetPriceListPriceValue(PriceList priceList, Currency currency)
        {
            Price listPrice = GetPriceListPrice(priceList, currency);
            if (listPrice != null)
            {
                CalcPrice calcPrice = new CalcPrice(_BusinessCore, listPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                calcPrice.ExchangeCurrency(currency);
                return calcPrice.Value;
            }
            return null;
        }

        public object GetPriceListPriceValueWithVat(PriceList priceList, Currency currency)
        {
            Price listPrice = GetPriceListPrice(priceList, currency);
            if (listPrice != null)
            {
                CalcPrice calcPrice = new CalcPrice(_BusinessCore, listPrice, _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(Product.IDVATRate));
                // When the stored with-VAT value is the int.MinValue sentinel, it is computed from
                // the active VAT rate before the currency conversion.
                if (listPrice.ValueWithVat == Int32.MinValue) calcPrice.CalculatePricesForVat(calcPrice.CountryVatRate);
                calcPrice.ExchangeCurrency(currency);
                return calcPrice.ValueWithVat;
            }
            return null;
        }
        #endregion ceny v ciselnikach

        /// <summary>
        /// Reads the "SelectedBandedProductID" constraint and keeps a SelectedProduct for it when
        /// that is a positive int other than this product. When no variant is found nothing is
        /// kept, so later reads check again. Any exception returns null.
        /// </summary>
        private SelectedProduct _firstFoundVariant = null;
        public SelectedProduct FirstFoundVariant
        {
            get
            {
                if (_firstFoundVariant != null) return _firstFoundVariant;
                try
                {
                    object sData = GetConstraintValue("SelectedBandedProductID");
                    if (sData != null && sData is int)
                    {
                        int productId = (int)sData;
                        if (productId > 0 && productId != this.IDProduct)
                        {
                            _firstFoundVariant = new SelectedProduct(_BusinessCore, productId);
                        }
                    }
                    return _firstFoundVariant;
                }
                catch
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Joins the calculation log entries, each followed by an HTML line break and a newline, or
        /// returns an empty string when there is no log.
        /// </summary>
        public string PriceCalcLogString
        {
            get
            {
                string val = String.Empty;
                if (PriceCalcLog != null)
                {
                    for (int i = 0; i < PriceCalcLog.Count; i++)
                    {
                        val += PriceCalcLog[i].ToString()+" <br>\n";
                    }

                }
                return val;
            }
        }

        /// <summary>
        /// Built once. In feed mode with deliveries disabled it is an empty collection filled by
        /// hand. Otherwise it holds the delivery methods enabled for a one-product list of this
        /// item. Each method gets its postage price, plus the price of the first payment method
        /// enabled for that delivery.
        /// </summary>
        private DeliveryMethodCollection _availableDeliveries = null;
        public DeliveryMethodCollection AvailableDeliveries
        {
            get
            {
                if (_availableDeliveries == null)
                {
                    if (_BusinessCore.XmlFeedMode)
                    {
                        if (!_BusinessCore.XmlFeedSettings.DeliveriesEnabled)
                        {
                            _availableDeliveries = new DeliveryMethodCollection(_BusinessCore, "EmptyDeliveries");
                            _availableDeliveries.ManuallyFilled = true;
                            return _availableDeliveries;
                        }
                    }
                    string dom = _BusinessCore.DomainForSEO;
                    // Falls back to the current request's domain when no SEO domain is configured.
                    if (string.IsNullOrEmpty(dom)) dom = getCurrentDomain();
                    SelectedProductList prodList = new SelectedProductList(_BusinessCore, this);
                    //get deliveries for product
                    _availableDeliveries = PaymentDeliveryMethodSelector.GetEnabledDeliveries(_BusinessCore, 
                        _BusinessCore.EnabledDeliveriesForEndCustomer, 
                        _BusinessCore.EnabledPaymentsForEndCustomer, 
                        prodList, _BusinessCore.PriceModule.TargetCountry,
                        _BusinessCore.PriceModule.ActiveCurrency, dom, _BusinessCore.ElectronicGoodsSetting,true);
                    if (_availableDeliveries != null)
                    {
                        for (int i = 0; i < _availableDeliveries.Count; i++)
                        {
                            DeliveryMethod deliveryMethod = _availableDeliveries[i];
                            // The combined delivery-and-payment fields start at the int.MinValue
                            // sentinel. They keep it when no payment applies, including free
                            // shipping with PaymentFreeByDelivery set.
                            deliveryMethod.DeliveryAndPaymentPriceForProduct = Int32.MinValue;
                            deliveryMethod.DeliveryAndPaymentPriceWithVatForProduct = Int32.MinValue;
                            CalcPrice deliveryPrice = null;
                            if (!this.Product.FreeShipping)
                            {

                                VATRate forPostageOnly = null;
                                // When shipping VAT follows the ordered products, postage uses the
                                // highest VAT rate in the one-product list.
                                if (_BusinessCore.PriceModule.ShippingVATRateByOrderedProducts)
                                {
                                    forPostageOnly = prodList.GetMaxVATRate(_BusinessCore.PriceModule.ActiveVatCountry);
                                }
                                deliveryPrice = deliveryMethod.GetPostagePrice(
                                     prodList.Weight, prodList.CartPrice, prodList.CartPriceWithVat, 1,
                                     _BusinessCore.PriceModule.TargetCountry, forPostageOnly);

                                deliveryMethod.DeliveryPriceForProduct = deliveryPrice.Value;
                                deliveryMethod.DeliveryPriceWithVatForProduct = deliveryPrice.ValueWithVat;
                            }
                            else
                            {
                                deliveryMethod.DeliveryPriceForProduct = 0;
                                deliveryMethod.DeliveryPriceWithVatForProduct = 0;
                                deliveryPrice = new CalcPrice(_BusinessCore, _BusinessCore.PriceModule.ActiveCurrency, null);
                                deliveryPrice.Value = 0;
                                deliveryPrice.ValueWithVat = 0;
                            }
                            // The payment step is skipped only when shipping is free and payment
                            // is free with delivery.
                            if (!this.Product.FreeShipping || !_BusinessCore.OrderSettings.PaymentFreeByDelivery)
                            {
                                PaymentMethodCollection availablePayments = PaymentDeliveryMethodSelector.GetEnabledPayments(_BusinessCore, 
                                    prodList, _BusinessCore.EnabledCODPaymentsForEndCustomer, 
                                    _BusinessCore.PriceModule.ActiveCurrency, _BusinessCore.PriceModule.TargetCountry, dom,false);
                                availablePayments = PaymentDeliveryMethodSelector.SelectEnabledPaymentsForDelivery(_BusinessCore, availablePayments, deliveryMethod);
                                if (availablePayments.Count > 0)
                                {
                                    PaymentMethod payMethod = availablePayments[0];
                                    CalcPrice paymentPrice = payMethod.GetPaymentPrice(prodList, deliveryPrice,null);

                                    deliveryMethod.DeliveryAndPaymentPriceForProduct = deliveryMethod.DeliveryPriceForProduct + paymentPrice.Value;
                                    deliveryMethod.DeliveryAndPaymentPriceWithVatForProduct = deliveryMethod.DeliveryPriceWithVatForProduct + paymentPrice.ValueWithVat;
                                }
                            }
                        }
                    }
                }
                return _availableDeliveries;
            }
        }

        /// <summary>
        /// Returns ProcentualBasicDiscountWithVat.
        /// </summary>
        public double AppliedDiscountsPercent
        {
            get { return ProcentualBasicDiscountWithVat; }
        }

        /// <summary>
        /// These three fixed answers satisfy ICartItem for an object that is not a cart line: no
        /// cart-item ID (int.MinValue), not a gift, and not bought for points.
        /// </summary>
        public int IDCartItem
        {
            get { return Int32.MinValue; }
        }

        public bool AsGift
        {
            get { return false; }
        }

        public bool BuyedForPoints
        {
            get { return false; }
        }

        /// <summary>
        /// Built once from the base discounts. In server mode, inside a SelectedProductCollection
        /// and with a tree structure, the product's tree-level discounts are appended. A base
        /// collection that is not filled by hand is first copied into one that is, and the tree
        /// discounts are added to the copy.
        /// </summary>
        public override ProductDiscountCollection ProductDiscounts
        {
            get
            {
                if (_ProductDiscounts == null)
                {
                    _ProductDiscounts = base.ProductDiscounts;
                    if (_BusinessCore.ServerMode
                        && _ParentCollection != null && _ParentCollection is SelectedProductCollection
                        && _BusinessCore.TreeStructure!=null)
                    {
                        if (ProductTreeDiscounts != null && ProductTreeDiscounts.Count > 0)
                        {
                            
                            if (!_ProductDiscounts.ManuallyFilled)
                            {
                                ProductDiscountCollection col = new ProductDiscountCollection(_BusinessCore, "ProductDiscounts", this);
                                col.ManuallyFilled = true;
                                for (int i = 0; i < _ProductDiscounts.Count;i++)
                                    col.Add(_ProductDiscounts[i]);
                                _ProductDiscounts = col;
                            }
                            for (int i = 0; i < ProductTreeDiscounts.Count; i++)
                            {
                                _ProductDiscounts.Add(ProductTreeDiscounts[i]);
                            }
                        }
                    }
                }
                return _ProductDiscounts;
            }
        }
        
        protected ProductDiscountCollection _ProductTreeDiscounts = null;
        /// <summary>
        /// Built once as a collection filled by hand and owned by the product, then loaded from the
        /// tree levels the product belongs to.
        /// </summary>
        internal ProductDiscountCollection ProductTreeDiscounts
        {
            get
            {
                if (_ProductTreeDiscounts == null)
                {
                    _ProductTreeDiscounts = new ProductDiscountCollection(_BusinessCore, "ProductTreeDiscounts", _Product);
                    _ProductTreeDiscounts.ManuallyFilled = true;
                    fillTreeDiscounts();
                }
                return _ProductTreeDiscounts;
            }
        }

        /// <summary>
        /// Collects the discounts of every tree level holding the product, each with its nesting
        /// level. It sorts them by nesting level, lowest first, and adds each discount ID once.
        /// Where a discount appears on several levels, its lowest nesting level decides its
        /// position. List.Sort is not stable, so discounts with equal nesting levels may come in
        /// any order.
        /// </summary>
        private void fillTreeDiscounts()
        {
            if (_BusinessCore.TreeStructure != null && _BusinessCore.TreeStructure.AreTreeDiscounts)
            {
                List<DiscountHolder> holders = new List<DiscountHolder>(10 * this.Product.Inlevels.Count);
                for (int levelsInd = 0; levelsInd < this.Product.Inlevels.Count; levelsInd++)
                {
                    int idLevel = this.Product.Inlevels[levelsInd].IDLevel;
                    List<Discount> discounts = _BusinessCore.TreeStructure.getTreeDiscounts(_BusinessCore, idLevel);
                    if (discounts != null && discounts.Count > 0)
                    {
                        foreach (Discount discount in discounts)
                        {
                            if (discount != null)
                            {
                                // Convert.ToInt32 turns a missing (null) constraint into 0, which
                                // sorts that discount first.
                                int nestingLvl=Convert.ToInt32(discount.GetConstraintValue("nestinglevel"));
                                holders.Add(new DiscountHolder() { Discount = discount, NestingLevel = nestingLvl });
                            }
                        }
                    }
                }
                holders.Sort(compareDiscountHoldersByNesting);
                Dictionary<int, bool> dsc = new Dictionary<int, bool>(holders.Count);
                for (int i = 0; i < holders.Count; i++)
                {
                    if (!dsc.ContainsKey(holders[i].Discount.IDDiscount))
                    {
                        _ProductTreeDiscounts.Add(holders[i].Discount);
                        dsc.Add(holders[i].Discount.IDDiscount, true);
                    }
                }

            }
        }

        private class DiscountHolder
        {
            public Discount Discount;
            public int NestingLevel;
        }
        private int compareDiscountHoldersByNesting(DiscountHolder item1, DiscountHolder item2)
        {
            return item1.NestingLevel.CompareTo(item2.NestingLevel);
        }

        /// <summary>
        /// Compares the net unit price with properties to exactly 0. Reading it may trigger
        /// RecalculatePrice.
        /// </summary>
        public bool IsZeroPrice()
        {
            return this.CustomerPrice == 0;
        }

        /// <summary>
        /// True when any level the product belongs to passes IsChildOfLevel for the given ID; a
        /// product with no levels gives false.
        /// </summary>
        public bool IsInLevel(int askedParentID)
        {
            for (int i = 0; i < Product.Inlevels.Count; i++)
            {
                Level l = Product.Inlevels[i].Level;
                if (l.IsChildOfLevel(askedParentID)) return true;
            }
            return false;
        }

        /// <summary>
        /// Options for GetAmountInStore: whether to add up the storerooms, and whether to count
        /// only storerooms for the target country.
        /// </summary>
        public class AmountInStorePreferences
        {
            public bool UseSumOfStorerooms { get; set; }
            public bool OnlyForCountryInSum { get; set; }


        }

        /// <summary>
        /// When summing is requested and the product has storerooms, it returns their total. The
        /// total covers the target country only when requested (null otherwise), and uses free
        /// amounts when reserved stock is subtracted. Otherwise it falls back to AmountInStore,
        /// including that property's per-account override.
        /// </summary>
        public double GetAmountInStore(AmountInStorePreferences setting)
        {
            if (setting.UseSumOfStorerooms && this.ProductInStorerooms.Count > 0)
            {
                Country country = null;
                if (setting.OnlyForCountryInSum)
                    country = _BusinessCore.PriceModule.TargetCountry;
                double count;
                if (SubtractReservedFromAmountInStore)
                    count = this.ProductInStorerooms.GetSumFreeAmount(country);
                else
                    count = this.ProductInStorerooms.GetSumAmount(country);
                return count;
            }
            else
                return this.AmountInStore;
        }

        /// <summary>
        /// True when either free-shipping flag is set on the product.
        /// </summary>
        public bool IsFreeShipping()
        {
            return Product.FreeShipping || Product.FreeShippingForOrder;
        }

        /// <summary>
        /// Reports false regardless of SelectedComponents.
        /// </summary>
        public bool HasComponents
        {
            get { return false; }
        }

        /// <summary>
        /// Read only from the live PricesForProduct, so it is null until Prices has been built,
        /// even if cached PriceValues carry a validity end. Of the two set dates, the earlier one
        /// wins. For example, ends on the 10th and the 5th give the 5th.
        /// </summary>
        public DateTime? PriceValidTo
        {
            get 
            { 
                DateTime? validTo = null;
                if(_ProductPrices != null)
                {
                    if (_ProductPrices.UnitPriceWithProps.ValidTo > DateTime.MinValue) validTo = _ProductPrices.UnitPriceWithProps.ValidTo;
                    if (_ProductPrices.UnitPartBasePrice.ValidTo>DateTime.MinValue)
                    {
                        if (!validTo.HasValue || _ProductPrices.UnitPartBasePrice.ValidTo < validTo.Value) validTo = _ProductPrices.UnitPartBasePrice.ValidTo;
                    }
                }
                return validTo;
            }
        }
    }

}
