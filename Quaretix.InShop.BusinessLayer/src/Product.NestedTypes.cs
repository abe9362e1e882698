/*
 * Nested types of Product that give indexer access by string key to a product's parameters (by
 * property name or unique ID), its language attributes and its base prices, along with private
 * helpers for price tiers, integer tuples and code/name paths. Each accessor holds a BusinessCore
 * and the Product it wraps, and it looks the target record up again on every get or set. A get
 * returns null, or Int32.MinValue for prices, when nothing is found. A set creates the missing
 * parameter, language record or base price when a value is supplied. AmountPriceDataList
 * reconciles up to a fixed number of entered quantity tiers with the product's AmountEndPrices in
 * UpdateCollection: it first removes trailing cleared tiers, then adds, replaces or updates the
 * rest. CloneProductOptions carries the flags for copying a product, and CodeNamePath splits a
 * separated path into code/name levels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Modules;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public partial class Product: ISObjectBaseWithSetting, ISaveAsyncBusinessObject 
    {
        public partial class ParameterByNameAccessor : IIndexedPropertyAccessor
        {
            /// <summary>
            /// Looks the parameter up among the product's ProductParameters by property name on
            /// every access. The getter yields the found refinement's DefaultValue, or null when
            /// the product has no such parameter.
            /// </summary>
            public object this[string index]
            {
                get
                {
                    string propertyName = index;
                    ProductPropertyRefinement prpRef = _product.ProductParameters.FindByPropertyName(propertyName);
                    if (prpRef != null)
                        return prpRef.DefaultValue;
                    else
                        return null;

                }
                set
                {
                    string propertyName = index;
                    ProductPropertyRefinement prpRef = _product.ProductParameters.FindByPropertyName(propertyName);

                    // A value is stored as its ToString() text, and null becomes an empty string.
                    // An empty text never creates a parameter; it only overwrites one that already
                    // exists.
                    string paramValue = string.Empty;
                    if (value != null)
                        paramValue = value.ToString();

                    if (prpRef == null && !string.IsNullOrEmpty(paramValue))
                    {
                        // The property list is loaded once, on the first set that must create a
                        // parameter, and reused for this accessor's lifetime, so properties added
                        // through other objects afterwards are not seen here.
                        if (_allProperties == null)
                            _allProperties = _businessCore.GetProperties(true);

                        List<Property> propsByName = _allProperties.FindByName(propertyName);
                        Property prop = null;
                        // When several properties share the name, the first one in the list is
                        // used.
                        if ((propsByName != null) && (propsByName.Count > 0))
                            prop = propsByName[0];

                        // An unknown name creates a new property whose type is guessed from the
                        // value. It is added to the cached list before Save, so a later set with
                        // the same name finds it instead of creating a second one.
                        if (prop == null)
                        {
                            //property neexistuje, vytvorime novou
                            EnumPropertyType svtType = getPropertyTypeByValue(paramValue);
                            prop = new Property(_businessCore);
                            prop.Name = propertyName;
                            prop.Type = (short)svtType;

                            _allProperties.Add(prop);
                            prop.Save();
                        }
                        // prpRef is now set, so the new product parameter receives the value in
                        // the check below.
                        prpRef = _product.AddNewProductParameter(prop);
                    }
                    //else property nema byt vytvoren, neni zadana hodnota
                    if (prpRef != null)
                        prpRef.ParamValue = paramValue;

                }
            }

            /// <summary>
            /// Tests run in order and the first match wins: "12" is NUMERIC, "true" is LOGICAL, and
            /// any other text is STRING or VALUELIST depending on item length. Callers reach this
            /// only with a non-empty value.
            /// </summary>
            EnumPropertyType getPropertyTypeByValue(string strValue)
            {
                int intValue; //1. test Integer
                // int.TryParse and double.TryParse use the current culture, so whether a text like
                // "1,5" counts as NUMERIC depends on the thread's culture.
                if (int.TryParse(strValue, out intValue))
                    return EnumPropertyType.NUMERIC;

                double doubleValue; //2. test Double
                if (double.TryParse(strValue, out doubleValue))
                    return EnumPropertyType.NUMERIC;

                bool boolValue; //3. test Boolean
                // bool.TryParse accepts only true or false, in any letter case.
                if (bool.TryParse(strValue, out boolValue))
                    return EnumPropertyType.LOGICAL;

                //4. vic nez 30 znaku string, jakykoliv string, 30 znaku je konvencni delka pro zadani valuelistu
                int deltznak = strValue.Length;
                // For a ';'-separated list the longest item decides. For example, "red;green;blue"
                // has a longest item of 5 and is a VALUELIST, while a single 40-character text
                // with no ';' is a STRING.
                if (strValue.Contains(";"))
                {
                    string[] lst = strValue.Split(';');
                    deltznak = 0;
                    foreach (string slst in lst)
                    {
                        if (slst.Length > deltznak)
                            deltznak = slst.Length;
                    };
                };

                if (deltznak > 30)
                    return EnumPropertyType.STRING;
                else
                    return EnumPropertyType.VALUELIST;
            }
        }  

        /// <summary>
        /// Uses the same read/write scheme as access by name, but is keyed by the property's unique
        /// ID and has a switchable target collection. An unknown ID is an error here instead of
        /// creating a new property.
        /// </summary>
        public class ParameterByUIDAccessor:  IIndexedPropertyAccessor
        {
            Product _product;
            BusinessCore _businessCore;
            PropertyCollection _allProperties;

            public ParameterByUIDAccessor(BusinessCore core, Product product)
            {
                _businessCore = core;
                _product = product;
            }

            /// <summary>
            /// Chooses the collection every get and set uses: false means ProductParameters, true
            /// means SelectableProps. It can be changed between calls on the same instance.
            /// </summary>
            public bool Selectable { get; set; }
            public object this[string index]
            {
                get
                {
                    ProductPropertyRefinement prpRef;
                    if (!this.Selectable)
                        prpRef = _product.ProductParameters.FindByPropertyUniqueID(index);
                    else
                        prpRef = _product.SelectableProps.FindByPropertyUniqueID(index);

                    if (prpRef != null)
                        return prpRef.DefaultValue;
                    else
                        return null;
                    
                }
                set
                {
                    ProductPropertyRefinement prpRef;
                    if (!this.Selectable)
                        prpRef = _product.ProductParameters.FindByPropertyUniqueID(index);
                    else
                        prpRef = _product.SelectableProps.FindByPropertyUniqueID(index);

                    string paramValue = string.Empty;
                    if (value != null)
                        paramValue = value.ToString();

                    // Only a non-empty value for a parameter the product lacks leads to creating
                    // one, and the property itself must already exist. An empty value on an
                    // existing parameter is written as an empty string, not removed.
                    if (prpRef == null && !string.IsNullOrEmpty(paramValue))
                    {
                        // The property list is cached on first need, as in the by-name accessor,
                        // and is not refreshed afterwards.
                        if (_allProperties == null)
                            _allProperties = _businessCore.GetProperties(true);

                        Property prop = _allProperties.FindByUniqueID(index) as Property;
                        if (prop == null)
                        {
                            // Throws EdbItmNotExists when no property anywhere has this unique ID.
                            throw new EdbItmNotExists(string.Format("Vlastnost s unikátním ID '{0}' neexistuje.", index));
                        }

                        // The new refinement goes into the collection that Selectable points at,
                        // matching the lookup above, so the next get with the same index finds it.
                        if (!this.Selectable)
                        {
                            prpRef = _product.AddNewProductParameter(prop);
                            prpRef.ParamValue = paramValue;
                        }
                        else
                        {
                            prpRef = _product.AddNewSelectableProperty(prop);
                            prpRef.ParamValue = paramValue;
                        }


                    }
                    //else property nema byt vytvoren, neni zadana hodnota
                    else if (prpRef != null)
                        prpRef.ParamValue = paramValue;
                }
            }

            /// <summary>
            /// Classifies a value like the by-name accessor does: an integer or double is NUMERIC,
            /// a bool text is LOGICAL, and otherwise the result is STRING when the longest
            /// ';'-separated item exceeds 30 characters and VALUELIST when it does not.
            /// </summary>
            EnumPropertyType getPropertyTypeByValue(string strValue)
            {
                int intValue; //1. test Integer
                if (int.TryParse(strValue, out intValue))
                    return EnumPropertyType.NUMERIC;

                double doubleValue; //2. test Double
                if (double.TryParse(strValue, out doubleValue))
                    return EnumPropertyType.NUMERIC;

                bool boolValue; //3. test Boolean
                if (bool.TryParse(strValue, out boolValue))
                    return EnumPropertyType.LOGICAL;

                //4. vic nez 30 znaku string, jakykoliv string, 30 znaku je konvencni delka pro zadani valuelistu
                int deltznak = strValue.Length;
                if (strValue.Contains(";"))
                {
                    string[] lst = strValue.Split(';');
                    deltznak = 0;
                    foreach (string slst in lst)
                    {
                        if (slst.Length > deltznak)
                            deltznak = slst.Length;
                    };
                };

                if (deltznak > 30)
                    return EnumPropertyType.STRING;
                else
                    return EnumPropertyType.VALUELIST;
            }
        }

        /// <summary>
        /// Named pair of ints. As a Tuple it compares and hashes by both items.
        /// </summary>
        private class TwoInt : Tuple<int, int>
        {
            public TwoInt(int a, int b) : base(a, b)
            {
            }
        }

        /// <summary>
        /// Triple of ints with component-wise arithmetic. Each operation returns a new instance and
        /// leaves this one unchanged.
        /// </summary>
        private class ThreeInt : Tuple<int, int, int>
        {
            public ThreeInt(int a, int b, int c) : base(a, b, c) {}

            /// <summary>
            /// Otoci znamenka hodnot kazde z polozky
            /// </summary>
            public ThreeInt Invert()
            {
                return new ThreeInt(-this.Item1, -this.Item2, -this.Item3);
            }

            /// <summary>
            /// Odecte hodnoty kazde z polozky
            /// </summary>
            /// <param name="value"></param>
            public ThreeInt Subtract(ThreeInt value)
            {
                // For example, (5, 3, 1).Subtract((2, 3, 4)) gives (3, 0, -3).
                return new ThreeInt(this.Item1 - value.Item1, this.Item2 - value.Item2, this.Item3 - value.Item3);
            }

            public bool IsZero()
            {
                // True only when all three items are zero, for example after subtracting two equal
                // triples.
                return (Item1 == 0 && Item2 == 0 && Item3 == 0);
            }
        }

        /// <summary>
        /// Member names serve as attribute keys: LangAttrAccessor passes LangAttr.ToString() to
        /// GetValue and SetValue, so renaming a member changes which stored attribute is read or
        /// written.
        /// </summary>
        public enum EnumProductLangAttr
        {
            name,
            description,
            
            enhanceddescription,
            enhancedname,
            friendlyname,
            oldurl,
            title,
            pagedescription,

            keywords,

            text1,
            text2,
            text3,
            text4,
            text5,
            text6,
            text7,
            text8,
            text9,
            text10
        }

        public class LangAttrAccessor : IIndexedPropertyAccessor
        {
            /// <summary>
            /// Defaults to name. Set it before indexing to choose which attribute the indexer reads
            /// or writes.
            /// </summary>
            public EnumProductLangAttr LangAttr { get; set; } = EnumProductLangAttr.name;

            BusinessCore _businessCore;
            Product _product;

            public LangAttrAccessor(BusinessCore core, Product product)
            {
                _product = product;
                _businessCore = core;
            }

            /// <summary>
            /// The index is a language identifier, passed to ProductBase.GetLangAttrs and, when
            /// creating a record, to GetLanguage.
            /// </summary>
            public string this[string index]
            {
                get
                {
                    ProductBaseLangAttrs attrs = _product.ProductBase.GetLangAttrs(index);
                    if (attrs != null)
                        return getLangAttr(attrs);
                    else
                        return null;
                }
                set
                {
                    ProductBaseLangAttrs attrs = _product.ProductBase.GetLangAttrs(index);
                    // A missing language record is created and added to ProductBase only for a
                    // non-empty value. Setting null or an empty string for a language without a
                    // record does nothing, while for an existing record it is written through
                    // SetValue.
                    if (attrs == null && !string.IsNullOrEmpty(value))
                    {
                        Language lang = _businessCore.GetLanguage(index);
                        attrs = new ProductBaseLangAttrs(_businessCore, _product.ProductBase, lang, true);
                        _product.ProductBase.ProductBaseLangAttrs.Add(attrs);
                    }

                    if (attrs != null)
                    {
                        attrs.SetValue(LangAttr.ToString(), value);
                    }

                }
            }


            private string getLangAttr(ProductBaseLangAttrs attrs)
            {
                // The as-string cast yields null when the stored value is missing or is not a
                // string.
                return attrs.GetValue(LangAttr.ToString()) as string;
            }
        }

        /// <summary>
        /// Reads and writes the product's base price (minimum amount 0) for one price list and
        /// currency, as a net or gross value depending on WithVAT.
        /// </summary>
        public class PriceAccessor : IIndexedPropertyAccessor
        {
            BusinessCore _businessCore;
            Product _product;

            public PriceAccessor(BusinessCore core, Product product)
            {
                _businessCore = core;
                _product = product;
            }
            /// <summary>
            /// Ceník, ze kterého je načítána nebo nastavována cena.
            /// Pokud je zadaný indexer objektu hodnotou ve tvaru "Ceník, Měna", je priceListUID ignorováno.
            /// </summary>
            public string PriceListUID { get; set; }
            /// <summary>
            /// Vytupni cena - vstupni hodnota je cena po pridania DPH nebo nadefinovane ceny (bez)
            /// </summary>
            public bool WithVAT { get; set; }

            public double this[string index]
            {
                get
                {
                    // With PriceListUID set, the whole index is taken as the currency ISO code,
                    // untrimmed. Otherwise the index must be "price list, currency": "PL1, EUR"
                    // gives price list PL1 and currency EUR, items after a second comma are
                    // ignored, and an index without a comma throws.
                    string currencyISO = index;
                    string priceListUID = this.PriceListUID;

                    if (string.IsNullOrEmpty(priceListUID))
                    {
                        String[] lst = index.Split(',');

                        if (lst.Length < 2)
                            throw new ArgumentNullException("V indexu ceny není zadán ceník");

                        priceListUID = lst[0].Trim();
                        currencyISO = lst[1].Trim();
                    }

                    // This check also catches an index like "PL1," whose currency part is empty
                    // after trimming.
                    if (string.IsNullOrEmpty(currencyISO))
                        throw new ArgumentNullException("V indexu ceny není zadána měna");

                    //zjistime IDCurrency
                    Currency curr = _businessCore.GetCurrency(currencyISO);
                    // An unknown currency code or price list external ID throws EdbItmNotExists
                    // rather than returning the not-found marker.
                    if (curr == null)
                        throw new EdbItmNotExists(string.Format("Currency not found: {0}", currencyISO));

                    //zjistime IDPriceList
                    PriceList priceL = _businessCore.GetPriceListByExternalID(priceListUID);
                    if (priceL == null)
                        throw new EdbItmNotExists(string.Format("Pricelist not found: {0}", priceListUID));

                    //hledame cenu v beznych cenach
                    Price basePrice = _product.Prices.FindBasePrice(_product.IDProduct, curr.IDCurrency, priceL.IDPriceList, 0);
                    // Int32.MinValue comes back as a double, so callers must compare against that
                    // value to detect a missing price.
                    if (basePrice == null)
                        return Int32.MinValue; //pro cisla je definovan pseudo null - nenalezeno

                    //je cena nalezena
                    if (this.WithVAT)
                        return basePrice.ValueWithVat;
                    else
                        return basePrice.Value;
                }
                set
                {
                    // Parses the index and resolves currency and price list exactly as the getter
                    // does, with the same exceptions.
                    string currencyISO = index;
                    string priceListUID = this.PriceListUID;

                    if (string.IsNullOrEmpty(priceListUID))
                    {
                        String[] lst = index.Split(',');

                        if (lst.Length < 2)
                            throw new ArgumentNullException("V indexu ceny není zadán ceník");

                        priceListUID = lst[0].Trim();
                        currencyISO = lst[1].Trim();
                    }

                    if (string.IsNullOrEmpty(currencyISO))
                        throw new ArgumentNullException("V indexu ceny není zadána měna");

                    //zjistime IDCurrency
                    Currency curr = _businessCore.GetCurrency(currencyISO);
                    if (curr == null)
                        throw new EdbItmNotExists(string.Format("Currency not found: {0}", currencyISO));

                    //zjistime IDPriceList
                    PriceList priceL = _businessCore.GetPriceListByExternalID(priceListUID);
                    if (priceL == null)
                        throw new EdbItmNotExists(string.Format("Pricelist not found: {0}", priceListUID));

                    //v priceList hledame cenu v beznych cenach
                    Price basePrice = _product.Prices.FindBasePrice(_product.IDProduct, curr.IDCurrency, priceL.IDPriceList, 0);
                    // A missing base price is created through AddNewPrice for this currency and
                    // price list. Its MinAmount is set to 0, the same amount the lookup above
                    // passes.
                    if (basePrice == null)
                    {//cena neexistuje, vytvorime si ji

                        //vytvorime cenu primo na Inshopu
                        basePrice = _product.AddNewPrice(curr, priceL);
                        basePrice.MinAmount = 0;
                    }

                    // Only one of Value or ValueWithVat is written, chosen by WithVAT.
                    if (this.WithVAT)
                        basePrice.ValueWithVat = value;
                    else
                        basePrice.Value = value;

                }
            }
        }

        /// <summary>
        /// Nastavení, co se má při tvorbě kopie produktu CloneProduct nakopírovat
        /// Defaultní hodnota všech položek je true.
        /// </summary>
        public class CloneProductOptions
        {
            /// <summary>
            /// Zda kopírovat kat. čísla k produktu
            /// </summary>
            public bool WithCatalogueNumber = true;

            /// <summary>
            /// Zda kopírovat ceny k produktu
            /// </summary>
            public bool WithPrices = true;

            /// <summary>
            /// Zda kopírovat OtherFiles k produktu
            /// </summary>
            public bool WithOtherFiles = true;

            /// <summary>
            /// Zda kopírovat OtherFiles v sadě všem produktům - v tomhle slučování se pak
            /// musí záměrně použít
            /// IDGerGroup a ViewPriority, případně Enabled nebo ViewEnabled, jinak k produktům
            /// dostaneme implicitně všechny kombinace těchto atributů v OtherFiles
            /// </summary>
            public bool SameGuidForOtherFiles = false;

            /// <summary>
            /// Zda kopírovat parametry produktu.
            /// </summary>
            public bool WithParameters = true;

            /// <summary>
            /// Pole ID property, ktere se nekopiruji
            /// </summary>
            public int[] IgnoredParameters = null;

            /// <summary>
            /// Zda kopírovat vlastnosti Selectable produktu
            /// </summary>
            public bool WithSelectableProps = true;

            /// <summary>
            /// Zda kopírovat inlevase produktu
            /// </summary>
            public bool WithInlevels = true;

            /// <summary>
            /// Zda kopírovat související produkty
            /// </summary>
            public bool WithCoupledProducts = true;

            /// <summary>
            /// Zda kopírovat sklady produktu
            /// </summary>
            public bool WithStorerooms = true;

            /// <summary>
            /// Zda kopírovat příslušenství produktu
            /// </summary>
            public bool WithAutoGroupedProducts = true;

            /// <summary>
            /// Zda kopírovat komponentovou groupu produktu
            /// </summary>
            public bool WithComponentGroups = true;

            /// <summary>
            /// Zda kopírovat parametry ProductBase produktu
            /// </summary>
            public bool WithLangAttrs = true;

            /// <summary>
            /// Zda kopírovat obrázky produktu
            /// </summary>
            public bool WithPictures = true;

            /// <summary>
            /// Zda kopírovat externí katalogy
            /// </summary>
            public bool WithExternalCategories = true;

            /// <summary>
            /// Zda kopírovat všechny nastavení (true) nebo žádné (false)
            /// </summary>
            /// <param name="all">Zda všechny (true) nebo žádné (false).</param>
            public CloneProductOptions(bool all)
            {
                // Sets every With flag except WithExternalCategories, which keeps its initializer
                // value true, and IgnoredParameters, which stays null. So new
                // CloneProductOptions(false) still copies external categories.
                // SameGuidForOtherFiles is reset to false either way.
                WithCatalogueNumber = all;
                WithPrices = all;
                WithOtherFiles = all;
                WithParameters = all;
                WithSelectableProps = all;
                WithInlevels = all;
                WithCoupledProducts = all;
                WithAutoGroupedProducts = all;
                WithComponentGroups = all;
                WithLangAttrs = all;
                WithPictures = all;
                WithStorerooms = all; 
                SameGuidForOtherFiles = false;
            }

            /// <summary>
            /// Zda kopírovat všechny nastavení (true) nebo žádné (false)
            /// a nastavení OtherFiles podle withOtherFiles.
            /// </summary>
            /// <param name="all">Zda všechny (true) nebo žádné (false).</param>
            /// <param name="withOtherFiles">Nastavení WithOtherFiles na požadovanou hodnotu.</param>
            public CloneProductOptions(bool all, bool withOtherFiles): this(all)
            {
                // Runs after this(all) and overrides only WithOtherFiles. For example, (false,
                // true) copies other files and nothing else among the flags set there.
                WithOtherFiles = withOtherFiles;
            }
        }


        /// <summary>
        /// One quantity price tier as entered. Int32.MinValue in any of the double fields means the
        /// value was not set.
        /// </summary>
        private class AmountPriceData
        {
            #region fields

            public double MinAmount = Int32.MinValue;
            public double Value = Int32.MinValue;
            public double ValueWithVat = Int32.MinValue;

            public bool ByDealerPrice = false;

            #endregion

            #region functions

            internal void FillFromPrice(Price price)
            {
                // A null price leaves all three fields at the not-set marker, and ByDealerPrice is
                // never touched here.
                if (price != null)
                {
                    MinAmount = price.MinAmount;
                    Value = price.Value;
                    ValueWithVat = price.ValueWithVat;
                }
            }

            #endregion

            #region properties

            public bool IsValid
            {
                get
                {
                    // A valid tier needs a positive minimum amount and at least one of the two
                    // values. For example, MinAmount 10 with only ValueWithVat 99 is valid, while
                    // MinAmount 0 with any values is not.
                    return (MinAmount > 0) && (Value != Int32.MinValue || ValueWithVat != Int32.MinValue);
                }
            }

            public bool IsEmpty
            {
                get
                {
                    // A tier is empty when neither price was given, whatever MinAmount holds, so a
                    // cleared tier may still carry an amount.
                    return (Value == Int32.MinValue) && (ValueWithVat == Int32.MinValue);
                }
            }

            public bool IsAmountMissing
            {
                get
                {
                    return (MinAmount <= 0);
                }
            }

            #endregion
        }

        /// <summary>
        /// Fixed-size list of tiers indexed from 0. A null slot means the tier was not touched at
        /// all, while an empty AmountPriceData means the tier was cleared.
        /// </summary>
        private class AmountPriceDataList:List<AmountPriceData>
        {
            public bool ByDealerPrices = false;

            /// <summary>
            /// Filling the list with nulls makes Count equal maxCount, so tiers can be assigned by
            /// index right away.
            /// </summary>
            public AmountPriceDataList(int maxCount)
            {
                Capacity = maxCount;
                for (int i = 0; i < maxCount; i++)
                    Add(null);
            }

            /// <summary>
            /// Writes the entered tiers into the product's AmountEndPrices in three passes: remove
            /// trailing cleared tiers, optionally take dealer prices, then add, replace or update
            /// each remaining tier while enforcing that tiers stay contiguous.
            /// </summary>
            public void UpdateCollection(Product product)
            {
                PriceCollection AmountEndPrices = product.AmountEndPrices;

                // The backward pass starts at the last slot that has a matching end price, and it
                // stops at the first null slot or slot with data. Example with four slots and two
                // end prices: for slots [tier, cleared, null, null] it starts at index 1, removes
                // end price 1, nulls the slot, then stops at slot 0.
                for (int i = Math.Min(Count - 1, AmountEndPrices.Count - 1); i >= 0; i--)
                {
                    AmountPriceData data = this[i];
                    if (data != null)
                    {
                        if (data.IsEmpty)
                        {
                            // Each cleared existing end price is removed, from the last one
                            // backwards. Every cleared tier in the run is then reset to null so the
                            // later loop skips it.
                            if (i < AmountEndPrices.Count)
                            {
                                AmountEndPrices.Remove(i);
                            }
                            this[i] = null;
                        }
                        else
                            break;
                    }
                    else
                        break;
                }

                // With dealer prices, the first four touched slots take their net and VAT values
                // from the product's PriceA to PriceD, replacing what was entered. Slots beyond
                // index 3 keep their own values.
                if (ByDealerPrices)
                {
                    for(int i = 0; i < Count; i++)
                        if (this[i] != null)
                        {
                            switch(i)
                            {
                                case 0:
                                    this[i].Value = product.PriceA;
                                    this[i].ValueWithVat = product.PriceAWithVat;
                                    break;
                                case 1:
                                    this[i].Value = product.PriceB;
                                    this[i].ValueWithVat = product.PriceBWithVat;
                                    break;
                                case 2:
                                    this[i].Value = product.PriceC;
                                    this[i].ValueWithVat = product.PriceCWithVat;
                                    break;
                                case 3:
                                    this[i].Value = product.PriceD;
                                    this[i].ValueWithVat = product.PriceDWithVat;
                                    break;
                            }
                        }
                }

                for (int i = 0; i < Count; i++)
                {
                    AmountPriceData data = this[i];
                    if (data != null)
                    {
                        // A tier may sit at most one place past the current end prices. For
                        // example, with one end price, data in slot 2 while slot 1 is null throws
                        // EAmountPriceMissing.
                        if (i > AmountEndPrices.Count)
                            throw new EAmountPriceMissing(string.Format("Nelze zadat AmountPrice{0}, chybi-li AmountPrice{1}", i + 1, i));

                        if (data.IsValid)
                        {
                            Price pr = null;
                            // A slot equal to the count appends a new amount price in the active
                            // currency. It goes into the product's end price list when
                            // IDEndPriceList is set (not int.MinValue), and otherwise into the
                            // core's import end price list.
                            if (i == AmountEndPrices.Count)
                            {
                                pr = product.AddNewAmountPrice(product._BusinessCore.PriceModule.ActiveCurrency, (product.IDEndPriceList != int.MinValue) ? product.EndPriceList : product._BusinessCore.ImportEndPriceList, data.MinAmount);
                            }
                            else
                            {
                                pr = AmountEndPrices[i];
                                // A changed minimum amount replaces the existing price with a new
                                // Price at the same position instead of editing MinAmount in
                                // place. Both values are then copied below either way.
                                if (pr.MinAmount != data.MinAmount)
                                {
                                    AmountEndPrices.Remove(i);
                                    pr = new Price(product._BusinessCore, product, product._BusinessCore.PriceModule.ActiveCurrency, (product.IDEndPriceList != int.MinValue) ? product.EndPriceList : product._BusinessCore.ImportEndPriceList, data.MinAmount, true);
                                    AmountEndPrices.Insert(pr, i);
                                }
                            }
                            pr.Value = data.Value;
                            pr.ValueWithVat = data.ValueWithVat;
                        }
                        else
                        {
                            // A tier that has a value but no positive minimum amount is rejected.
                            if (!data.IsEmpty && data.IsAmountMissing)
                                throw new EAmountPriceInvalid(string.Format("AmountPrice{0}: Chybi minimalni mnozstvi", i + 1));

                            // A cleared tier that reaches this point was not removed by the
                            // backward pass, so some later tier is kept. The search finds, for the
                            // error message, the first later slot that has data, or is null but
                            // has an existing end price, falling back to Count.
                            if (data.IsEmpty)
                            {
                                int j2 = Count;

                                for (int j = i + 1; j < Count; j++)
                                {
                                    AmountPriceData data2 = this[j];
                                    if (data2 != null)
                                    {
                                        if (!data2.IsEmpty)
                                        {
                                            j2 = j;
                                            break;
                                        }
                                    }
                                    else
                                        if (j < AmountEndPrices.Count)
                                        {
                                            j2 = j;
                                            break;
                                        }
                                }
                                throw new EAmountPriceMissing(string.Format("Nelze odstranit AmountPrice{0}, je-li zadano AmountPrice{1}.", i, j2));
                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Code and name of one path level. Code is empty when the level had no code part.
        /// </summary>
        private class CodeName
        {
            public string Code { get; set; }

            public string Name { get; set; }

            public CodeName(string aCode, string aName)
            {
                Code = aCode;
                Name = aName;
            }
        }

        /// <summary>
        /// Parses a path into levels. For example, "A1- Shoes/ Boots" with level separator '/' and
        /// code separator "- " gives (code "A1", name "Shoes") and (code "", name "Boots").
        /// </summary>
        private class CodeNamePath : List<CodeName>
        {
            public CodeNamePath(string strPath, char levelSeparator, string codeSeparator)
            {
                string[] lst = strPath.Split(levelSeparator);
                foreach (string lst2 in lst)
                {
                    string code = string.Empty;
                    string name = lst2.Trim();

                    // The separator is searched in the untrimmed level, and only its first
                    // occurrence splits code from name.
                    int indexOfCodeSeparator = lst2.IndexOf(codeSeparator);
                    if (indexOfCodeSeparator >= 0)
                    {
                        code = lst2.Substring(0, indexOfCodeSeparator).Trim();
                        // The name starts two characters after the separator's first character,
                        // whatever the separator's length.
                        name = lst2.Substring(indexOfCodeSeparator + 2).Trim();
                    }

                    // Levels whose name is empty are dropped, such as the empty level after a
                    // trailing separator or a level that holds only a code.
                    if (!string.IsNullOrEmpty(name))
                    {
                        CodeName codeName = new CodeName(code, name);
                        Add(codeName);
                    }
                }
            }
        }
	}
}
