/*
 * Creates products and loads them by primary key, by external ID within a nest, or by catalogue
 * number and draft flag. Most related collections are created lazily on first access and then
 * reused. The live category links in Inlevels also seed a separate category list, which level
 * paths edit by index; Inlevels also drives the choice of search-engine category. CloneItemTo
 * copies attributes and chosen collections onto another product, reusing the target's matching
 * rows. Changes to a data part put its number into a set. After the save, each listed part is
 * removed from the set and, where partial updates are enabled, gets an update-state row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading.Tasks;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules.PartialDataExchange;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Product: construction, attributes, category and relation collections, partial data.
    /// </summary>
    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        /// <summary>
        /// Unset number (keys, weights, amounts); no real value is this low.
        /// </summary>
        public const int DEFAULT_NUMBER_VALUE = int.MinValue;

        #region Fields

        /// <summary>
        /// Replaced only when it is null (see CreateAttributes), so the instance created here
        /// persists.
        /// </summary>
        private ProductAttributes _Attributes = new ProductAttributes();

        private Level root;
        private Discount _ActionDiscount;
        private ProductPropertyRefinementCollection _ProductParameters;
        private ProductPropertyRefinementCollection _SelectableProps;
        private GroupVariablePropertyCollection _GroupVariableParameters;
        private PriceCollection _AmountEndPrices;
        private PriceCollection _AllAmountPrices;
        private AmountPriceDataList _importedAmountPrices;
        private DefaultComponentForAssemblyCollection _DefaultComponentsInGroups;
        private ProductAssembly _ProductAssembly;
        /// <summary>
        /// Written only by SetDefaultLevelForSearchengine. It is the root level when the product
        /// has no live category link.
        /// </summary>
        private Level _DefaultLevelForSearch;
        private string _DepartmentCodes;
        private string _DepartmentCategoryCodes;
        private bool _ProductInStoreroomsFromAllItemsDisabled;

        private Price _ReccomendedPrice;
        private Price _ActionPriceForSelCurrency;
        private Price _BuyingPriceForSelCurrency;
        private Price _EndPriceForSelCurrency;
        private Price _RecommendedPriceForSelCurrency;
        private Price _PriceAForSelCurrency;
        private Price _PriceBForSelCurrency;
        private Price _PriceCForSelCurrency;
        private Price _PriceDForSelCurrency;

        private double _NewStoreAmount;
        private DateTime _NewStoreDatum;
        private bool _NewStoreAmountSet;
        private bool _NewStoreDatumSet;
        private bool _AmountInStoreValidityUpdated;
        private bool _needRecalculateReservations;
        private bool _IsForbiddenChanged;
        private bool _IsHiddenChanged;
        private bool _IsManufacturerChanged;
        private int _prevIDManufacturer = 0;
        private EnumSaveState _saveStateBeforeSave = EnumSaveState.UNREAD;
        private bool _LevelPathAssigned;

        /// <summary>
        /// Data parts (PartIDEnum numbers) changed since the last save.
        /// </summary>
        private HashSet<short> _changedDataParts;

        #endregion

        #region Constructors

        /// <summary>
        /// A brand-new product gets its own ProductBase, where the catalogue number and language
        /// texts live.
        /// </summary>
        public Product(BusinessCore inBusinessCore)
            : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore)
        {
            _ProductBase = new ProductBase(inBusinessCore);
        }

        public Product(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public Product(BusinessCore inBusinessCore, int PrimaryKey, Language inLanguage)
            : base(inBusinessCore, PrimaryKey, inLanguage) { }

        public Product(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        public Product(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs) { }

        /// <summary>
        /// Product by its external ID in the nest; a new one with that ID when missing, unless
        /// InvokeErrorOnMissing.
        /// </summary>
        public Product(BusinessCore inBusinessCore, string inExternalID, int NestID, bool InvokeErrorOnMissing)
            : base((int)ISObjectTypeEnum.PRODUCT, inBusinessCore, inExternalID, NestID, InvokeErrorOnMissing)
        {
            // Only a product that was not found, and is therefore created with the external ID,
            // gets a fresh ProductBase; a loaded one keeps its own.
            if (_SaveState == EnumSaveState.INSERTED)
                _ProductBase = new ProductBase(inBusinessCore);
        }

        /// <summary>
        /// The published product (isDraft false) or the draft (isDraft true) with the catalogue
        /// number; EdbItmNotExists when there is none.
        /// </summary>
        public Product(BusinessCore inBusinessCore, string CatalogueNumber, bool isDraft)
            : base(inBusinessCore)
        {
            int pk = FindPrimaryKeyByCatalogueNumber(CatalogueNumber, isDraft);
            // int.MinValue is the lookup's answer for no matching row.
            if (pk == int.MinValue)
                throw new EdbItmNotExists("Product with catalogue number '" + CatalogueNumber + "' not found");
            // The state is set to UNREAD before loading so that LoadByPrimaryKey reads the row
            // into this object.
            _SaveState = EnumSaveState.UNREAD;
            LoadByPrimaryKey(pk);
        }

        /// <summary>
        /// Empty shell for the asynchronous loads.
        /// </summary>
        private Product(BusinessCore inBusinessCore, bool forLoad)
            : base(inBusinessCore) { }

        internal static async Task<Product> GetByPrimaryKeyAsync(BusinessCore core, int IDProduct)
        {
            Product product = new Product(core, true);
            // The UNREAD state marks the empty shell as a product still to be read before the
            // load.
            product._SaveState = EnumSaveState.UNREAD;
            await product.LoadByPrimaryKeyAsync(IDProduct);
            return product;
        }

        internal static async Task<Product> GetByPrimaryKeyAsync(BusinessCore core, int IDProduct, Language inLanguage)
        {
            Product product = new Product(core, true);
            product._SaveState = EnumSaveState.UNREAD;
            await product.LoadByPrimaryKeyAsync(IDProduct, EnumProcedureTypes.Read.ToString(), inLanguage);
            return product;
        }

        /// <summary>
        /// The product with the external ID in the nest; null when missing, or EdbItmNotExists
        /// when InvokeErrorOnMissing.
        /// </summary>
        internal static Task<Product> GetByExternalIDAsync(BusinessCore core, string UID, int NestID, bool InvokeErrorOnMissing)
        {
            Product product = null;
            try
            {
                // Errors are always requested here so that "missing" arrives as EdbItmNotExists
                // and can be turned into null below. The result is already computed, so the
                // returned task is complete.
                product = new Product(core, UID, NestID, true);
            }
            catch (EdbItmNotExists)
            {
                if (InvokeErrorOnMissing) throw;
            }
            return Task.FromResult(product);
        }

        private int FindPrimaryKeyByCatalogueNumber(string catalogueNumber, bool isDraft)
        {
            BusinessObjectConfig cfg = GetConfig();
            BusinessObjectConfig baseCfg = GetConfig(typeof(ProductBase));
            BusinessObjectConfig isoCfg = GetConfig(typeof(ISObject));
            // Table and column names come from the business object configuration, and only the two
            // values travel as SQL parameters. The query joins the product to its base, by
            // catalogue number, and to its ISObject, by the draft flag.
            string sql = "SELECT p." + cfg.GetIdentityName() + " FROM " + cfg.SqlTable + " p"
                + " INNER JOIN " + baseCfg.SqlTable + " b ON b." + baseCfg.GetIdentityName() + " = p." + cfg.FindColumn("IDProductBase").Name
                + " INNER JOIN " + isoCfg.SqlTable + " i ON i." + isoCfg.GetIdentityName() + " = p." + cfg.FindColumn("IDISObject").Name
                + " WHERE b." + baseCfg.FindColumn("CatalogueNumber").Name + " = @CatalogueNumber AND i." + isoCfg.FindColumn("IsDraft").Name + " = @IsDraft";
            object res = _BusinessCore.DBEngineMod.ExecuteScalar(CommandType.Text, sql,
                new SqlParameter("@CatalogueNumber", catalogueNumber), new SqlParameter("@IsDraft", isDraft));
            // ExecuteScalar yields the first column of the first row. If several products match,
            // one of them is returned; if none match, the result is int.MinValue.
            return (res == null || res == DBNull.Value) ? int.MinValue : Convert.ToInt32(res);
        }

        #endregion

        #region BaseBusinessObject

        protected override BaseAttributes Attributes
        {
            get { return _Attributes; }
        }

        protected override void CreateAttributes()
        {
            if (_Attributes == null) _Attributes = new ProductAttributes();
        }

        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        private bool IsInsertedInThisImport
        {
            // True when the product's ISObject was created at or after the time the current import
            // started.
            get { return ISObject.CreatedOn >= _BusinessCore.DateImportStart; }
        }

        /// <summary>
        /// Catalogue number changed: the files move to another folder, so they are sent again.
        /// </summary>
        private void MarkFilesAsChanged()
        {
            ISObject.ServerUpdating = DBEngine.DATETIME_NULL_VALUE;
        }

        public bool AllowImportWhenCategoryMissing
        {
            get { return _AllowImportWhenCategoryMissing ?? false; }
            set { _AllowImportWhenCategoryMissing = value; }
        }

        public string PictureForSearchEngines
        {
            // Falls back to the thumbnail when Picture is null or empty.
            get { return !string.IsNullOrEmpty(Picture) ? Picture : Thumbnail; }
        }

        /// <summary>
        /// Adds the language texts of the language (the existing ones when there are).
        /// </summary>
        public BaseBusinessObject AddNewProductAttrs(Language inLanguage)
        {
            // Reuses the base's texts for that language when they exist, so calling this twice for
            // the same language gives the same object.
            ProductBaseLangAttrs attrs = ProductBase.ProductBaseLangAttrs.FindValueByLanguage(inLanguage.IDLanguage);
            if (attrs == null)
            {
                Type t = typeof(ProductBaseLangAttrs);
                // The new texts are tied to this product's base and to the language through the
                // two named properties, in that order.
                attrs = new ProductBaseLangAttrs(_BusinessCore, new PropertyInfo[] { t.GetProperty("ProductBase"), t.GetProperty("Language") },
                    new BaseBusinessObject[] { ProductBase, inLanguage });
                ProductBase.ProductBaseLangAttrs.Add(attrs);
            }
            // the texts in the active language are the selected ones (Name and the others write to them)
            if (_BusinessCore.ActiveLanguage != null && inLanguage.IDLanguage == _BusinessCore.ActiveLanguage.IDLanguage)
                ProductBase.SelectedProductLangAttrs = attrs;
            return attrs;
        }

        #endregion

        #region Categories

        [ExchangeAttrs(false, "Product")]
        public InlevelsCollection Inlevels
        {
            get
            {
                // Created on first read and kept, so every caller shares one collection;
                // InlevelsFilled tells whether that has happened yet.
                if (_Inlevels == null)
                    _Inlevels = new InlevelsCollectionForProduct(_BusinessCore, "InLevelsForProduct", this);
                return _Inlevels;
            }
            set { _Inlevels = value; }
        }

        public bool InlevelsFilled
        {
            get { return _Inlevels != null; }
        }

        public async Task LoadInlevelsAsync()
        {
            // Does nothing once the collection exists, whether it was created here or by the
            // Inlevels getter, so items are read asynchronously at most once.
            if (_Inlevels == null)
            {
                _Inlevels = new InlevelsCollectionForProduct(_BusinessCore, "InLevelsForProduct", this);
                await _Inlevels.ReadItemsAsync(0);
            }
        }

        /// <summary>
        /// The levels of the category links that are not being deleted.
        /// </summary>
        private List<Level> getLevelList(InlevelsCollection inlevels)
        {
            List<Level> list = new List<Level>();
            for (int i = 0; i < inlevels.Count; i++)
            {
                Inlevels inlevel = inlevels[i];
                // Links already marked for deletion are skipped, so every check built on this list
                // sees only the categories that will remain.
                if (inlevel.IsSignedAsDeleted) continue;
                Level level = inlevel.Level;
                if (level != null) list.Add(level);
            }
            return list;
        }

        /// <summary>
        /// Whether the product is in the level (or, with withSubLevels, in one of its sub-levels).
        /// </summary>
        public bool IsInLevel(Level level, bool withSubLevels)
        {
            foreach (Level l in getLevelList(Inlevels))
            {
                if (l.IDLevel == level.IDLevel) return true;
                // With withSubLevels, a product in Books/Novels counts as in Books as well.
                if (withSubLevels && l.IsChildOfLevel(level.IDLevel)) return true;
            }
            return false;
        }

        /// <summary>
        /// The same by the level's unique ID; false for an unknown level.
        /// </summary>
        public bool IsInLevel(string levelUniqueID, bool withSubLevels)
        {
            // A null or empty ID, or one with no level, gives false without touching Inlevels.
            Level level = string.IsNullOrEmpty(levelUniqueID) ? null : _BusinessCore.GetLevelByExternalID(levelUniqueID);
            return level != null && IsInLevel(level, withSubLevels);
        }

        public LevelCollection ProductLevels
        {
            get
            {
                if (_ProductLevels == null)
                    _ProductLevels = new ProductLevelCollection(_BusinessCore, "ProductLevels", this);
                return _ProductLevels;
            }
            set { _ProductLevels = value; }
        }

        /// <summary>
        /// The categories the level paths name, first the product's own (root excluded); setting a
        /// path replaces one of them, and the save links the product to exactly these.
        /// </summary>
        private ProductLevelCollection InCategoriesForLevelPath
        {
            get
            {
                // Built only once; later reads and setLevelPath work on this list, not on
                // Inlevels.
                if (_inCategoriesForLevelPath == null)
                {
                    List<Level> levels = new List<Level>();
                    Level rootLevel = _BusinessCore.GetLevelRoot();
                    // A product being inserted starts with an empty list; any other product starts
                    // with its live category links, except the root level.
                    if (SaveState != EnumSaveState.INSERTED)
                        foreach (Level l in getLevelList(Inlevels))
                            if (rootLevel == null || l.IDLevel != rootLevel.IDLevel)
                                levels.Add(l);
                    SetCategoriesForLevelPath(levels);
                }
                return _inCategoriesForLevelPath;
            }
        }

        private void SetCategoriesForLevelPath(List<Level> levels)
        {
            _inCategoriesForLevelPath = new ProductLevelCollection(_BusinessCore, "InCategoriesForLevelPath", this);
            // Marked as manually filled so its items come from the list below.
            _inCategoriesForLevelPath.ManuallyFilled = true;
            foreach (Level l in levels)
                _inCategoriesForLevelPath.Add(l);
        }

        /// <summary>
        /// Path of level names from the top ("Books/Novels") of the first category.
        /// </summary>
        public string LevelPath
        {
            get { return _BusinessCore.ActiveLanguage == null ? string.Empty : getLevelPath(0); }
            set { setLevelPath(0, value); }
        }

        public bool LevelPathAssigned
        {
            get { return _LevelPathAssigned; }
        }

        /// <summary>
        /// Puts the level the path names at the index of the category list; an empty path drops
        /// the categories from the index on. EdbItmNotExists when no level has that path.
        /// </summary>
        private void setLevelPath(int index, string path)
        {
            // The flag is set before the lookup, so it stays true even when the path is not found
            // and an exception is thrown.
            _LevelPathAssigned = true;
            List<Level> levels = new List<Level>();
            // The categories before the index are kept. With [A, B, C], index 1 and path "X/Y",
            // the result is [A, level of X/Y, C]; with an empty path it is [A].
            for (int i = 0; i < InCategoriesForLevelPath.Count && i < index; i++)
                levels.Add(InCategoriesForLevelPath[i]);
            if (!string.IsNullOrEmpty(path))
            {
                Level level = FindLevelByPath(path);
                if (level == null)
                    throw new EdbItmNotExists("Level with path '" + path + "' not found");
                // The new level goes right after the kept ones. With [A] and index 3, the result
                // is [A, new], so the level lands at position 1 and not at position 3.
                levels.Add(level);
                for (int i = index + 1; i < InCategoriesForLevelPath.Count; i++)
                    levels.Add(InCategoriesForLevelPath[i]);
            }
            SetCategoriesForLevelPath(levels);
        }

        /// <summary>
        /// Walks the level tree from the root by the names of the path ("A/B/C"); the root's own
        /// name may start the path.
        /// </summary>
        private Level FindLevelByPath(string path)
        {
            Level level = _BusinessCore.GetLevelRoot();
            // Empty segments are dropped, so "Books//Novels" and "/Books/Novels/" both give Books,
            // Novels. A path made only of slashes gives the root.
            string[] names = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int n = 0; n < names.Length && level != null; n++)
            {
                string name = names[n].Trim();
                // Skips a first name equal to the root's name, so "Root/Books" and "Books" find
                // the same level when the root is named Root.
                if (n == 0 && string.Equals(level.Name, name, StringComparison.CurrentCultureIgnoreCase))
                    continue;
                Level next = null;
                LevelCollection children = level.ChildLevels;
                // Names are compared case-insensitively in the current culture. Among children
                // with the same name, the first one wins.
                for (int i = 0; i < children.Count && next == null; i++)
                    if (string.Equals(children[i].Name, name, StringComparison.CurrentCultureIgnoreCase))
                        next = children[i];
                // A name with no matching child leaves null, which ends the loop, so the whole
                // path returns null.
                level = next;
            }
            return level;
        }

        /// <summary>
        /// Chooses the category used for search engine feeds: the first or the deepest one.
        /// </summary>
        private void SetDefaultLevelForSearchengine()
        {
            // The product's own selection method applies when set; otherwise the default from
            // BusinessCore is used.
            SetDefaultLevelForSearchengine(_feedLevelSelectionMethod ?? _BusinessCore.getDefaultFeedLevelSelectionMethod());
        }

        private void SetDefaultLevelForSearchengine(XmlFeedSettings.EnumLevelSelectionMethod method)
        {
            _DefaultLevelForSearch = null;
            int depth = -1;
            foreach (Level l in getLevelList(Inlevels))
            {
                if (method == XmlFeedSettings.EnumLevelSelectionMethod.FIRST)
                {
                    _DefaultLevelForSearch = l;
                    break;
                }
                // Depth is the number of parent levels. A strict greater-than keeps the earlier
                // link on a tie: for depths 1, 3, 3 the first level of depth 3 is chosen.
                int d = l.ParentLevels.Count;
                if (d > depth)
                {
                    depth = d;
                    _DefaultLevelForSearch = l;
                }
            }
            if (_DefaultLevelForSearch == null)
                _DefaultLevelForSearch = _BusinessCore.GetLevelRoot();
        }

        #endregion

        #region Relations and components

        [ExchangeAttrs(false, "Product")]
        public ComponentOfProductCollection ComponentOfProducts
        {
            get
            {
                if (_ComponentOfProducts == null)
                    _ComponentOfProducts = new ComponentOfProductCollection(_BusinessCore, "ComponentOfProducts", this);
                return _ComponentOfProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public ComponentGroupForProductCollection ComponentGroupForProducts
        {
            get
            {
                if (_ComponentGroupForProducts == null)
                    _ComponentGroupForProducts = new ComponentGroupForProductCollection(_BusinessCore, "ComponentGroupForProducts", this);
                return _ComponentGroupForProducts;
            }
        }

        private ComponentGroupForProduct FindBuiltinComponentGroup(bool fixedGroup)
        {
            for (int i = 0; i < ComponentGroupForProducts.Count; i++)
            {
                ComponentGroup group = ComponentGroupForProducts[i].ComponentGroup;
                // Links without a group are skipped. The first link whose group carries the
                // built-in flag for the requested kind is returned.
                if (group != null && (fixedGroup ? group.IsDefaultFixed : group.IsDefaultOptional))
                    return ComponentGroupForProducts[i];
            }
            return null;
        }

        private ComponentGroupForProduct FixedComponentsGroup
        {
            get { return FindBuiltinComponentGroup(true); }
        }

        private ComponentGroupForProduct OptionalComponentsGroup
        {
            get { return FindBuiltinComponentGroup(false); }
        }

        /// <summary>
        /// The product's link to the group (a new one when it has none).
        /// </summary>
        public ComponentGroupForProduct AddComponentGroup(ComponentGroup group)
        {
            // Matching is by group ID, so adding a group the product already has returns the
            // existing link.
            ComponentGroupForProduct item = ComponentGroupForProducts.FindByComponentGroup(group.IDComponentGroup);
            if (item == null)
            {
                item = new ComponentGroupForProduct(_BusinessCore, this, group, true);
                ComponentGroupForProducts.Add(item);
            }
            return item;
        }

        /// <summary>
        /// An assembly gets its link to the built-in group of fixed components when it lacks one.
        /// </summary>
        public void EnsureFixedComponentsGroup()
        {
            EnsureBuiltinComponentGroup(true);
        }

        /// <summary>
        /// An assembly gets its link to the built-in group of optional components when it lacks one.
        /// </summary>
        public void EnsureOptionalComponentsGroup()
        {
            EnsureBuiltinComponentGroup(false);
        }

        private void EnsureBuiltinComponentGroup(bool fixedGroup)
        {
            // Non-assemblies, and assemblies that already link the built-in group of that kind,
            // are left unchanged.
            if (!IsAssembly || FindBuiltinComponentGroup(fixedGroup) != null)
                return;
            ComponentGroupCollection groups = _BusinessCore.GetComponentGroups();
            for (int i = 0; i < groups.Count; i++)
            {
                // The first group of the shop flagged as the built-in group of that kind is
                // linked. If no such group exists, nothing is added.
                if (fixedGroup ? groups[i].IsDefaultFixed : groups[i].IsDefaultOptional)
                {
                    AddComponentGroup(groups[i]);
                    return;
                }
            }
        }

        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.GROUPED)]
        public GroupedProductCollection GroupedProducts
        {
            get
            {
                if (_GroupedProducts == null)
                    _GroupedProducts = new GroupedProductCollection(_BusinessCore, "GroupedProducts", this);
                return _GroupedProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        [DefaultPropertyValueAttribute("Significance", (short)CoupledProduct.EnumCoupledSignficance.GROUPED)]
        public GroupedWithProductCollection GroupedWithProducts
        {
            get
            {
                if (_GroupedWithProducts == null)
                    _GroupedWithProducts = new GroupedWithProductCollection(_BusinessCore, "GroupedWithProducts", this);
                return _GroupedWithProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public AlternateProductCollection AlternateProducts
        {
            get
            {
                if (_AlternateProducts == null)
                    _AlternateProducts = new AlternateProductCollection(_BusinessCore, "AlternateProducts", this);
                return _AlternateProducts;
            }
        }

        [ExchangeAttrs(false, "Product")]
        public AlternateToProductCollection AlternateToProducts
        {
            get
            {
                if (_AlternateToProducts == null)
                    _AlternateToProducts = new AlternateToProductCollection(_BusinessCore, "AlternateToProducts", this);
                return _AlternateToProducts;
            }
        }

        public bool CoupledProductsFilled { get { return _CoupledProducts != null; } }
        public bool ProductLevelsFilled { get { return _ProductLevels != null; } }

        public bool IsAssembly
        {
            // Both plain and configurable assemblies count.
            get { return Type == (short)EnumProductType.ASSEMBLY || Type == (short)EnumProductType.CONFIGURABLEASSEMBLY; }
        }

        /// <summary>
        /// The product's currency, else the shop's default one.
        /// </summary>
        public Currency GetDefaultCurrency()
        {
            return Currency ?? _BusinessCore.PriceModule.DefaultCurrency;
        }

        /// <summary>
        /// The rate of the product's VAT rate in the active VAT country.
        /// </summary>
        public CountryVATRate GetActiveVatRateForProduct()
        {
            // The rate is looked up by the product's IDVATRate in the VAT rates of the active VAT
            // country.
            return _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(IDVATRate);
        }
        public bool ProductParametersFilled { get { return _ProductParameters != null; } }
        public bool ProductPropertyRefinementsFilled { get { return _ProductPropertyRefinements != null; } }
        public bool SelectablePropsFilled { get { return _SelectableProps != null; } }

        /// <summary>
        /// The stock row of the storeroom (a new one when the product has none there).
        /// </summary>
        public ProductInStoreroom AddNewStoreroom(Storeroom storeroom)
        {
            // Matching is by storeroom ID, so each storeroom gets at most one stock row per
            // product.
            ProductInStoreroom item = ProductInStorerooms.FindByStoreroom(storeroom.IDStoreroom);
            if (item == null)
            {
                item = new ProductInStoreroom(_BusinessCore, this, storeroom, true);
                ProductInStorerooms.Add(item);
            }
            return item;
        }

        public Task<ProductInStoreroom> AddNewStoreroomAsync(Storeroom storeroom)
        {
            // Runs synchronously and returns a task that is already completed.
            return Task.FromResult(AddNewStoreroom(storeroom));
        }

        #endregion

        #region Cloning

        /// <summary>
        /// Copies this product into the target (a new product, the draft, or an existing product
        /// an import merges into): its attributes except omitFields, its base and the parts the
        /// options name. The target's existing parts are reused and overwritten, missing ones are
        /// added. Pictures are shared (same guids) unless the options leave them out.
        /// </summary>
        public void CloneItemTo(Product target, CloneProductOptions options, string[] omitFields)
        {
            // The links to the product's own ISObject, base and setting holder are never copied.
            List<string> omit = new List<string>(omitFields ?? new string[0]);
            // These are added to omitFields for the product row only. The base copy below gets
            // omitFields plus, unless the options ask for it, CatalogueNumber, because a catalogue
            // number identifies a product.
            omit.AddRange(new string[] { "IDISObject", "IDProductBase", "IDSettingHolder" });
            base.CloneItem(target, omit.ToArray());
            List<string> baseOmit = new List<string>(omitFields ?? new string[0]);
            if (!options.WithCatalogueNumber) baseOmit.Add("CatalogueNumber");
            // options must not be null, because it is read without a check. A null omitFields acts
            // as an empty list.
            ProductBase.CloneItem(target.ProductBase, baseOmit.ToArray());
            if (options.WithLangAttrs)
                for (int i = 0; i < ProductBase.ProductBaseLangAttrs.Count; i++)
                {
                    ProductBaseLangAttrs attrs = ProductBase.ProductBaseLangAttrs[i];
                    // AddNewProductAttrs reuses the target's texts for the same language, so
                    // repeated copies overwrite them instead of adding duplicates.
                    attrs.CloneItem(target.AddNewProductAttrs(attrs.Language));
                }
            if (!options.WithPictures)
            {
                target.Picture = string.Empty;
                target.Thumbnail = string.Empty;
            }
            if (options.WithPrices)
                for (int i = 0; i < AllPrices.Count; i++)
                {
                    Price price = AllPrices[i];
                    // Prices are matched in the target by currency, price list and minimum amount
                    // before being overwritten.
                    price.CloneItem(target.AddNewAllPrice(price.Currency, price.PriceList, price.MinAmount));
                }
            if (options.WithInlevels)
                foreach (Level level in getLevelList(Inlevels))
                    target.AddNewLevel(level);
            if (options.WithParameters)
                for (int i = 0; i < ProductParameters.Count; i++)
                {
                    ProductPropertyRefinement ppr = ProductParameters[i];
                    // Parameters whose property ID is in IgnoredParameters are not copied. A null
                    // list ignores none.
                    if (options.IgnoredParameters == null || Array.IndexOf(options.IgnoredParameters, ppr.Property.IDProperty) < 0)
                        ppr.CloneItem(target.AddNewProductParameter(ppr.Property));
                }
            if (options.WithSelectableProps)
                for (int i = 0; i < SelectableProps.Count; i++)
                    SelectableProps[i].CloneItem(target.AddNewSelectableProperty(SelectableProps[i].Property));
            if (options.WithStorerooms)
                for (int i = 0; i < ProductInStorerooms.Count; i++)
                    ProductInStorerooms[i].CloneItem(target.AddNewStoreroom(ProductInStorerooms[i].Storeroom));
            if (options.WithCoupledProducts)
            {
                // Each coupled link is copied with the significance of the collection it came
                // from, so a recommended product stays recommended in the target.
                CloneCoupled(target, BandedProducts, CoupledProduct.EnumCoupledSignficance.BANDED);
                CloneCoupled(target, RecommendedProducts, CoupledProduct.EnumCoupledSignficance.RECOMMENDED);
                CloneCoupled(target, SpeciallyRecommendedProducts, CoupledProduct.EnumCoupledSignficance.SPECIALLYRECOMMENDED);
                CloneCoupled(target, AlternateProducts, CoupledProduct.EnumCoupledSignficance.ALTERNATIVE);
            }
            if (options.WithAutoGroupedProducts)
                CloneCoupled(target, GroupedProducts, CoupledProduct.EnumCoupledSignficance.GROUPED);
            if (options.WithComponentGroups)
                for (int i = 0; i < ComponentGroupForProducts.Count; i++)
                {
                    ComponentGroupForProduct group = ComponentGroupForProducts[i];
                    ComponentGroupForProduct copy = null;
                    // The target's link is found by group ID, so a group the target already has is
                    // overwritten, not duplicated.
                    for (int j = 0; j < target.ComponentGroupForProducts.Count && copy == null; j++)
                        if (target.ComponentGroupForProducts[j].IDComponentGroup == group.IDComponentGroup)
                            copy = target.ComponentGroupForProducts[j];
                    if (copy == null)
                    {
                        Type t = typeof(ComponentGroupForProduct);
                        // A missing link is created for the target assembly and the same group,
                        // through the two named properties.
                        copy = new ComponentGroupForProduct(_BusinessCore, new PropertyInfo[] { t.GetProperty("ProductAssembly"), t.GetProperty("ComponentGroup") },
                            new BaseBusinessObject[] { target, group.ComponentGroup });
                        target.ComponentGroupForProducts.Add(copy);
                    }
                    group.CloneItem(copy);
                }
            if (options.WithExternalCategories)
                for (int i = 0; i < ExternalCategories.Count; i++)
                {
                    ExternalCategoryForProduct category = ExternalCategories[i];
                    // One external category per service: the target's row for the same service is
                    // reused or created, then overwritten.
                    ExternalCategoryForProduct copy = target.ExternalCategories.FindService((EnumExternalService)category.ExternalService);
                    if (copy == null)
                    {
                        copy = new ExternalCategoryForProduct(_BusinessCore, new PropertyInfo[] { typeof(ExternalCategoryForProduct).GetProperty("Product") }, new object[] { target });
                        target.ExternalCategories.Add(copy);
                    }
                    category.CloneItem(copy);
                }
        }

        public Task CloneItemToAsync(Product target, CloneProductOptions options, string[] omitFields)
        {
            // Runs synchronously and returns a completed task.
            CloneItemTo(target, options, omitFields);
            return Task.FromResult(0);
        }

        private void CloneCoupled(Product target, CoupledProductCollection coupled, CoupledProduct.EnumCoupledSignficance significance)
        {
            for (int i = 0; i < coupled.Count; i++)
                coupled[i].CloneItem(target.AddNewCoupledProduct(coupled[i].BandedProduct, significance));
        }

        #endregion

        #region Partial data

        /// <summary>
        /// Sets an attribute of a data part (PartIDEnum number) and notes the part as changed.
        /// </summary>
        private T SetPartialDataAttribute<T>(ref T Value, T newValue, short dataPart, string propName)
        {
            T result = SetAttrribute(ref Value, newValue, propName);
            // The part is marked only when the value returned by SetAttrribute differs from the
            // one Value holds after that call.
            if (!EqualityComparer<T>.Default.Equals(Value, result))
                MarkDataPartChanged(dataPart);
            return result;
        }

        private BaseBusinessObject SetPartialDataProperty(BaseBusinessObject Value, BaseBusinessObject newValue, ref int ValueID, int newValueID, short dataPart, string propName)
        {
            int prevID = ValueID;
            BaseBusinessObject result = SetProperty(Value, newValue, ref ValueID, newValueID, propName);
            // Compares the key before and after the call, so the part is marked only when the
            // referenced object's ID changed.
            if (prevID != ValueID)
                MarkDataPartChanged(dataPart);
            return result;
        }

        private void MarkDataPartChanged(short dataPart)
        {
            // The set is created on first use; adding the same part again keeps one entry.
            if (_changedDataParts == null) _changedDataParts = new HashSet<short>();
            _changedDataParts.Add(dataPart);
            MarkPartiallyUpdated();
        }

        /// <summary>
        /// Save state of a collection of a data part; a change notes the part as changed.
        /// </summary>
        private EnumSaveState WriteCollectionToSaveInfosPartial(BasicCollection coll, short dataPart, string property)
        {
            EnumSaveState state = WriteCollectionToSaveInfos(coll, property);
            if (state != EnumSaveState.UNCHANGED)
                MarkDataPartChanged(dataPart);
            return state;
        }

        private bool IsAnyPartialDataUpdatedAndNotSaved(PartIDEnum dataPart)
        {
            // PRODUCT means the product as a whole, so it asks whether any part is pending; every
            // other part asks only for itself.
            return _changedDataParts != null && (dataPart == PartIDEnum.PRODUCT ? _changedDataParts.Count > 0 : _changedDataParts.Contains((short)dataPart));
        }

        /// <summary>
        /// Saves a collection of a data part; when it changed, the part's update state records
        /// the change time (where partial updates are enabled).
        /// </summary>
        private void PartDataCollectionSave(bool CheckVersion, BasicCollection coll, PartIDEnum dataPart, string property)
        {
            // The state is taken before SaveCollection, so it reflects the changes that the save
            // is about to write.
            bool changed = coll.GetTotalSaveState() != EnumSaveState.UNCHANGED;
            coll.SaveCollection(CheckVersion);
            if (changed)
                SavePartialUpdateState((short)dataPart, CheckVersion);
        }

        private async Task PartDataCollectionSaveAsync(bool CheckVersion, BasicCollection coll, PartIDEnum dataPart, string property)
        {
            bool changed = coll.GetTotalSaveState() != EnumSaveState.UNCHANGED;
            await coll.SaveCollectionAsync(CheckVersion);
            if (changed)
                SavePartialUpdateState((short)dataPart, CheckVersion);
        }

        private void SavePartialUpdateState(short dataPart, bool CheckVersion)
        {
            // The part leaves the pending set even where partial updates are disabled, so it is
            // not reported again.
            if (_changedDataParts != null) _changedDataParts.Remove(dataPart);
            if (!_BusinessCore.IsPartialUpdateEnabled(dataPart)) return;
            ISObjectPartialUpdateState state = new ISObjectPartialUpdateState(_BusinessCore, ISObject, dataPart, true);
            // The update state is stamped with local time.
            state.ChangedOn = DateTime.Now;
            state.Save(CheckVersion);
        }

        /// <summary>
        /// The attribute parts changed in this save get their update state too.
        /// </summary>
        protected override void Trigger_AfterSave(bool CheckVersion)
        {
            // Parts changed by attribute setters get their update state before the base trigger
            // runs.
            SaveChangedPartialUpdateStates(CheckVersion);
            base.Trigger_AfterSave(CheckVersion);
        }

        protected override async Task Trigger_AfterSaveAsync(bool CheckVersion)
        {
            SaveChangedPartialUpdateStates(CheckVersion);
            await base.Trigger_AfterSaveAsync(CheckVersion);
        }

        private void SaveChangedPartialUpdateStates(bool CheckVersion)
        {
            if (_changedDataParts != null)
                foreach (short dataPart in new List<short>(_changedDataParts))
                    SavePartialUpdateState(dataPart, CheckVersion);
        }

        #endregion
    }
}
