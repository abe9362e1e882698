/*
 * Holds one product watch for an e-mail address: the SendOnStore and SendOnPrice choices, the
 * currency and language, the price with VAT, and the flags and dates of notices already sent.
 * WatchDogAttributes is the raw field store, keyed by IDRow. WatchDog wraps it, calls
 * CheckAttributes before each read and routes writes through SetAttrribute. Constructors load an
 * existing watch by primary key, GUID, or product and e-mail, or they prepare a new unsaved one
 * through CreateNew. Setting a sent flag from false to true stamps its date in the same call.
 */
using System;
using System.Reflection;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Atributy pro WachDog
    /// </summary>
    internal class WatchDogAttributes : BaseAttributes
    {
        /// <summary>
        /// Both overrides map the primary key onto IDRow.
        /// </summary>
        public override void SetPrimaryKey(int Value)
        {
            IDRow = Value;
        }

        public override int GetPrimaryKey()
        {
            return IDRow;
        }

        /// <summary>
        /// Every field starts at a fixed value: int.MinValue for numbers (PriceWithVat and ErrCount
        /// included), Guid.Empty, string.Empty, false, or DBEngine.DATETIME_NULL_VALUE for dates.
        /// </summary>
        public int IDRow = int.MinValue;
        public int IDProduct = int.MinValue;
        public string Email = string.Empty;
        public System.Guid UniqueID = Guid.Empty;
        public int IDLanguage = int.MinValue;
        public int IDCurrency = int.MinValue;
        public bool SendOnStore = false;
        public bool SendOnPrice = false;
        public double PriceWithVat = int.MinValue;
        public DateTime AddedOn = DBEngine.DATETIME_NULL_VALUE;
        public bool IsSentOnStore = false;
        public bool IsSentAlternatives = false;
        public DateTime DateSentOnStore = DBEngine.DATETIME_NULL_VALUE;
        public DateTime DateSentAlternatives = DBEngine.DATETIME_NULL_VALUE;
        public bool IsSentOnPrice = false;
        public DateTime DateSentOnPrice = DBEngine.DATETIME_NULL_VALUE;
        public bool Enabled = false;
        public DateTime ValidTo = DBEngine.DATETIME_NULL_VALUE;
        public String Domain = string.Empty;
        public int ErrCount = int.MinValue;
    }

    /// <summary>
    /// DataEntity wachdog.
    /// </summary>
    public class WatchDog : BaseBusinessObject, ISaveAsyncBusinessObject
    {
        protected override void CreateAttributes()
        {
            // _Attributes has no initializer, so the store exists only after this override has
            // run; Attributes and every property read it.
            _Attributes = new WatchDogAttributes();
        }

        private WatchDogAttributes _Attributes;
        private Product _Product;
        private Currency _Currency;
        private Language _Language;
        /// <summary>
        /// The field is static, so the label cached by GetPrimaryKeyLabelLower is shared by every
        /// WatchDog instance.
        /// </summary>
        private static string _primaryKeyLabelLower;

        protected override BaseAttributes Attributes
        {
            get
            {
                return _Attributes;
            }
        }

        #region Attributes
        public int IDRow
        {
            get
            {
                // Unlike URLReferenceLangAttrs.IDRow, this getter goes through CheckAttributes.
                // There is no setter, so the key is written through the store's SetPrimaryKey.
                CheckAttributes("IDRow");
                return _Attributes.IDRow;
            }
        }

        public int IDProduct
        {
            get
            {
                CheckAttributes("IDProduct");
                return _Attributes.IDProduct;
            }
            set
            {
                // Writing IDProduct alone leaves _Product as it is cached; the next Product read
                // passes the new ID to GetPropertyValue together with the old object.
                _Attributes.IDProduct = SetAttrribute(ref _Attributes.IDProduct, value);
            }
        }

        /// <summary>
        /// nastavuje se v konfiguraci exploreru, ukladá se do wachdog
        /// </summary>
        public string Condition { get; set; }

        /// <summary>
        /// uid
        /// </summary>

        public Guid UniqueID
        {
            get
            {
                CheckAttributes("UniqueID");
                return _Attributes.UniqueID;
            }
        }

        /// <summary>
        /// email uzivatele pro emailkou notifikaci
        /// </summary>
        public string Email
        {
            get
            {
                CheckAttributes("Email");
                return _Attributes.Email;
            }
            set
            {
                // Email and the other plain setters call the SetAttrribute overload without a
                // property name, and the value it returns is what gets stored.
                _Attributes.Email = SetAttrribute(ref _Attributes.Email, value);
            }
        }

        /// <summary>
        /// e-shopova jmena
        /// </summary>
        public string Domain
        {
            get
            {
                CheckAttributes("Domain");
                return _Attributes.Domain;
            }
            set
            {
                _Attributes.Domain = SetAttrribute(ref _Attributes.Domain, value);
            }
        }

        /// <summary>
        /// prijde uzivateli email pokud se na skladě kdy objevi zbozi
        /// </summary>
        public bool SendOnStore
        {
            get
            {
                CheckAttributes("SendOnStore");
                return _Attributes.SendOnStore;
            }
            set
            {
                _Attributes.SendOnStore = SetAttrribute(ref _Attributes.SendOnStore, value);
            }
        }

        /// <summary>
        /// email pokud se zmeni cena smerem dolu
        /// </summary>
        public bool SendOnPrice
        {
            get
            {
                CheckAttributes("SendOnPrice");
                return _Attributes.SendOnPrice;
            }
            set
            {
                _Attributes.SendOnPrice = SetAttrribute(ref _Attributes.SendOnPrice, value);
            }
        }

        /// <summary>
        /// aktualni cena zbozi s dph
        /// </summary>
        public double PriceWithVat
        {
            get
            {
                CheckAttributes("PriceWithVat");
                return _Attributes.PriceWithVat;
            }
            set
            {
                // The store starts this at int.MinValue converted to double, so a fresh store
                // reads -2147483648 rather than 0.
                _Attributes.PriceWithVat = SetAttrribute(ref _Attributes.PriceWithVat, value);
            }
        }

        /// <summary>
        /// ID meny
        /// </summary>
        public int IDCurrency
        {
            get
            {
                CheckAttributes("IDCurrency");
                return _Attributes.IDCurrency;
            }
            set
            {
                _Attributes.IDCurrency = SetAttrribute(ref _Attributes.IDCurrency, value);
            }
        }

        /// <summary>
        /// ID jazyka
        /// </summary>
        public int IDLanguage
        {
            get
            {
                CheckAttributes("IDLanguage");
                return _Attributes.IDLanguage;
            }
            set
            {
                _Attributes.IDLanguage = SetAttrribute(ref _Attributes.IDLanguage, value);
            }
        }

        /// <summary>
        /// Kód kurzu
        /// </summary>
        public string CurrencyCode
        {
            get
            {
                // Goes through the Currency property; if that returns null, reading Code throws
                // NullReferenceException.
                return Currency.Code;
            }
            set
            {
                // The code is resolved with _BusinessCore.GetCurrency and assigned through the
                // Currency setter first. When the lookup yields null, IDCurrency is reset to
                // int.MinValue; otherwise it is set from the currency found.
                Currency = _BusinessCore.GetCurrency(value);
                if (Currency != null)
                    IDCurrency = Currency.IDCurrency;
                else
                    IDCurrency = Int32.MinValue;
            }
        }


        /// <summary>
        /// Priznak, ze byla informace o tom, ze zbozi je na skladě, odeslana
        /// </summary>
        public bool IsSentOnStore
        {
            get
            {
                CheckAttributes("IsSentOnStore");
                return _Attributes.IsSentOnStore;
            }
            set
            {
                // CheckAttributes is called before the old flag is read, as the getters do before
                // theirs.
                CheckAttributes("IsSentOnStore");

                // The old flag is tested before it is overwritten, so the date is stamped only on
                // a change from false to true. Going from false to true sets DateSentOnStore to
                // now. Going from true to true keeps the first date, and going from true to false
                // leaves the date untouched.
                if (!_Attributes.IsSentOnStore & value)
                    DateSentOnStore = DateTime.Now;

                _Attributes.IsSentOnStore = SetAttrribute(ref _Attributes.IsSentOnStore, value);
            }
        }

        /// <summary>
        /// Priznak, ze byla informace o tom, ze zbozi poklesla cena, odeslana
        /// </summary>
        public bool IsSentOnPrice
        {
            get
            {
                CheckAttributes("IsSentOnPrice");
                return _Attributes.IsSentOnPrice;
            }
            set
            {
                CheckAttributes("IsSentOnPrice");

                // Same rule as IsSentOnStore: DateSentOnPrice changes only when the flag goes from
                // false to true.
                if (!_Attributes.IsSentOnPrice & value)
                    DateSentOnPrice = DateTime.Now;

                _Attributes.IsSentOnPrice = SetAttrribute(ref _Attributes.IsSentOnPrice, value);
            }
        }

        /// <summary>
        /// Priznak, ze byla informace o alternativach k zadanemu zbozi, odeslana
        /// </summary>
        public bool IsSentAlternatives
        {
            get
            {
                CheckAttributes("IsSentAlternatives");
                return _Attributes.IsSentAlternatives;
            }
            set
            {
                CheckAttributes("IsSentAlternatives");

                // Same rule again for the alternatives notice and DateSentAlternatives.
                if (!_Attributes.IsSentAlternatives & value)
                    DateSentAlternatives = DateTime.Now;

                _Attributes.IsSentAlternatives = SetAttrribute(ref _Attributes.IsSentAlternatives, value);
            }
        }

        /// <summary>
        /// Datum a cas kdy bylo zbozi pridano ke sledovani
        /// </summary>
        public DateTime AddedOn
        {
            get
            {
                // AddedOn has no setter; it starts as DBEngine.DATETIME_NULL_VALUE, and CreateNew
                // does not set it.
                CheckAttributes("AddedOn");
                return _Attributes.AddedOn;
            }
        }

        /// <summary>
        /// Datum a cas kdy bylo odeslana informace o tom, ze je zbozi na sklade
        /// </summary>
        public DateTime DateSentOnStore
        {
            get
            {
                CheckAttributes("DateSentOnStore");
                return _Attributes.DateSentOnStore;
            }
            set
            {
                _Attributes.DateSentOnStore = SetAttrribute(ref _Attributes.DateSentOnStore, value);
            }
        }

        /// <summary>
        /// Datum a cas kdy bylo odeslana informace o alternativach
        /// </summary>
        public DateTime DateSentAlternatives
        {
            get
            {
                CheckAttributes("DateSentAlternatives");
                return _Attributes.DateSentAlternatives;
            }
            set
            {
                _Attributes.DateSentAlternatives = SetAttrribute(ref _Attributes.DateSentAlternatives, value);
            }
        }

        /// <summary>
        /// Datum a cas kdy bylo odeslana informace o tom, ze poklesla cena
        /// </summary>
        public DateTime DateSentOnPrice
        {
            get
            {
                CheckAttributes("DateSentOnPrice");
                return _Attributes.DateSentOnPrice;
            }
            set
            {
                _Attributes.DateSentOnPrice = SetAttrribute(ref _Attributes.DateSentOnPrice, value);
            }
        }

        /// <summary>
        /// Priznak, ze je sledovani zbozi povoleno
        /// </summary>
        public bool Enabled
        {
            get
            {
                CheckAttributes("Enabled");
                return _Attributes.Enabled;
            }
            set
            {
                _Attributes.Enabled = SetAttrribute(ref _Attributes.Enabled, value);
            }
        }

        /// <summary>
        /// Datum ukonceni platnosti sledovani - to je take nasledujici datum odeslani notifikace
        /// </summary>
        public DateTime ValidTo
        {
            get
            {
                CheckAttributes("ValidTo");
                return _Attributes.ValidTo;
            }
            set
            {
                _Attributes.ValidTo = SetAttrribute(ref _Attributes.ValidTo, value);
            }
        }

        /// <summary>
        /// Pocet chyb pri odesilani v etapach
        /// </summary>
        public int ErrCount
        {
            get
            {
                CheckAttributes("ErrCount");
                // The counter starts at int.MinValue rather than 0, so a fresh store does not read
                // as zero errors.
                return _Attributes.ErrCount;
            }
            set
            {
                _Attributes.ErrCount = SetAttrribute(ref _Attributes.ErrCount, value);
            }
        }
        #endregion

        #region Extended attributes

        /// <summary>
        /// Vlastnik objektu
        /// </summary>
        public Product Product
        {
            get
            {
                // Each read passes the cached product and IDProduct to GetPropertyValue and keeps
                // the result as the new cache.
                return _Product = (Product)GetPropertyValue("Product", _Product, IDProduct);
            }
            internal set
            {
                // The new key comes from value.IDProduct, or int.MinValue for null. The IDProduct
                // field goes by ref, so SetProperty can change the foreign key together with the
                // object.
                _Product = (Product)SetProperty(_Product, value,
                    ref _Attributes.IDProduct,
                    value != null ? value.IDProduct : Int32.MinValue);
            }
        }

        /// <summary>
        /// Reference na language
        /// </summary>
        public Language Language
        {
            get
            {
                return _Language = (Language)GetPropertyValue("Language", _Language, IDLanguage);
            }
            internal set
            {
                // Same pattern as Product, keyed by value.IDLanguage.
                _Language = (Language)SetProperty(_Language, value,
                    ref _Attributes.IDLanguage,
                    value != null ? value.IDLanguage : Int32.MinValue);
            }
        }

        /// <summary>
        /// Reference
        /// </summary>
        [ExchangeAttrs(true)]
        public Currency Currency
        {
            get
            {
                // In XmlFeedMode, currency objects are shared through _BusinessCore.Container
                // under a key built from the ID. For example, IDCurrency 3 gives
                // "$CURRENCYOBJECT_3", so watches with the same currency reuse one object.
                if (_BusinessCore.XmlFeedMode)
                {
                    string key = "$CURRENCYOBJECT_" + IDCurrency;
                    if (_BusinessCore.Container.ContainsKey(key))
                    {
                        // An entry that is missing, null or not a Currency falls through to a
                        // fresh GetPropertyValue call, and that call's result then overwrites the
                        // container entry.
                        _Currency = _BusinessCore.Container[key] as Currency;
                        if (_Currency != null)
                            return _Currency;
                    }

                    _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
                    _BusinessCore.Container[key] = _Currency;
                    return _Currency;
                }
                else
                {
                    // Outside XmlFeedMode only the per-instance cache in _Currency is used.
                    return _Currency = (Currency)GetPropertyValue("Currency", _Currency, IDCurrency);
                }
            }
            internal set
            {
                // Keyed by value.IDCurrency; this setter updates only the instance cache, never
                // the XmlFeedMode container entry.
                _Currency = (Currency)SetProperty(_Currency, value,
                    ref _Attributes.IDCurrency,
                    value != null ? value.IDCurrency : Int32.MinValue);
            }
        }
        #endregion


        #region Constructors

        /// <summary>
        /// Prihlasení objektu do jeho slovníku
        /// </summary>
        /// <param name="inBusinessCore"></param>
        protected WatchDog(BusinessCore inBusinessCore)
            :
            base(inBusinessCore)
        {
        }

        /// <summary>
        /// Prihlasení objektu do jeho slovníku
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="PrimaryKey"></param>
        public WatchDog(BusinessCore inBusinessCore, Int32 PrimaryKey)
            :
            base(inBusinessCore, PrimaryKey)
        {
        }

        /// <summary>
        /// Prihlasení objektu do jeho slovníku
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="Data"></param>
        /// <param name="Property"></param>
        public WatchDog(BusinessCore inBusinessCore, ObjectData Data, string Property)
            :
            base(inBusinessCore, Data, Property)
        {
        }

        /// <summary>
        /// These constructors forward their arguments unchanged to BaseBusinessObject, which
        /// interprets the attributes, property infos, key objects or external IDs.
        /// </summary>
        public WatchDog(BusinessCore inBusinessCore, ObjectAttributes objAttrs)
            : base(inBusinessCore, objAttrs)
        {
        }

        public WatchDog(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public WatchDog(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
        }

        public WatchDog(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, string[] ExtIDs)
            : base(inBusinessCore, propertyInfos, ExtIDs)
        {
        }

        /// <summary>
        /// Konstruktor pro odhlaseni ze sledovani.
        /// </summary>
        /// <param name="inBusinessCore">BuCore.</param>
        /// <param name="uid">GUID</param>
        public WatchDog(BusinessCore inBusinessCore, Guid uid)
            : base(inBusinessCore)
        {
            // base(inBusinessCore) gives an object with no key, and LoadByGuid is then called with
            // the given GUID.
            LoadByGuid(uid);
        }

        /// <summary>
        /// Konstruktor pro kontrolu registrace uzivatele ke sledovani zbozi.
        /// </summary>
        /// <param name="inBusinessCore">Core.</param>
        /// <param name="IDProduct">IDProduktu.</param>
        /// <param name="email">email.</param>
        public WatchDog(BusinessCore inBusinessCore, int IDProduct, string email)
            : base(inBusinessCore)
        {
            // Rejects a non-positive product ID or an empty e-mail before any lookup; for example,
            // IDProduct 0 throws ENullObject.
            if (IDProduct <= 0 || string.IsNullOrEmpty(email))
                throw new ENullObject();

            // The two arrays are paired by position: column intIDProduct takes IDProduct and
            // strEmail takes email, so their order must match.
            string[] key = { "intIDProduct", "strEmail" };
            object[] value = { IDProduct, email };

            LoadByForeignKeys(key, value);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inBusinessCore"></param>
        /// <param name="inProduct"></param>
        /// <param name="Email"></param>
        /// <param name="inCurrency"></param>
        /// <param name="inLanguage"></param>
        /// <param name="CreateNewIfNotExists"></param>
        public WatchDog(BusinessCore inBusinessCore, Product inProduct, String Email,
            Currency inCurrency, Language inLanguage, bool CreateNewIfNotExists)
            : base(inBusinessCore)
        {
            // Any null argument or an empty e-mail throws ENullObject, so the code below may
            // dereference all four arguments.
            if (inProduct == null || string.IsNullOrEmpty(Email) || inCurrency == null || inLanguage == null)
                throw new ENullObject();

            // A lookup is tried only when product, currency and language all have IDs other than
            // int.MinValue, although only product and e-mail form the key. For example, a product
            // whose IDProduct is int.MinValue goes straight to creation or to EObjectNotInserted.
            if (inProduct.IDProduct != Int32.MinValue && !string.IsNullOrEmpty(Email) &&
                inCurrency.IDCurrency != Int32.MinValue && inLanguage.IDLanguage != Int32.MinValue)
            {
                string[] key = { "intIDProduct", "strEmail" };
                object[] value = { inProduct.IDProduct, Email };

                try
                {
                    LoadByForeignKeys(key, value);
                }
                catch (EdbItmNotExists)
                {
                    if (CreateNewIfNotExists)
                        CreateNew(inProduct, Email, inCurrency, inLanguage);
                }
            }
            else if (CreateNewIfNotExists)
                CreateNew(inProduct, Email, inCurrency, inLanguage);
            else
                throw new EObjectNotInserted();
        }


        protected void CreateNew(Product inProduct, string Email,
            Currency inCurrency, Language inLanguage)
        {
            // Fields are written directly, bypassing SetAttrribute; _Product is assigned first
            // because IDProduct is read back from it.
            _Language = inLanguage;
            _Currency = inCurrency;
            _Product = inProduct;
            _Attributes.Email = Email;
            _Attributes.IDCurrency = inCurrency.IDCurrency;
            _Attributes.IDProduct = _Product.IDProduct;
            _Attributes.IDLanguage = _Language.IDLanguage;

            // The save state is set straight to INSERTED; UniqueID, AddedOn, the flags and the
            // dates keep their starting values from WatchDogAttributes.
            _SaveState = EnumSaveState.INSERTED;
        }

        protected override string GetPrimaryKeyLabelLower()
        {
            // The base label is computed on first use and then reused by all instances; an empty
            // base result is not cached, so in that case the base is asked again on every call.
            if (!string.IsNullOrEmpty(_primaryKeyLabelLower))
                return _primaryKeyLabelLower;

            _primaryKeyLabelLower = base.GetPrimaryKeyLabelLower();
            
            return _primaryKeyLabelLower;
        }

        #endregion
    }
}
