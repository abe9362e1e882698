/*
 * Holds one product's setting for one catalogue property: its column values sit in an attributes
 * object, next to a lazily loaded collection of text-value links and a product-level default that
 * falls back to the property's own default whenever a column holds its unset sentinel
 * (int.MinValue for numbers, DBEngine.DATETIME_NULL_VALUE for dates). Typed access goes through
 * ParamValue, MinParamValue and MaxParamValue, which switch on Property.Type and send enum and
 * value-list input into the DefaultPropertyTextValue setter, PossibleValues and the
 * AddNewTextValue and AddProductPropertyTextValueRefinement helpers. SaveAttrs writes the default
 * text value first, then the row, then the link collection unless the row was deleted. CloneItem
 * and CopyTo carry these links and defaults over to another instance.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Xml;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Catalogue.Products;


namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Reprezentuje prirazeny parametr k produktu. Vyuzitelny pro filtraci produktu.
    /// </summary>
    public class ProductPropertyRefinement : BaseBusinessObject
    {
        // Atributy
        private ProductPropertyRefinementAttributes _Attributes = new ProductPropertyRefinementAttributes();

        // Cizi klice
        private Product _Product = null;
        /// <summary>
        /// Cached Property object, filled by the Property getter; every merged getter below
        /// (DateFrom, DefaultNumber, MustChoose and the others) reads through it when its own
        /// column is unset, so those getters need a resolvable Property.
        /// </summary>
        private Property _Property = null;

        // Vlastni promene
        private ProductPropertyTextValueRefinementCollection _ProductPropertyTextValueRefinements = null;
        /// <summary>
        /// Default text value object; its ID lives in _Attributes.IDDefaultPropertyTextValue, which
        /// the DefaultPropertyTextValue setter keeps in step, while AddNewDefaultTextValue writes
        /// this field directly.
        /// </summary>
        private PropertyTextValue _DefaultPropertyTextValue = null;
        /// <summary>
        /// Cached link to the default text value; null means not found yet, so the
        /// DefaultProductPropertyTextValueRefinement getter repeats
        /// SetDefaultProductPropertyTextValueRefinement on every read until a link is found.
        /// </summary>
        private ProductPropertyTextValueRefinement _DefaultProductPropertyTextValueRefinement = null;

        /// <summary>
        /// Static, so one value serves every instance; GetPrimaryKeyLabelLower fills it on first
        /// use and keeps only a non-empty result.
        /// </summary>
        private static string _primaryKeyLabelLower;        // cache pro nazev primarniho klice

        /// <summary>
        /// Unikatni klic
        /// </summary>
        public int IDProductPropertyRefinement
        {
            // Read straight from the attributes without CheckAttributes, unlike the other column
            // getters, and with no setter, so the key cannot be changed through this class.
            get { return _Attributes.IDProductPropertyRefinement; }
        }

        /// <summary>
        /// IDProperty
        /// </summary>
        public int IDProperty
        {
            get
            {
                // Each column getter calls CheckAttributes with the column name before reading,
                // while the matching setter passes SetAttrribute the property name, including any
                // DB_ prefix; new columns follow the same pattern.
                CheckAttributes("IDProperty");
                return _Attributes.IDProperty;
            }
            // Internal setter that passes no property name to SetAttrribute; CreateNew bypasses it
            // and writes the attribute field directly.
            internal set { _Attributes.IDProperty = SetAttrribute(ref _Attributes.IDProperty, value); }
        }

        /// <summary>
        /// IDProduct
        /// </summary>
        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
            internal set { _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value); }
        }

        /// <summary>
        /// IDDefaultPropertyTextValue
        /// </summary>
        public int IDDefaultPropertyTextValue
        {
            get
            {
                CheckAttributes("IDDefaultPropertyTextValue");
                return _Attributes.IDDefaultPropertyTextValue;
            }
            internal set { _Attributes.IDDefaultPropertyTextValue = SetAttrribute(ref _Attributes.IDDefaultPropertyTextValue, value); }
        }

        /// <summary>
        /// MustChoose
        /// </summary>
        [ExchangeAttrs(true)]
        public bool? DB_MustChoose
        {
            // Nullable: null means the product does not override the flag, and the merged
            // MustChoose property then falls back to Property.MustChoose.
            get
            {
                CheckAttributes("MustChoose");
                return _Attributes.MustChoose;
            }
            set { _Attributes.MustChoose = SetAttrribute(ref _Attributes.MustChoose, value, "DB_MustChoose"); }
        }

        /// <summary>
        /// Ordering
        /// </summary>
        [ExchangeAttrs(true)]
        public int Ordering
        {
            // GetOrderingProperty returns this property's name as the string "Ordering", so
            // renaming the property means changing that string as well.
            get
            {
                CheckAttributes("Ordering");
                return _Attributes.Ordering;
            }
            set { _Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value, "Ordering"); }
        }

        /// <summary>
        /// Selectable
        /// </summary>
        [ExchangeAttrs(true)]
        public bool Selectable
        {
            // When false, the DefaultPropertyTextValue setter and SetParamValue_ValueList cut the
            // link collection down to the default link, or empty it when the default is cleared.
            get
            {
                CheckAttributes("Selectable");
                return _Attributes.Selectable;
            }
            set { _Attributes.Selectable = SetAttrribute(ref _Attributes.Selectable, value, "Selectable"); }
        }

        /// <summary>
        /// IntervalStep
        /// </summary>
        [ExchangeAttrs(true)]
        public double IntervalStep
        {
            // IntervalStep, IntervalStepExtraCharge and InitialCharge have no property-level
            // fallback in this class; their stored values are returned as they are.
            get
            {
                CheckAttributes("IntervalStep");
                return _Attributes.IntervalStep;
            }
            set { _Attributes.IntervalStep = SetAttrribute(ref _Attributes.IntervalStep, value, "IntervalStep"); }
        }

        /// <summary>
        /// IntervalStepExtraCharge
        /// </summary>
        [ExchangeAttrs(true)]
        public double IntervalStepExtraCharge
        {
            get
            {
                CheckAttributes("IntervalStepExtraCharge");
                return _Attributes.IntervalStepExtraCharge;
            }
            set { _Attributes.IntervalStepExtraCharge = SetAttrribute(ref _Attributes.IntervalStepExtraCharge, value, "IntervalStepExtraCharge"); }
        }

        /// <summary>
        /// InitialCharge
        /// </summary>
        [ExchangeAttrs(true)]
        public double InitialCharge
        {
            get
            {
                CheckAttributes("InitialCharge");
                return _Attributes.InitialCharge;
            }
            set { _Attributes.InitialCharge = SetAttrribute(ref _Attributes.InitialCharge, value, "InitialCharge"); }
        }

        /// <summary>
        /// DateFrom
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime DB_DateFrom
        {
            // The DB_ date, step and number range columns hold the raw product values; an unset
            // sentinel in them makes the merged getters DateFrom, DateTo, DateStep, NumberFrom,
            // NumberTo and NumberStep return the Property's value instead.
            get
            {
                CheckAttributes("DateFrom");
                return _Attributes.DateFrom;
            }
            set { _Attributes.DateFrom = SetAttrribute(ref _Attributes.DateFrom, value, "DB_DateFrom"); }
        }

        /// <summary>
        /// DateTo
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime DB_DateTo
        {
            get
            {
                CheckAttributes("DateTo");
                return _Attributes.DateTo;
            }
            set { _Attributes.DateTo = SetAttrribute(ref _Attributes.DateTo, value, "DB_DateTo"); }
        }

        /// <summary>
        /// DateStep
        /// </summary>
        [ExchangeAttrs(true)]
        public double DB_DateStep
        {
            get
            {
                CheckAttributes("DateStep");
                return _Attributes.DateStep;
            }
            set { _Attributes.DateStep = SetAttrribute(ref _Attributes.DateStep, value, "DB_DateStep"); }
        }

        /// <summary>
        /// NumberFrom
        /// </summary>
        [ExchangeAttrs(true)]
        public double DB_NumberFrom
        {
            get
            {
                CheckAttributes("NumberFrom");
                return _Attributes.NumberFrom;
            }
            set { _Attributes.NumberFrom = SetAttrribute(ref _Attributes.NumberFrom, value, "DB_NumberFrom"); }
        }

        /// <summary>
        /// NumberTo
        /// </summary>
        [ExchangeAttrs(true)]
        public double DB_NumberTo
        {
            get
            {
                CheckAttributes("NumberTo");
                return _Attributes.NumberTo;
            }
            set { _Attributes.NumberTo = SetAttrribute(ref _Attributes.NumberTo, value, "DB_NumberTo"); }
        }

        /// <summary>
        /// NumberStep
        /// </summary>
        [ExchangeAttrs(true)]
        public double DB_NumberStep
        {
            get
            {
                CheckAttributes("NumberStep");
                return _Attributes.NumberStep;
            }
            set { _Attributes.NumberStep = SetAttrribute(ref _Attributes.NumberStep, value, "DB_NumberStep"); }
        }

        /// <summary>
        /// DefaultDate
        /// </summary>
        [ExchangeAttrs(true)]
        public DateTime DB_DefaultDate
        {
            // Shared by DATE and DATETIME properties; DATETIME_NULL_VALUE here makes DefaultDate
            // and GetDefaultDateValue fall back to Property.DefaultDate, and makes ParamValue
            // report null outside XML feed mode.
            get
            {
                CheckAttributes("DefaultDate");
                return _Attributes.DefaultDate;
            }
            set { _Attributes.DefaultDate = SetAttrribute(ref _Attributes.DefaultDate, value, "DB_DefaultDate"); }
        }

        /// <summary>
        /// DefaultNumber
        /// </summary>
        [ExchangeAttrs(true)]
        public double DB_DefaultNumber
        {
            // Shared by INT and DOUBLE properties; ParamValue writes int.MinValue here when given
            // null, and its getter turns that sentinel back into null.
            get
            {
                CheckAttributes("DefaultNumber");
                return _Attributes.DefaultNumber;
            }
            set { _Attributes.DefaultNumber = SetAttrribute(ref _Attributes.DefaultNumber, value, "DB_DefaultNumber"); }
        }

        /// <summary>
        /// DefaultBool
        /// </summary>
        [ExchangeAttrs(true)]
        public bool? DB_DefaultBool
        {
            // Nullable, so null rather than false means there is no product-level value;
            // DefaultBool and GetDefaultLogValue then use Property.DefaultBool.
            get
            {
                CheckAttributes("DefaultBool");
                return _Attributes.DefaultBool;
            }
            set { _Attributes.DefaultBool = SetAttrribute(ref _Attributes.DefaultBool, value, "DB_DefaultBool"); }
        }

        /// <summary>
        /// Vychozi textova hodnota parametru prirazeneho k produktu
        /// </summary>
        [ExchangeAttrs(true)]
        public PropertyTextValue DefaultPropertyTextValue
        {
            // The base GetPropertyValue call gets the cached field and the stored ID, and whatever
            // it returns is written back into the cache field.
            get { return _DefaultPropertyTextValue = (PropertyTextValue)GetPropertyValue("DefaultPropertyTextValue", _DefaultPropertyTextValue, IDDefaultPropertyTextValue); }
            set
            {
                // Only a non-null value that is not already the same object does any work;
                // assigning the current object again changes nothing, including the link
                // collection.
                if (value != null && !ReferenceEquals(_DefaultPropertyTextValue, value))
                {
                    // The link is added, or an existing link for an equal value is reused, before
                    // the ID is stored, so the cached default link points into
                    // ProductPropertyTextValueRefinements.
                    _DefaultProductPropertyTextValueRefinement = AddProductPropertyTextValueRefinement(value);
                    // A non-selectable filter carries only its default, so every other link is
                    // dropped here.
                    if (!Selectable) ProductPropertyTextValueRefinements.RemoveAllExceptDefault(_DefaultProductPropertyTextValueRefinement);
                    // SetProperty stores the object and writes value.IDPropertyTextValue into the
                    // attributes under the name DefaultPropertyTextValue.
                    _DefaultPropertyTextValue = (PropertyTextValue)SetProperty(_DefaultPropertyTextValue, value, ref _Attributes.IDDefaultPropertyTextValue, value.IDPropertyTextValue, "DefaultPropertyTextValue");
                }
                else if (value == null)
                {
                    // Clearing writes int.MinValue into IDDefaultPropertyTextValue and drops the
                    // cached link; a non-selectable filter also loses all its links, while a
                    // selectable one keeps them.
                    _DefaultPropertyTextValue = (PropertyTextValue)SetProperty(_DefaultPropertyTextValue, value, ref _Attributes.IDDefaultPropertyTextValue, int.MinValue, "DefaultPropertyTextValue");
                    _DefaultProductPropertyTextValueRefinement = null;
                    if (!Selectable) ProductPropertyTextValueRefinements.ClearItems();
                }
            }
        }

        /// <summary>
        /// Vychozi textova hodnota produktu, pripadne vychozi textova hodnota parametru
        /// </summary>
        public PropertyTextValue Default_PropertyTextValue
        {
            get
            {
                // The product-level default wins; with none set, the property's own default is
                // returned, and that may also be null.
                if (DefaultPropertyTextValue == null)
                    return this.Property.DefaultPropertyTextValue;
                else
                    return DefaultPropertyTextValue;
            }
        }

        /// <summary>
        /// Prirazeni vychozi textove hodnoty k filtru
        /// </summary>
        public ProductPropertyTextValueRefinement DefaultProductPropertyTextValueRefinement
        {
            get
            {
                // A null cache starts a fresh lookup on each read, so a filter without a default
                // link repeats the search every time.
                if (_DefaultProductPropertyTextValueRefinement == null)
                    SetDefaultProductPropertyTextValueRefinement();
                return _DefaultProductPropertyTextValueRefinement;
            }
        }

        /// <summary>
        /// Dohleda prirazeni vychozi textove hodnoty k filtru
        /// </summary>
        private void SetDefaultProductPropertyTextValueRefinement()
        {
            // Lookup order: with a stored default ID, object data is tried first, then a load by
            // this row's key and that ID, then a search of the loaded links; without a stored ID,
            // the effective product or property default is searched for among the loaded links by
            // its ID.
            if (_Attributes.IDDefaultPropertyTextValue != int.MinValue)
            {
                // When the object data holds an entry for this link, the link is built from it; a
                // null key there raises EPrimaryKeyIsNull, which is turned into no default link
                // rather than an error.
                if (IsExistsPropertyObjectData("DefaultProductPropertyTextValueRefinement"))
                {
                    try
                    {
                        _DefaultProductPropertyTextValueRefinement = new ProductPropertyTextValueRefinement(_BusinessCore, _ObjectData, "DefaultProductPropertyTextValueRefinement");
                    }
                    catch (EPrimaryKeyIsNull)
                    {
                        // Leaves the cache null, so the next read of
                        // DefaultProductPropertyTextValueRefinement tries again.
                        _DefaultProductPropertyTextValueRefinement = null;
                    }
                }
                else if (PrimaryKey != int.MinValue && IDDefaultPropertyTextValue != int.MinValue)
                    _DefaultProductPropertyTextValueRefinement = new ProductPropertyTextValueRefinement(_BusinessCore, PrimaryKey, IDDefaultPropertyTextValue);
                else if (Default_PropertyTextValue != null && Default_PropertyTextValue.IDPropertyTextValue != int.MinValue)
                    _DefaultProductPropertyTextValueRefinement = ProductPropertyTextValueRefinements.FindByTextValueID(Default_PropertyTextValue.IDPropertyTextValue);
            }
            else if (Default_PropertyTextValue != null)
                _DefaultProductPropertyTextValueRefinement = ProductPropertyTextValueRefinements.FindByTextValueID(Default_PropertyTextValue.IDPropertyTextValue);
        }

        /// <summary>
        /// Produkt, ke kteremu se parametr vztahuje
        /// </summary>
        public Product Product
        {
            // Resolved from IDProduct on demand and cached; the setter stores int.MinValue as the
            // ID when given null.
            get { return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct); }
            set { _Product = (Product)SetProperty(_Product, value, ref _Attributes.IDProduct, value == null ? int.MinValue : value.IDProduct); }
        }



        /// <summary>
        /// Parametr
        /// </summary>
        [ExchangeAttrs(true)]
        public Property Property
        {
            get
            {
                if (_Property == null)
                {
                    // In server mode, unless exchanging data outside XML feed mode, the Property
                    // comes from BusinessCore.GetProperty; otherwise GetPropertyValue resolves it
                    // from the stored ID. The first path needs a positive IDProperty, so an unset
                    // ID of int.MinValue always takes the second.
                    if (IDProperty > 0 && _BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                    {
                        _Property = _BusinessCore.GetProperty(IDProperty);
                    }
                    else
                        _Property = (Property)GetPropertyValue("Property", _Property, IDProperty);
                }
                // A null result is not cached, so the lookup runs again on the next read.
                return _Property;
            }
            set { _Property = (Property)SetProperty(_Property, value, ref _Attributes.IDProperty, value == null ? int.MinValue : value.IDProperty); }
        }

        /// <summary>
        /// Ctice parametru prirazeneho k produktu
        /// </summary>
        [ExchangeAttrs(true, "ProductPropertyRefinement")]
        public ProductPropertyTextValueRefinementCollection ProductPropertyTextValueRefinements
        {
            get
            {
                // lazy loading
                if (_ProductPropertyTextValueRefinements == null)
                {
                    // Created once per instance; the same server-mode condition as in the Property
                    // getter decides where its contents come from.
                    _ProductPropertyTextValueRefinements = new ProductPropertyTextValueRefinementCollection(_BusinessCore, "ProductPropertyTextValueRefinements", this);
                    // Inside a ProductPropertyRefinementCollection in server mode, the links come
                    // from the parent's GetProductPropertyTextValueRefinements result at this
                    // item's CollectionIndex instead of a load for this item alone; the
                    // cast-then-is test is only a type check on ParentCollection. Otherwise
                    // ManuallyFilled is set true for every type except ENUM and VALUELIST, which
                    // reads Property.
                    if (ParentCollection != null && (ParentCollection as ProductPropertyRefinementCollection) is ProductPropertyRefinementCollection && _BusinessCore.ServerMode && (!_BusinessCore.ForExchange || _BusinessCore.XmlFeedMode))
                    {
                        _ProductPropertyTextValueRefinements.ParentSubQueryCollection = (ParentCollection as ProductPropertyRefinementCollection).GetProductPropertyTextValueRefinements();
                        _ProductPropertyTextValueRefinements.ParentSubQueryItemIndex = CollectionIndex;
                    }
                    else
                        _ProductPropertyTextValueRefinements.ManuallyFilled = (Property.Type != (int)EnumPropertyType.ENUM) && (Property.Type != (int)EnumPropertyType.VALUELIST);
                }
                return _ProductPropertyTextValueRefinements;
            }
            // A null assignment is ignored, so this setter cannot reset the collection to force a
            // reload.
            internal set { if (value != null) _ProductPropertyTextValueRefinements = value; }
        }

        /// <summary>
        /// Priznak ze je filtr oznacen k odstraneni.
        /// </summary>
        private bool RemovedItem = false;

        /// <summary>
        /// Promenna pro uchovani povolenych hodnot pro performance
        /// </summary>
        private List<string> _strValues = null;

        /// <summary>
        /// Promenna pro uchovani povolenych hodnot pro performance
        /// </summary>
        private Dictionary<string, string> _strValuesWithLabel = null;

        /// <summary>
        /// Konstruktor pro inicializaci instance prirazeni tridy parametru jeho unikatnim klicem.
        /// </summary>
        /// <param name="inBusinessCore">Business objekt dodavajici spojeni s databazi.</param>
        /// <param name="PrimaryKey">Unikatni klic prirazeni tridy parametru</param>
        public ProductPropertyRefinement(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Konstruktor pro inicializaci instance prirazeni tridy parametru jeho provaazanou tridou produktu a parametru
        /// </summary>
        /// <param name="inBusinessCore">Business objekt dodavajici spojeni s databazi.</param>
        /// <param name="IDProduct">Unikatni klic prirazene tridy produktu</param>
        /// <param name="IDProperty">Unikatni klic prirazene tridy parametru</param>
        public ProductPropertyRefinement(BusinessCore inBusinessCore, int IDProduct, int IDProperty) : base(inBusinessCore)
        {
            // Loads the row whose intIDProduct and intIDProperty match; the two arrays pair names
            // and values by position, so their order must agree.
            string[] ColumnNames = { "intIDProduct", "intIDProperty" };
            object[] ColumnValues = { IDProduct, IDProperty };
            LoadByForeignKeys(ColumnNames, ColumnValues);
        }

        /// <summary>
        /// Konstruktor pro inicializaci prirazeni tridy parametru pomoci predaneho property informace a objektu tridy pro indextovani nebo primo objekty provazaneho produktu a parametru.
        /// </summary>
        /// <param name="inBusinessCore">Business objekt dodavajici spojeni s databazi.</param>
        /// <param name="Data">Objekt tridy data indexujici soubor objektu struktury business layer.</param>
        /// <param name="Property">Nazev property v objektu tridy data</param>
        public ProductPropertyRefinement(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// Konstruktor pro vytvoreni noveho prirazeni parametru k filtraci produktu.
        /// </summary>
        /// <param name="inBusinessCore">Business objekt dodavajici spojeni s databazi.</param>
        public ProductPropertyRefinement(BusinessCore inBusinessCore) : base(inBusinessCore)
        {
        }

        /// <summary>
        /// Konstruktor pro inicializaci prirazeni tridy parametru jeho provaazanou tridou produktu a parametru.
        /// </summary>
        /// <param name="inBusinessCore">Business objekt dodavajici spojeni s databazi.</param>
        /// <param name="inProduct">Trida produktu, ke kteremu se ProductPropertyRefinement vztahuje</param>
        /// <param name="inProperty">Trida parametru, ke kteremu se Property vztahuje</param>
        /// <param name="Selectable">Zda je parametr oznacen jako selektovatelny pro filtraci</param>
        /// <param name="CreateNewIfNotExists">Pokud ProductPropertyRefinement pro predane parametry neexistuje, muze se vytvorit noova instance</param>
        internal ProductPropertyRefinement(BusinessCore inBusinessCore, Product inProduct, Property inProperty, bool Selectable, bool CreateNewIfNotExists) : base(inBusinessCore)
        {
            // Both objects are required; if either is null, ENullObject is thrown before any
            // lookup.
            if (inProduct == null || inProperty == null)
                throw new ENullObject();

            // An existing row can be looked up only when both objects are saved, meaning neither
            // key is int.MinValue; unsaved objects either get a new in-memory row or raise
            // EObjectNotInserted.
            if (inProduct.PrimaryKey != int.MinValue && inProperty.PrimaryKey != int.MinValue)
            {
                // Unlike the two-key constructor, this lookup also matches bitSelectable, so a row
                // with the same product and property but the other Selectable flag counts as
                // missing.
                string[] ColumnNames = { "intIDProperty", "intIDProduct", "bitSelectable" };
                object[] ColumnValues = { inProperty.PrimaryKey, inProduct.PrimaryKey, Selectable };
                try
                {
                    // A missing row raises EdbItmNotExists; with CreateNewIfNotExists it becomes a
                    // new unsaved row, otherwise the exception is rethrown.
                    LoadByForeignKeys(ColumnNames, ColumnValues);
                }
                catch (EdbItmNotExists e) { if (CreateNewIfNotExists) CreateNew(inProduct, inProperty); else throw e; }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, inProperty);
            else
                throw new EObjectNotInserted();
        }

        /// <summary>
        /// Neprime pouziti teto tridy. Je urcena pro eliminaci prerazovani volani Business.CreateInstance()
        /// </summary>
        public ProductPropertyRefinement(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        /// <summary>
        /// Neprime pouziti teto tridy. Je urcena pro eliminaci prerazovani volani Business.CreateInstance()
        /// </summary>
        public ProductPropertyRefinement(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }



        /// <summary>
        /// Metoda pro vytvoreni noveho prirazeni tridy parametru ke tride produktu.
        /// </summary>
        /// <param name="inProduct">Trida produktu, ke kteremu se tato asociovana trida vztahuje</param>
        /// <param name="inProperty">Trida property , ke ktere se tato asociovana trida vztahuje</param>
        private void CreateNew(Product inProduct, Property inProperty)
        {
            // Sets the cached objects and attribute IDs directly rather than through the property
            // setters, then sets the save state to INSERTED.
            _Property = inProperty;
            _Product = inProduct;
            _Attributes.IDProperty = inProperty.PrimaryKey;
            _Attributes.IDProduct = inProduct.PrimaryKey;
            _SaveState = EnumSaveState.INSERTED;
        }

        /// <summary>
        /// Stores this row's primary key in the business cache under a region built from the
        /// upper-cased type name and a key of the form IDProduct_IDProperty, so product 12 and
        /// property 7 give the key "12_7"; the last argument is a time twenty minutes from now.
        /// </summary>
        protected void SavePrimaryKeyForBindsToCache(int IDProduct, int IDProperty)
        {
            string ClassName = this.GetType().ToString().ToUpper();
            ClassName = string.Format("$$__{0}_ByBinds_&_", ClassName);
            _BusinessCore.Cache.Add(ClassName, IDProduct.ToString() + "_" + IDProperty.ToString(), Attributes.GetPrimaryKey(), 0, 0, 0, 0, 0, 3, DateTime.Now.AddMinutes(20));
        }

        /// <summary>
        /// Reads back the key written by SavePrimaryKeyForBindsToCache, using the same region and
        /// key format; anything that is not a boxed int, including a missing entry, yields
        /// int.MinValue.
        /// </summary>
        protected int LoadPrimaryKeyForBindsFromCache(int IDProduct, int IDProperty)
        {
            string ClassName = this.GetType().ToString().ToUpper();
            ClassName = string.Format("$$__{0}_ByBinds_&_", ClassName);
            object value = _BusinessCore.Cache.Get(ClassName, IDProduct.ToString() + "_" + IDProperty.ToString(), 0, 0, 0, 0, 0);
            if (value != null && value is int)
                return (int)value;
            else
                return int.MinValue;
        }

        /// <summary>
        /// Připraví objekt k provedení změn. Slouží k metodě SetValuesFromObject.
        /// </summary>
        public override void PrepareForUpdate()
        {
            // The default text value is prepared together with this object, since SaveAttrs also
            // saves it.
            base.PrepareForUpdate();
            if (_DefaultPropertyTextValue != null) _DefaultPropertyTextValue.PrepareForUpdate();
        }


        /// <summary>
        /// Autmaticky doplnovane promene
        /// </summary>
        protected override BaseAttributes Attributes
        {
            get
            {
                // Hands the base class this object's attributes instance;
                // SavePrimaryKeyForBindsToCache also takes the primary key from it.
                return _Attributes;
            }
        }

        /// <summary>
        /// Metoda vraci jedinecny identifikator tridy. Musi zde byt protoze do BusinessObject se doplni ostatni categorie dat a proto nelze sahnout do BusinessObject a zjistit co to tam ma za tridu
        /// </summary>
        protected override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Products.ProductPropertyRefinement;
        }

        /// <summary>
        /// Uklada data tridy tohoto objektu do databaze a nebo odstrani data z databaze podle jiz predem zadaneho stavu SaveState.
        /// </summary>
        /// <param name="CheckVersion">Urcuje jestli se pri zapisu bude ocekavat atribut zmeny Version</param>                 
        protected override void SaveAttrs(bool CheckVersion)
        {
            // Pri mazani se nema hloubkove promazavat podrizena data, protoze to uz nizsi level udela sam

            // puvodni stav SaveState
            EnumSaveState CurrentState = _SaveState;

            // Hloubkove ulozeni vychozi textove hodnoty
            if (_DefaultPropertyTextValue != null && _DefaultPropertyTextValue.GetTotalSaveState() != EnumSaveState.UNCHANGED)
                _DefaultPropertyTextValue.Save(CheckVersion);

            // ulozeni hlavni tridy do db
            base.SaveAttrs(CheckVersion);

            // pokud i filter nebyl odstraen, ale prisel si pro nej prikaz k odstraneni, pak poznacim si, ze jsem jej doopravdy odstranil a dalsi volani uz ignoruji
            if ((CurrentState == EnumSaveState.DELETED || _SaveState == EnumSaveState.FORCEDELETED) || (CurrentState == EnumSaveState.UNCHANGED && RemovedItem))
            {
                // A deleted row ends the save here without touching the link collection, and so
                // does a later UNCHANGED save after that deletion, because RemovedItem remembers
                // it; CurrentState is the state from before base.SaveAttrs ran, while FORCEDELETED
                // is tested on the state after it.
                RemovedItem = true;
                return;
            }
            // Every other save clears the flag, so the links are written again.
            RemovedItem = false;

            // Hloubkove ulozeni prirazenych textovych hodnot
            if (_ProductPropertyTextValueRefinements != null)
            {
                // Only ENUM and VALUELIST properties keep text-value links; for any other type,
                // leftover links are cleared first, so the collection is saved empty.
                if (Property.Type != (int)EnumPropertyType.ENUM && Property.Type != (int)EnumPropertyType.VALUELIST && _ProductPropertyTextValueRefinements.Count > 0)
                    _ProductPropertyTextValueRefinements.ClearItems();
                // Links are saved after the default text value and the row itself, and only if the
                // collection was created at some point.
                _ProductPropertyTextValueRefinements.SaveCollection(CheckVersion);
            }
        }

        /// <summary>
        /// Getter vnitrniho savestate
        /// </summary>
        protected override EnumSaveState GetPropertiesState()
        {
            // stav vsech atributu v objektu jako celek
            EnumSaveState totalSaveState = base.GetPropertiesState();

            // kolekce
            totalSaveState = WriteCollectionToSaveInfos(_ProductPropertyTextValueRefinements, "ProductPropertyTextValueRefinements") == EnumSaveState.UNCHANGED ? totalSaveState : EnumSaveState.MODIFIED;

            // A change in the link collection, as reported by WriteCollectionToSaveInfos, lifts
            // the overall state to MODIFIED even when the row's own attributes are unchanged.
            return totalSaveState;
        }

        /// <summary>
        /// Metoda pro ziskani nazvu atributu, ktery reprezentuje jedinecny identifikator atributu v tabulce databaze
        /// </summary>
        protected override string GetPrimaryKeyLabelLower()
        {
            // A null or empty cached label counts as not cached, so the base lookup runs again on
            // the next call.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            return _primaryKeyLabelLower;
        }

        protected override ConcurrentDictionary<String, bool> getWriteInPropertyTable()
        {
            // Returns the static dictionary declared at the end of the class, which all instances
            // share.
            return _canWriteInPropertyTable;
        }

        #region IMPLEMENTACE UTILITNICH TRIED

        /// <summary>
        /// Vrati implicitni datum nebo v pripade neexistence vraci to z defoltního datum u položky slouèeného s defaultním datem u parametru.
        /// </summary>
        /// <returns>Datum</returns>
        private DateTime GetDefaultDateValue()
        {
            // With no product date set (DATETIME_NULL_VALUE), the property's DefaultDate is
            // returned; any other stored date is returned as it is.
            return (DB_DefaultDate == DBEngine.DATETIME_NULL_VALUE) ? Property.DefaultDate : DB_DefaultDate;
        }

        /// <summary>
        /// Vrati implicitni cislo nebo v pripade neexistence vraci to z defoltního number u položky slouèeného s defaultním number u parametru.
        /// </summary>
        /// <returns>Number</returns>
        private double GetDefaultNumberValue()
        {
            // int.MinValue, compared as a double, marks no product number: a stored 5.5 is
            // returned as is, while int.MinValue yields Property.DefaultNumber.
            return (DB_DefaultNumber == int.MinValue) ? Property.DefaultNumber : DB_DefaultNumber;
        }

        /// <summary>
        /// Vrati implicitni True/False nebo v pripade neexistence vraci to z defoltního bool u položky slouèeného s defaultním bool u parametru.
        /// </summary>
        /// <returns>bool?</returns>
        private bool GetDefaultLogValue()
        {
            // The fallback test here is HasValue, so a stored false still overrides the property's
            // true.
            return (DB_DefaultBool.HasValue) ? DB_DefaultBool.Value : Property.DefaultBool;
        }

        /// <summary>
        /// Vrati implicitni text nebo v pripade neexistence vraci to z defoltního textu u položky sloucìno s defaultním textem u parametru.
        /// </summary>
        /// <returns>Text</returns>
        private string GetDefaultTextValue()
        {
            // Joins the effective text values with ", "; ParamValue uses the same builder with
            // ";".
            return GetFullTextValue(", ");
        }

        /// <summary>
        /// Same branch order as GetFullTextValue, but it joins TextID values with a bare comma
        /// instead of Value with a separator the caller chooses.
        /// </summary>
        public string DefaultTextValueID
        {
            get
            {
                string comma = ",";
                string fullString = string.Empty;

                // vytvoreni komplexni hodnoty
                if (Property.Type == (int)EnumPropertyType.VALUELIST && DefaultPropertyTextValue == null && ProductPropertyTextValueRefinements.Count > 0)
                {
                    string fullTextValue = string.Empty;
                    // A value list without a product default lists every link's TextID in
                    // collection order, so TextIDs A and B give "A,B"; the separator is added only
                    // once the result is non-empty, so an empty first TextID leaves no leading
                    // comma.
                    for (int j = 0; j < ProductPropertyTextValueRefinements.Count; j++)
                    {
                        ProductPropertyTextValueRefinement ppr = ProductPropertyTextValueRefinements[j];
                        string value = ppr.PropertyTextValue.TextID;
                        if (!string.IsNullOrEmpty(fullTextValue))
                            fullTextValue += comma;
                        fullTextValue += value;
                    }
                    fullString = fullTextValue;
                }
                else if (DefaultProductPropertyTextValueRefinement != null)
                {
                    // The default link comes next; if it has no PropertyTextValue, the result
                    // stays empty rather than falling through to the later branches.
                    if (DefaultProductPropertyTextValueRefinement.PropertyTextValue != null)
                        fullString = DefaultProductPropertyTextValueRefinement.PropertyTextValue.TextID;
                }
                else if (DefaultPropertyTextValue != null)
                {
                    fullString = DefaultPropertyTextValue.TextID;
                }
                else
                {
                    // The property's own default is the last resort; without one, an empty string
                    // is returned.
                    if (this.Property.DefaultPropertyTextValue != null)
                        fullString = this.Property.DefaultPropertyTextValue.TextID;
                }
                return fullString;
            }
        }

        /// <summary>
        /// Picks the effective text: for a VALUELIST without a product default, all linked values
        /// joined by the separator; otherwise the default link's value, else the product default's,
        /// else the property default's, else an empty string.
        /// </summary>
        internal string GetFullTextValue(string separator)
        {

            string fullString = string.Empty;

            // vytvoreni komplexni hodnoty
            if (Property.Type == (int)EnumPropertyType.VALUELIST && DefaultPropertyTextValue == null && ProductPropertyTextValueRefinements.Count > 0)
            {
                string fullTextValue = string.Empty;
                // Links whose values are S and M give "S, M" for the separator ", " and "S;M" for
                // ";"; each link must have a PropertyTextValue here.
                for (int j = 0; j < ProductPropertyTextValueRefinements.Count; j++)
                {
                    ProductPropertyTextValueRefinement ppr = ProductPropertyTextValueRefinements[j];
                    String value = ppr.PropertyTextValue.Value;
                    if (!string.IsNullOrEmpty(fullTextValue))
                        fullTextValue += separator;
                    fullTextValue += value;
                }
                fullString = fullTextValue;
            }
            else if (DefaultProductPropertyTextValueRefinement != null)
            {
                if (DefaultProductPropertyTextValueRefinement.PropertyTextValue != null)
                    fullString = DefaultProductPropertyTextValueRefinement.PropertyTextValue.Value;
            }
            else if (DefaultPropertyTextValue != null)
            {
                // Reached when no default link is found but a product default text value exists,
                // for instance when the link lookup came back empty.
                fullString = DefaultPropertyTextValue.Value;
            }
            else
            {
                if (this.Property.DefaultPropertyTextValue != null)
                    fullString = this.Property.DefaultPropertyTextValue.Value;
            }

            return fullString;
        }



        /// <summary>
        /// Implicitni hodnota daneho parametru.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                // Without a Property the default is an empty string, not null.
                if (Property == null) return string.Empty;
                else
                {
                    // DATE and DATETIME share the date column, INT and DOUBLE the number column,
                    // and ENUM and VALUELIST the text builder; any other type yields an empty
                    // string. Results come back boxed, so callers must check the runtime type.
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATE: return GetDefaultDateValue();
                        case (int)EnumPropertyType.DATETIME: return GetDefaultDateValue();
                        case (int)EnumPropertyType.BOOL: return GetDefaultLogValue();
                        case (int)EnumPropertyType.INT: return GetDefaultNumberValue();
                        case (int)EnumPropertyType.DOUBLE: return GetDefaultNumberValue();
                        case (int)EnumPropertyType.ENUM: return GetDefaultTextValue();
                        case (int)EnumPropertyType.VALUELIST: return GetDefaultTextValue();
                    };
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Seznam jiz zadanych hodnot
        /// </summary>
        public string PossibleValues
        {
            get
            {
                // Built once and cached in _strValues; only ENUM and VALUELIST add items, so other
                // types give an empty list. The setter uses this list up as it works and then
                // nulls it, which forces a rebuild on the next read.
                if (_strValues == null)
                {
                    _strValues = new List<string>();
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.ENUM:
                        case (int)EnumPropertyType.VALUELIST:
                            {
                                for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
                                {
                                    // Each link must have a PropertyTextValue; the list is sorted
                                    // afterwards so that the setter's merge can walk it in order.
                                    _strValues.Add(ProductPropertyTextValueRefinements[i].PropertyTextValue.Value);
                                }
                                break;
                            }
                    }
                    _strValues.Sort();
                }
                return StaticFunctions.StringListToCommaString(_strValues);
            }
            set
            {
                // Null or empty input removes every link, walking from the end so that each
                // removal leaves the indexes still to visit unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    int LastPropertyRefinements = this.ProductPropertyTextValueRefinements.Count;
                    for (int i = LastPropertyRefinements - 1; i >= 0; i--)
                    {
                        this.ProductPropertyTextValueRefinements.Remove(i);
                    }
                    _strValues = null;
                }
                else
                {
                    #region porovnani a odstraneni odstranenych hodnot
                    // hodnoty se musi seradit
                    string[] incomingValues = value.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    // Incoming values are split on ';' with empty parts dropped, then sorted for
                    // the merge, so "red;;green" becomes [green, red].
                    List<string> sortedValues = new List<string>(incomingValues.Length);
                    sortedValues.AddRange(incomingValues);
                    sortedValues.Sort();

                    // Reading PossibleValues here also fills _strValues, which the merge below
                    // needs; if both joined lists are equal ignoring case, nothing changes.
                    if (string.Compare(PossibleValues.ToLower(), StaticFunctions.StringListToCommaString(sortedValues).ToLower()) != 0)
                    {
                        int pos = 0;
                        // Merge step: ComparePossibleValuesInner takes _strValues from the front,
                        // adding incoming values that are missing and removing current values that
                        // sort before the incoming one.
                        for (int i = 0; i < sortedValues.Count; i++)
                        {
                            this.ComparePossibleValuesInner(sortedValues, i);
                        }

                        // update hodnot
                        if (_strValues.Count > 0)
                        {
                            // Whatever is still in _strValues sorts after every incoming value, so
                            // those links are removed. Current [blue, red] with incoming [green,
                            // red]: green against blue removes blue, green against red adds green,
                            // red against red keeps red, and nothing is left over.
                            for (int j = 0; j < _strValues.Count; j++)
                            {
                                pos = ProductPropertyTextValueRefinements.FindByValue(_strValues[j]);
                                if (pos > -1)
                                    ProductPropertyTextValueRefinements.Remove(pos);

                            }
                        }
                        // Cleared so that the next read rebuilds the list from the updated links.
                        _strValues = null;
                    }
                    #endregion
                }
            }
        }


        /// <summary>
        /// Seznam jiz zadanych hodnot
        /// </summary>
        public string PossibleValuesWithLabels
        {
            get
            {
                // Cached like _strValues and keyed by each text value's UniqueID with its Value as
                // the label; the output is key=label pairs joined by ';' in dictionary enumeration
                // order, without sorting.
                if (_strValuesWithLabel == null)
                {
                    _strValuesWithLabel = new Dictionary<string, string>();
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.ENUM:
                        case (int)EnumPropertyType.VALUELIST:
                            {
                                for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
                                {
                                    _strValuesWithLabel[ProductPropertyTextValueRefinements[i].PropertyTextValue.UniqueID] = ProductPropertyTextValueRefinements[i].PropertyTextValue.Value;
                                }
                                break;
                            }
                    }
                }
                return DictionaryListToString(_strValuesWithLabel);
            }
            set
            {
                // Empty input removes every link from the end backwards; the cache is reset
                // afterwards in both branches.
                if (string.IsNullOrEmpty(value))
                {
                    int LastPropertyRefinements = this.ProductPropertyTextValueRefinements.Count;
                    for (int i = LastPropertyRefinements - 1; i >= 0; i--)
                    {
                        this.ProductPropertyTextValueRefinements.Remove(i);
                    }
                }
                else
                {
                    #region porovnani a odstraneni odstranenych hodnot
                    // Each entry is id=label or a bare id, and a bare id also serves as its own
                    // label. Keys get the property's UniqueID and an underscore as prefix and are
                    // lowercased, so property UniqueID Col with entry Red=Crimson gives key
                    // col_red with label Crimson.
                    string[] entries = value.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<string, string> labelsByKey = new Dictionary<string, string>(entries.Length);
                    foreach (string entry in entries)
                    {
                        if (!string.IsNullOrEmpty(entry))
                        {
                            // Splitting on '=' drops empty parts, so "=x" reads as the bare id x
                            // and "a=b=c" keeps b as the label; a later entry with the same key
                            // overwrites an earlier one.
                            string[] idAndLabel = entry.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                            switch (idAndLabel.Length)
                            {
                                case 0:
                                    break;
                                case 1:
                                    labelsByKey[string.Format("{0}_{1}", this.Property.UniqueID, idAndLabel[0]).ToLower()] = idAndLabel[0];
                                    break;

                                default:
                                    labelsByKey[string.Format("{0}_{1}", this.Property.UniqueID, idAndLabel[0]).ToLower()] = idAndLabel[1];
                                    break;
                            }
                        }
                    }

                    List<int> pos = new List<int>();
                    string uniqueId;
                    // Links whose lowercased UniqueID matches a key get the new label and are
                    // saved straight away, and that key is struck off so that only new entries
                    // remain; links without a match are collected by index.
                    for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
                    {
                        uniqueId = ProductPropertyTextValueRefinements[i].PropertyTextValue.UniqueID.ToLower();
                        if (labelsByKey.ContainsKey(uniqueId))
                        {
                            ProductPropertyTextValueRefinements[i].PropertyTextValue.Value = labelsByKey[uniqueId];
                            ProductPropertyTextValueRefinements[i].PropertyTextValue.Save();
                            labelsByKey.Remove(uniqueId);
                        }
                        else
                        {
                            pos.Add(i);
                        }
                    }

                    // Removing from the highest collected index downwards keeps the remaining
                    // collected indexes valid.
                    for (int i = pos.Count - 1; i >= 0; i--)
                    {
                        ProductPropertyTextValueRefinements.Remove(pos[i]);
                    }

                    // Whatever is left in labelsByKey had no matching existing value, so it is created
                    // as a new text value keyed by its prefixed id.
                    foreach (string key in labelsByKey.Keys)
                    {
                        // AddNewTextValue stores the key as ExternalID when it creates a value;
                        // for a VALUELIST it first reuses a dictionary value found by that
                        // UniqueID.
                        AddNewTextValue(labelsByKey[key], key);
                    }
                    #endregion
                }
                // Reset in both branches so that PossibleValuesWithLabels is rebuilt on the next
                // read.
                _strValuesWithLabel = null;
            }
        }

        /// <summary>
        /// Prevede to seznamu na retezec
        /// </summary>
        /// <param name="Values"></param>
        /// <returns></returns>
        private string DictionaryListToString(Dictionary<string, string> Values)
        {
            // Pairs are written as key=value and separated by ';' with nothing trailing, so {a: X,
            // b: Y} becomes "a=X;b=Y".
            string result = string.Empty;
            foreach (var item in Values.Keys)
            {
                if (result.Length > 0)
                    result += ";";
                result += string.Format("{0}={1}", item, Values[item]);
            }
            return result;
        }
        /// <summary>
        /// Compares incoming value i, ignoring case, with the head of _strValues: smaller means the
        /// value is new and gets added; larger means the head was dropped, so its link is removed,
        /// the head discarded and the same value compared again; equal means it already exists and
        /// only the head is discarded. An empty _strValues means the value is new.
        /// </summary>
        private void ComparePossibleValuesInner(List<string> sortedValues, int i)
        {
            if (_strValues.Count > 0)
            {
                int addval = string.Compare(sortedValues[i], _strValues[0], true);
                if (addval < 0)
                {
                    this.AddNewTextValue(sortedValues[i]);
                }
                else if (addval > 0)
                {
                    int pos = ProductPropertyTextValueRefinements.FindByValue(_strValues[0]);
                    if (pos > -1)
                        ProductPropertyTextValueRefinements.Remove(pos);
                    _strValues.RemoveAt(0);
                    // Each recursive call removes one head, so the recursion ends, and its depth
                    // equals the number of current values that sort before the incoming one.
                    ComparePossibleValuesInner(sortedValues, i);
                }
                else
                {
                    _strValues.RemoveAt(0);
                }
            }
            else
            {
                this.AddNewTextValue(sortedValues[i]);
            }
        }

        /// <summary>
        /// Prida novou hodnotu do slovniku hodnot prideleneho parametru.
        /// </summary>
        /// <param name="Value">Nova hodnota parametru</param>
        public void AddNewTextValue(string Value)
        {
            PropertyTextValue ptv;
            // Only ENUM and VALUELIST do anything, and other types ignore the call. ENUM always
            // creates a fresh text value, while VALUELIST reuses a value with the same text from
            // the property's dictionary and creates one only when none is found.
            switch (Property.Type)
            {
                case (int)EnumPropertyType.ENUM:
                    ptv = Property.AddNewPropertyTextValueToProperty(Value);
                    // Value is assigned only when not null; the text value is saved and prefilled
                    // before it is linked.
                    if (Value != null) { ptv.Value = Value; }
                    ptv.Save();
                    ptv.PrefillValues();
                    AddProductPropertyTextValueRefinement(ptv);
                    break;
                case (int)EnumPropertyType.VALUELIST:
                    ptv = Property.PropertyTextValues.FindByTextValue(Value);
                    if (ptv == null)
                    {
                        ptv = Property.AddNewPropertyTextValueToProperty(Value);
                    }
                    // A reused value gets the given text written again and is saved again, even
                    // though it was found by that same text.
                    ptv.Value = Value;
                    ptv.Save();
                    AddProductPropertyTextValueRefinement(ptv);
                    break;
            }
        }

        /// <summary>
        /// Prida novou hodnotu do slovniku hodnot prideleneho parametru.
        /// </summary>
        /// <param name="Value">Nova hodnota parametru</param>
        /// <param name="UniqueID">Nová identifikace hodnoty ve slovníku</param>
        public void AddNewTextValue(string Value, string UniqueID)
        {
            PropertyTextValue ptv;
            // Works like the one-argument overload, except that UniqueID becomes a new value's
            // ExternalID and the VALUELIST lookup goes by UniqueID instead of text, so a value
            // found that way gets its text replaced by Value.
            switch (Property.Type)
            {
                case (int)EnumPropertyType.ENUM:
                    ptv = Property.AddNewPropertyTextValueToProperty(Value);
                    // An empty UniqueID leaves ExternalID unset.
                    if (!string.IsNullOrEmpty(UniqueID))
                        ptv.ISObject.ExternalID = UniqueID;
                    if (Value != null) { ptv.Value = Value; }
                    ptv.Save();
                    ptv.PrefillValues();
                    AddProductPropertyTextValueRefinement(ptv);
                    break;
                case (int)EnumPropertyType.VALUELIST:
                    ptv = Property.PropertyTextValues.FindByUniqueID(UniqueID);
                    if (ptv == null)
                    {
                        ptv = Property.AddNewPropertyTextValueToProperty(Value);
                        if (!string.IsNullOrEmpty(UniqueID))
                            ptv.ISObject.ExternalID = UniqueID;
                    }
                    ptv.Value = Value;
                    ptv.Save();
                    AddProductPropertyTextValueRefinement(ptv);
                    break;
            }
        }

        /// <summary>
        /// Atribut slouzi pro nastaveni hodnoty parametru prirazeneho tomuto produktu.
        /// Pokud parametr nebyl pozadovany jako povinny k urcena, pak v pripade chyby hodnota nebude zaregistrovana.
        /// </summary>
        public object ParamValue
        {
            get
            {
                // Unset values read as null rather than as property defaults, except in XML feed
                // mode for DATE, BOOL and INT, which return the merged DefaultDate, DefaultBool
                // and DefaultNumber; DATETIME and DOUBLE have no such branch.
                if (Property == null) return null;
                else
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATE:
                            if (_BusinessCore.XmlFeedMode) return DefaultDate;// cesta pro XML feed - musí se vrátit i default get
                            return (DB_DefaultDate == DBEngine.DATETIME_NULL_VALUE) ? null : (object)DB_DefaultDate;
                        case (int)EnumPropertyType.DATETIME:
                            return (DB_DefaultDate == DBEngine.DATETIME_NULL_VALUE) ? null : (object)DB_DefaultDate;
                        case (int)EnumPropertyType.BOOL:
                            if (_BusinessCore.XmlFeedMode) return DefaultBool;// cesta pro XML feed - musí se vrátit i default get
                            return DB_DefaultBool;
                        case (int)EnumPropertyType.INT:
                            if (_BusinessCore.XmlFeedMode) return DefaultNumber;// cesta pro XML feed - musí se vrátit i default get
                            return (DB_DefaultNumber == int.MinValue) ? null : (object)DB_DefaultNumber;
                        case (int)EnumPropertyType.DOUBLE:
                            return (DB_DefaultNumber == int.MinValue) ? null : (object)DB_DefaultNumber;
                        case (int)EnumPropertyType.ENUM:
                            // ENUM returns the default text value's Value; VALUELIST joins all
                            // effective values with ';', the same separator the setter splits on.
                            return (DefaultPropertyTextValue == null) ? null : (object)DefaultPropertyTextValue.Value;
                        case (int)EnumPropertyType.VALUELIST:
                            return GetFullTextValue(";");
                    };
                // Types outside the switch get an empty string, not null.
                return string.Empty;
            }
            set
            {
                if (value != null)
                {
                    // Non-null input is turned into a string and parsed by XmlFormatter.Parse into
                    // the column's type, so any object whose ToString gives a form the parser
                    // accepts can be assigned.
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATE:
                            DB_DefaultDate = (DateTime)XmlFormatter.Parse(value.ToString(), typeof(DateTime));
                            break;
                        case (int)EnumPropertyType.DATETIME:
                            DB_DefaultDate = (DateTime)XmlFormatter.Parse(value.ToString(), typeof(DateTime));
                            break;
                        case (int)EnumPropertyType.BOOL:
                            DB_DefaultBool = (bool)XmlFormatter.Parse(value.ToString(), typeof(bool));
                            break;
                        case (int)EnumPropertyType.INT:
                            DB_DefaultNumber = (double)XmlFormatter.Parse(value.ToString(), typeof(double));
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_DefaultNumber = (double)XmlFormatter.Parse(value.ToString(), typeof(double));
                            break;
                        case (int)EnumPropertyType.ENUM:
                            // ENUM: without a default, a new text value is created, linked and
                            // made the default; with one, the existing default's text is changed
                            // in place and it stays linked.
                            if (DefaultPropertyTextValue == null)
                            {
                                ProductPropertyTextValueRefinement pptr = AddNewDefaultTextValue(value.ToString());
                                DefaultPropertyTextValue = pptr.PropertyTextValue;
                            }
                            else
                            {
                                DefaultPropertyTextValue.Value = value.ToString();
                            }
                            break;
                        case (int)EnumPropertyType.VALUELIST:
                            // VALUELIST input goes through SetParamValue_ValueList, which treats
                            // ';' as a list separator.
                            SetParamValue_ValueList(value);
                            break;
                    };
                }
                else
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATE:
                            // Null resets each column to its unset sentinel, so the merged getters
                            // fall back to the property's defaults.
                            DB_DefaultDate = DBEngine.DATETIME_NULL_VALUE;
                            break;
                        case (int)EnumPropertyType.DATETIME:
                            DB_DefaultDate = DBEngine.DATETIME_NULL_VALUE;
                            break;
                        case (int)EnumPropertyType.BOOL:
                            DB_DefaultBool = null; // CRUDE UNBOXING - nastavi to vlastne proste hodnotu jako null - zde je nebezpeci, proto je treba to prenest na DB engine
                            break;
                        case (int)EnumPropertyType.INT:
                            DB_DefaultNumber = int.MinValue;
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_DefaultNumber = int.MinValue;
                            break;
                        case (int)EnumPropertyType.ENUM:
                            // ENUM null marks the current default text value deleted before
                            // unlinking it; VALUELIST null only drops the default and every link,
                            // leaving the text values themselves untouched.
                            if (DefaultPropertyTextValue != null)
                                DefaultPropertyTextValue.SignedAsDeleted(false);
                            DefaultPropertyTextValue = null;
                            break;
                        case (int)EnumPropertyType.VALUELIST:
                            DefaultPropertyTextValue = null;
                            ProductPropertyTextValueRefinements.ClearItems();
                            break;
                    };
            }
        }

        /// <summary>
        /// Nastavi hodnotu enumu nebo value listu
        /// </summary>
        /// <param name="value">Nova hodnota</param>
        private void SetParamValue_ValueList(object value)
        {
            if (value != null)
            {
                string strValue = value.ToString();
                // A single value with no ';' is matched against the property's dictionary by its
                // lowercased text; several values are passed to PossibleValues as a list.
                if (strValue.IndexOf(';') == -1)
                {
                    bool found = false;
                    ProductPropertyTextValueRefinement curPTV = null;
                    PropertyTextValue ptv = Property.PropertyTextValues.FindByTextValue(value.ToString().ToLower());
                    if (ptv != null)
                    {
                        // Assigning the found value through the setter adds or reuses its link, so
                        // the loop below normally finds that link and keeps it as curPTV.
                        DefaultPropertyTextValue = ptv;
                        found = true;

                        // najdu aktualni prirazeni s parametrem
                        for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
                        {
                            if (ProductPropertyTextValueRefinements[i].IDPropertyTextValue == DefaultPropertyTextValue.IDPropertyTextValue)
                            {
                                curPTV = ProductPropertyTextValueRefinements[i];
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        // With no dictionary match, a new value is created from the original
                        // input, linked and made the default, and its link becomes curPTV.
                        ProductPropertyTextValueRefinement pptr3 = AddNewDefaultTextValue(value.ToString());
                        pptr3.PropertyTextValue.Value = value.ToString();
                        DefaultPropertyTextValue = pptr3.PropertyTextValue;
                        curPTV = pptr3;
                    }
                    // A non-selectable filter keeps only curPTV among its links.
                    if (!Selectable) ProductPropertyTextValueRefinements.RemoveAllExceptDefault(curPTV);
                }
                else
                {
                    DefaultPropertyTextValue = null; // jinak se kod zacykli
                    PossibleValues = strValue;
                }
            }
            else
            {
                DefaultPropertyTextValue = null;
                if (!Selectable) ProductPropertyTextValueRefinements.ClearItems();
            }
        }

        /// <summary>
        /// Minimalni hodnota
        /// </summary>
        public object MinParamValue
        {
            get
            {
                // Only DATETIME and DOUBLE have ranges here; the value read is the merged DateFrom
                // or NumberFrom, so an unset product range shows the property's range and is null
                // only when that is unset too. Other types give an empty string.
                switch (Property.Type)
                {
                    case (int)EnumPropertyType.DATETIME:
                        return (DateFrom == DBEngine.DATETIME_NULL_VALUE) ? null : (object)DateFrom;
                    case (int)EnumPropertyType.DOUBLE:
                        return (NumberFrom == int.MinValue) ? null : (object)NumberFrom;
                };
                return string.Empty;
            }
            set
            {
                // The setter writes the raw DB_ columns, stores the unset sentinel for null, and
                // ignores the assignment for other types.
                if (value != null)
                {
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATETIME:
                            DB_DateFrom = (DateTime)XmlFormatter.Parse(value.ToString(), typeof(DateTime));
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_NumberFrom = (double)XmlFormatter.Parse(value.ToString(), typeof(double));
                            break;
                    };
                }
                else
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATETIME:
                            DB_DateFrom = DBEngine.DATETIME_NULL_VALUE;
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_NumberFrom = int.MinValue;
                            break;
                    };
            }
        }

        /// <summary>
        /// Maximalni hodnota
        /// </summary>
        public object MaxParamValue
        {
            get
            {
                // Same rules as MinParamValue, using the merged DateTo and NumberTo.
                switch (Property.Type)
                {
                    case (int)EnumPropertyType.DATETIME:
                        return (DateTo == DBEngine.DATETIME_NULL_VALUE) ? null : (object)DateTo;
                    case (int)EnumPropertyType.DOUBLE:
                        return (NumberTo == int.MinValue) ? null : (object)NumberTo;
                };
                return string.Empty;
            }
            set
            {
                // Mirrors MinParamValue's setter for DB_DateTo and DB_NumberTo.
                if (value != null)
                {
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATETIME:
                            DB_DateTo = (DateTime)XmlFormatter.Parse(value.ToString(), typeof(DateTime));
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_NumberTo = (double)XmlFormatter.Parse(value.ToString(), typeof(double));
                            break;
                    };
                }
                else
                    switch (Property.Type)
                    {
                        case (int)EnumPropertyType.DATETIME:
                            DB_DateTo = DBEngine.DATETIME_NULL_VALUE;
                            break;
                        case (int)EnumPropertyType.DOUBLE:
                            DB_NumberTo = int.MinValue;
                            break;
                    };
            }
        }

        /// <summary>
        /// Jmeno parametru
        /// </summary>
        public string PropertyName
        {
            get { return (Property == null) ? null : Property.Name; }
        }

        /// <summary>
        /// Jednotka parametru
        /// </summary>
        public string PropertyUnit
        {
            get { return (Property == null) ? null : Property.Unit; }
        }

        /// <summary>
        /// Kotrola, zda je parametr Platny
        /// </summary>
        public override bool IsInValidObject()
        {
            // A true result means invalid: an unset IDProperty (int.MinValue) counts as invalid,
            // and otherwise IsInValidISObjectBase decides for the Property type.
            if (IDProperty == int.MinValue) return true;
            return IsInValidISObjectBase(typeof(Property), IDProperty);
        }

        /// <summary>
        /// Pokud je vychozi hodnota neplatna, pak se odstrani
        /// </summary>
        public override bool ReCheckItemValidity()
        {
            bool result = false;
            // Only a stored default ID is checked; when its text value is no longer valid, the
            // default is cleared through the setter, which also trims links on non-selectable
            // filters, and true reports the change.
            if (IDDefaultPropertyTextValue != int.MinValue)
            {
                if (IsInValidISObjectBase(typeof(PropertyTextValue), IDDefaultPropertyTextValue))
                {
                    DefaultPropertyTextValue = null;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Vraci hodnotu parametru pro urcity jazyk
        /// </summary>
        /// <param name="LangID">ID jazyka</param>
        /// <returns>Hodnota pro jazyk</returns>
        public object GetParamValueForLang(int LangID)
        {
            PropertyTextValueLangAttrs lang = null;
            // The result comes from the default text value's language entries, matched by
            // IDLanguage; without a default text value, or without an entry for LangID, the result
            // is null.
            if (DefaultPropertyTextValue == null)
            {
                if (ProductPropertyTextValueRefinements.Count == 0)
                    return null;
            }
            else
            {
                for (int i = 0; i < DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count; i++)
                    if (DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].IDLanguage == LangID)
                    {
                        lang = DefaultPropertyTextValue.PropertyTextValueLangAttrss[i];
                        break;
                    }
            }
            if (lang != null)
                return lang.Value;
            else
                return null;
        }

        /// <summary>
        /// Nastavuje konkretni hodnotu parametru pro konkretni jazyk
        /// </summary>
        /// <param name="LangID">Jazyk</param>
        /// <param name="value">Hodnota</param>
        public void SetParamValueForLang(int LangID, String value)
        {
            PropertyTextValueLangAttrs lang = null;
            // With no default, a new empty default text value is created and given an entry for
            // the language; otherwise the existing entry for LangID is searched for and added to
            // the default if it is missing.
            if (DefaultPropertyTextValue == null)
            {
                // pridani nove vychozi hodnoty
                ProductPropertyTextValueRefinement PPTR = AddNewDefaultTextValue();
                lang = PPTR.PropertyTextValue.AddNewLangTextValue(_BusinessCore.GetLanguage(LangID));
            }
            else
            {
                for (int i = 0; i < DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count; i++)
                    if (DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].IDLanguage == LangID)
                    {
                        lang = DefaultPropertyTextValue.PropertyTextValueLangAttrss[i];
                        break;
                    }
            }
            if (lang == null)
                lang = DefaultPropertyTextValue.AddNewLangTextValue(_BusinessCore.GetLanguage(LangID));
            if (lang != null)
                lang.Value = value;
        }

        #endregion

        #region VLASTNI VLASTNOSTI

        /// <summary>
        /// Zda je nutne zvolit hodnotu parametru.
        /// </summary>
        public bool MustChoose
        {
            // DB_MustChoose overrides the property only when not null, so a stored false still
            // wins over the property's true.
            get { return (DB_MustChoose != null) ? DB_MustChoose.Value : Property.MustChoose; }
        }

        /// <summary>
        /// Rozsah DateFrom promennych
        /// </summary>
        /// <returns>DateFrom</returns>
        public DateTime DateFrom
        {
            // The merged getters here share one rule: the product column wins unless it holds its
            // sentinel (DATETIME_NULL_VALUE for dates, int.MinValue for numbers), so DB_NumberTo
            // of 50 gives 50 while int.MinValue gives Property.NumberTo.
            get { return (DB_DateFrom != DBEngine.DATETIME_NULL_VALUE) ? DB_DateFrom : Property.DateFrom; }
        }

        /// <summary>
        /// Rozsah DateTo promennych
        /// </summary>
        /// <returns>DateTo</returns>
        public DateTime DateTo
        {
            get { return (DB_DateTo != DBEngine.DATETIME_NULL_VALUE) ? DB_DateTo : Property.DateTo; }
        }

        /// <summary>
        /// Rozsah DateStep promennych
        /// </summary>
        /// <returns>DateStep</returns>
        public double DateStep
        {
            get { return (DB_DateStep != int.MinValue) ? DB_DateStep : Property.DateStep; }
        }

        /// <summary>
        /// Rozsah NumberFrom promennych
        /// </summary>
        /// <returns>NumberFrom</returns>
        public double NumberFrom
        {
            get { return (DB_NumberFrom != int.MinValue) ? DB_NumberFrom : Property.NumberFrom; }
        }

        /// <summary>
        /// Rozsah NumberTo promennych
        /// </summary>
        /// <returns>NumberTo</returns>
        public double NumberTo
        {
            get { return (DB_NumberTo != int.MinValue) ? DB_NumberTo : Property.NumberTo; }
        }

        /// <summary>
        /// Rozsah NumberStep promennych
        /// </summary>
        /// <returns>NumberStep</returns>
        public double NumberStep
        {
            get { return (DB_NumberStep != int.MinValue) ? DB_NumberStep : Property.NumberStep; }
        }

        /// <summary>
        /// Rozsah DefaultDate promennych
        /// </summary>
        /// <returns>DefaultDate</returns>
        public DateTime DefaultDate
        {
            get { return (DB_DefaultDate != DBEngine.DATETIME_NULL_VALUE) ? DB_DefaultDate : Property.DefaultDate; }
        }

        /// <summary>
        /// Rozsah DefaultNumber promennych
        /// </summary>
        /// <returns>DefaultNumber</returns>
        public double DefaultNumber
        {
            get { return (DB_DefaultNumber != int.MinValue) ? DB_DefaultNumber : Property.DefaultNumber; }
        }

        /// <summary>
        /// Rozsah DefaultBool promennych
        /// </summary>
        /// <returns>DefaultBool</returns>
        public bool DefaultBool
        {
            get { return (DB_DefaultBool != null) ? DB_DefaultBool.Value : Property.DefaultBool; }
        }
        #endregion

        #region Metody prirazeni parametru k produktu

        /// <summary>
        /// Vrati objekt pro nastaveni hodnot parametru produktu.
        /// </summary>
        /// <param name="propertyTextValue">Hodnota datoveho typu parametru, ktera ma byt priazena produktu</param>
        /// <returns></returns>
        public ProductPropertyTextValueRefinement AddProductPropertyTextValueRefinement(PropertyTextValue propertyTextValue)
        {
            // Appends, because -1 is passed as the position.
            return AddProductPropertyTextValueRefinement(propertyTextValue, -1);
        }

        /// <summary>
        /// Vrati objekt pro nastaveni hodnot parametru produktu.
        /// </summary>
        /// <param name="propertyTextValue">Hodnota datoveho typu parametru, ktera ma byt priazena produktu</param>     
        /// <param name="position">Pozice insertu nove PPTR v kolekci ProductPropertyTextValueRefinements</param>
        /// <returns></returns>
        public ProductPropertyTextValueRefinement AddProductPropertyTextValueRefinement(PropertyTextValue propertyTextValue, int position)
        {
            // If an equal text value is already linked, as judged by PropertyTextValue.Compare,
            // that link is returned, so no duplicate link is made and position is ignored.
            for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
            {
                if (ProductPropertyTextValueRefinements[i].PropertyTextValue.Compare(propertyTextValue)) return ProductPropertyTextValueRefinements[i];
            }

            // A new link is appended when position is -1 or not below Count, and inserted
            // otherwise: with 3 links, position 5 appends and position 1 inserts at index 1.
            ProductPropertyTextValueRefinement ppr = new ProductPropertyTextValueRefinement(_BusinessCore, this, propertyTextValue, true);

            // pokud je nastaven atribut position uvnitr kolekce pak nepridavame obycejnym zpusobem ale insertnem na dane misto
            if (position == -1 || !(position < ProductPropertyTextValueRefinements.Count))
                ProductPropertyTextValueRefinements.Add(ppr);
            else
                ProductPropertyTextValueRefinements.Insert(ppr, position);

            return ppr;
        }

        /// <summary>
        /// Prida novy defaultni ValueTextValue k filtru
        /// </summary>
        /// <returns>Nová instance třídy typu ProductPropertyTextValueRefinement</returns>
        public ProductPropertyTextValueRefinement AddNewDefaultTextValue()
        {
            return AddNewDefaultTextValue(null);
        }

        /// <summary>
        /// Prida novy defaultni ValueTextValue k filtru
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <returns>Nová instance třídy typu ProductPropertyTextValueRefinement</returns>
        public ProductPropertyTextValueRefinement AddNewDefaultTextValue(string Value)
        {
            return AddNewDefaultTextValue(Value, false);
        }

        /// <summary>
        /// Prida novy defaultni ValueTextValue k filtru
        /// </summary>
        /// <param name="Value">Hodnota</param>
        /// <param name="useExisting">Pokud true tak pouzije existujici hodnotu parametru a novou hodnotu nevklada</param>
        /// <returns></returns>
        public ProductPropertyTextValueRefinement AddNewDefaultTextValue(string Value, bool useExisting)
        {
            // For ENUM the old default is marked deleted and saved before a replacement is made,
            // as each ENUM default is a text value of its own; other types keep the old value.
            if (DefaultPropertyTextValue != null && Property.Type == (int)EnumPropertyType.ENUM)
            {
                DefaultPropertyTextValue.SignedAsDeleted(false);
                DefaultPropertyTextValue.Save();
            }
            PropertyTextValue ptv = null;
            // With useExisting, a dictionary value with the same text is reused unchanged;
            // otherwise, or when nothing matches, a new value is created, saved and prefilled.
            if (useExisting)
            {
                ptv = this.Property.PropertyTextValues.FindByTextValue(Value);
            }
            if (ptv == null)
            {
                ptv = Property.AddNewPropertyTextValueToProperty(Value);
                if (Value != null) { ptv.Value = Value; } // pri volani z kolekce se prazdna hodnota priradi pres Save kvuli validaci - ne plati pro defaultni hodnoty
                ptv.Save();
                ptv.PrefillValues();
            }
            ProductPropertyTextValueRefinement pptr = AddProductPropertyTextValueRefinement(ptv);
            // The field is set directly, bypassing the DefaultPropertyTextValue setter, so no
            // Selectable trimming runs here; MarkAsUpdated flags the row as changed.
            _DefaultPropertyTextValue = pptr.PropertyTextValue;
            MarkAsUpdated();
            _DefaultProductPropertyTextValueRefinement = pptr;
            return pptr;
        }

        #endregion

        /// <summary>
        /// Vraci jmeno property reprezentujici poradi v ramici jedne kategorie. Pouze pro prirazeni parametru k produktu!!!
        /// </summary>
        /// <returns>Jmeno property</returns>
        public override string GetOrderingProperty()
        {
            // Must match the name of the Ordering property above.
            return "Ordering";
        }

        #region Clonning

        /// <summary>
        /// Naklonuje hodnoty tohoto filtru do ciloveho objektu.
        /// </summary>
        /// <param name="targetObject"></param>
        /// <returns></returns>
        public override BaseBusinessObject CloneItem(BaseBusinessObject targetObject)
        {
            // targetObject must be a ProductPropertyRefinement; the base clone copies attributes
            // except IDDefaultPropertyTextValue, which is set below through the clone's
            // DefaultPropertyTextValue setter.
            ProductPropertyRefinement clone = targetObject as ProductPropertyRefinement;
            base.CloneItem(targetObject, new string[] { "IDDefaultPropertyTextValue" });
            // Enum 
            if (Property.Type == (int)EnumPropertyType.ENUM)
            {
                // 1) Pokud exituje v prazdnem vampiru tak pouze nastavim
                PropertyTextValue addedVal = null;

                // ENUM: the clone's existing default is reused if it has one; otherwise a blank
                // value is added to the clone's Property, but only when this object has a default.
                // Its text is then copied, and it is saved, prefilled, linked and made the clone's
                // default.
                if (clone.DefaultPropertyTextValue != null)
                {
                    addedVal = clone.DefaultPropertyTextValue;
                }
                else if (DefaultPropertyTextValue != null) // 2) pokud neexistuje tak si ho pridam prazdneho a naplnim.
                {
                    addedVal = clone.Property.AddNewPropertyTextValueToProperty(null);
                }
                // Necham si teprve zde, protoze pokud by jsem si ho pridal nahore, pak je jisto ze by mi chyboti na Add a nutil by me specificky zpracovavat
                // kolekci hodnot. Navic by mi atributy prislusnych hodnot byly Null, nikoliv jako v ostatnich pripadech : "" ci int.MinValue, což by generovalo 
                // pripadne problemy. Je tedy tento zpusob nutny, protoze zachovava konzistenci tridy a stabilitu atributu IDDefaultPropertyTextValue. 
                if (DefaultPropertyTextValue != null)
                {
                    if (addedVal != null) addedVal.Value = DefaultPropertyTextValue.Value;
                }
                // Vlozim zpet do vampa.
                if (addedVal != null)
                {
                    addedVal.Save();
                    addedVal.PrefillValues();
                    ProductPropertyTextValueRefinement addedPPRefinement = clone.AddProductPropertyTextValueRefinement(addedVal);
                    clone.DefaultPropertyTextValue = addedVal;
                }
            }
            // Value list
            if (Property.Type == (int)EnumPropertyType.VALUELIST)
            {
                // VALUELIST: the clone shares the same default text value object and gets a link
                // for each of this object's links, whose other fields CloneItem copies;
                // AddProductPropertyTextValueRefinement reuses links the clone already has.
                clone.DefaultPropertyTextValue = DefaultPropertyTextValue;
                for (int i = 0; i < ProductPropertyTextValueRefinements.Count; i++)
                {
                    ProductPropertyTextValueRefinement addedPPTV = clone.AddProductPropertyTextValueRefinement(ProductPropertyTextValueRefinements[i].PropertyTextValue);
                    ProductPropertyTextValueRefinements[i].CloneItem(addedPPTV);
                }
            }
            return targetObject;
        }
        #endregion // CLONNING

        #region Copying

        /// <summary>
        /// Имплементация копирования
        /// </summary>
        /// <param name="bO">обрабатываемый объект</param>
        public override void CopyTo(BaseBusinessObject bO)
        {
            // bO must be a ProductPropertyRefinement; the Property object is shared with the
            // target, not copied.
            ProductPropertyRefinement ap = bO as ProductPropertyRefinement;
            base.CopyTo(bO);
            ap.Property = Property;

            if (Property.Type == (int)EnumPropertyType.ENUM)
            {
                // ENUM: the target's effective default, which may be its property's default, is
                // reused when present; otherwise a new PropertyTextValue is made from this
                // object's effective default. fillEmpty set to true means the target already had a
                // value, so no new link is added for it.
                PropertyTextValue addedval = ap.Default_PropertyTextValue;
                bool fillEmpty = false;
                // pokud neexistuje v prazdnem vampiru tak si jej pridam
                if (addedval == null && Default_PropertyTextValue != null)
                {
                    addedval = new PropertyTextValue(_BusinessCore);
                    Default_PropertyTextValue.CopyTo(addedval);
                    fillEmpty = false;
                }
                else // jinak mam z AddProductProperty jiz nejake hodnoty
                {
                    fillEmpty = true;
                }
                if (Default_PropertyTextValue != null)
                {
                    // The source default's data is copied into the chosen value, overwriting what
                    // the target had.
                    Default_PropertyTextValue.CopyTo(addedval);
                }
                if (Default_PropertyTextValue != null)
                {
                    if (!fillEmpty)
                    {
                        addedval.PrefillValues();
                        ProductPropertyTextValueRefinement pptr1 = ap.AddProductPropertyTextValueRefinement(addedval);
                    }
                    // The value becomes the target's product-level default; a source with no
                    // effective default clears the target's default.
                    ap.DefaultPropertyTextValue = addedval;
                }
                else
                    ap.DefaultPropertyTextValue = null;
            }
            if (Property.Type == (int)EnumPropertyType.VALUELIST)
            {
                // VALUELIST: target links are matched by primary key. clonedvals starts with every
                // target link; each source link found in the target is cloned into it and struck
                // off, missing ones are added, and leftovers are removed. Target {10, 11} with
                // source {10, 12}: 10 is updated, 12 added and 11 removed.
                Hashtable clonedvals = new Hashtable();
                for (int k = 0; k < ap.ProductPropertyTextValueRefinements.Count; k++)
                    clonedvals.Add(ap.ProductPropertyTextValueRefinements[k].PrimaryKey, ap.ProductPropertyTextValueRefinements[k]);

                for (int j = 0; j < ProductPropertyTextValueRefinements.Count; j++)
                {
                    int index = ap.ProductPropertyTextValueRefinements.IndexOf(ProductPropertyTextValueRefinements[j].PrimaryKey);
                    if (index == -1)
                    {
                        ProductPropertyTextValueRefinement ppr = ap.AddProductPropertyTextValueRefinement(ProductPropertyTextValueRefinements[j].PropertyTextValue);
                        ProductPropertyTextValueRefinements[j].CloneItem(ppr);
                    }
                    else
                    {
                        ProductPropertyTextValueRefinement ppr = ap.ProductPropertyTextValueRefinements[index];
                        ProductPropertyTextValueRefinements[j].CloneItem(ppr);
                        clonedvals.Remove(ppr.PrimaryKey);
                    }
                }
                // Each removal looks its index up again, since removing an item shifts later
                // positions.
                foreach (int primaryKey in clonedvals.Keys)
                {
                    int index = ap.ProductPropertyTextValueRefinements.IndexOf(primaryKey);
                    if (index != -1)
                        ap.ProductPropertyTextValueRefinements.Remove(index);
                }
            }

            base.CopyTo(bO);
        }


        #endregion // COPYING

        /// <summary>
        /// Metoda pro zjišťování jestli je v DefaultPos filtru nějaká hodnota
        /// </summary>
        /// <returns>True pokud je filtr prázdný False jinak</returns>
        public bool IsEmpty()
        {
            // Only DATE, INT, ENUM and VALUELIST can be empty; DATETIME, DOUBLE, BOOL and other
            // types report false. DATE and INT use the merged defaults, so a property-level
            // default makes the filter non-empty.
            if (this.Property.Type == (int)EnumPropertyType.DATE)
            {
                return DefaultDate == DBEngine.DATETIME_NULL_VALUE;
            }
            else if (this.Property.Type == (int)EnumPropertyType.INT)
            {
                return DefaultNumber == int.MinValue;
            }
            else if (this.Property.Type == (int)EnumPropertyType.ENUM || this.Property.Type == (int)EnumPropertyType.VALUELIST)
            {
                // DefaultValue returns the joined text for these types, so having no effective
                // text value gives an empty string and true.
                return string.IsNullOrEmpty(DefaultValue as string);
            }
            else return false;
        }

        /// <summary>
        /// Shared by every instance, and a ConcurrentDictionary allows it to be used from several
        /// threads at once; getWriteInPropertyTable hands it to the base class.
        /// </summary>
        private static ConcurrentDictionary<String, bool> _canWriteInPropertyTable = new ConcurrentDictionary<string, bool>();
    }
}
