/*
 * Extends the product business object with members used by product import, category-path display,
 * XML feeds, marketplace listings, department assignment and stock reservations. The import
 * properties read and write prices and parameter values through the import settings held by
 * _BusinessCore, so they do nothing, or return sentinels, while no import is configured. Assigning
 * both department codes and department category codes finds or creates matching levels and links
 * the product to them. Reservation methods change reserved amounts through stored procedures, keep
 * the shared StoreReservedAmountTable in step and repeat the work for coupled products when auto
 * grouping is on. Several values are loaded lazily and cached per instance: departments, external
 * categories, the reservation-subtraction switch and the logging flag.
 */
#region Using

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using Quaretix.InShop.Misc.General;

using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer.Compact;

#endregion Using

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Product.cs: Katalog - Produkty
    /// </summary>

    public partial class Product : ISObjectBaseWithSetting, ISaveAsyncBusinessObject
    {
        #region Business methody

        #region LevelPathExpr - implementace pro "category paths"

        /// <summary>
        /// Показываем на фронте уровни 5 и выше.
        /// </summary>
        public string LevelPath5
        {
            get
            {
                // With no active language the path is an empty string; otherwise the zero-based
                // index 4 selects the fifth entry of InCategoriesForLevelPath.
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(4);
            }
            // Only this level path has a setter; setLevelPath receives the same zero-based index
            // that the getter uses.
            set { setLevelPath(4, value); }
        }

        /// <summary>
        /// Same pattern as LevelPath5, reading the entry at zero-based index 5.
        /// </summary>
        public string LevelPath6
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(5);
            }
        }

        /// <summary>
        /// Same pattern, reading the entry at zero-based index 6.
        /// </summary>
        public string LevelPath7
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(6);
            }
        }

        /// <summary>
        /// Same pattern, reading the entry at zero-based index 7.
        /// </summary>
        public string LevelPath8
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(7);
            }
        }

        /// <summary>
        /// Same pattern, reading the entry at zero-based index 8.
        /// </summary>
        public string LevelPath9
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(8);
            }
        }


        /// <summary>
        /// Same pattern, reading the entry at zero-based index 9, the last path exposed here.
        /// </summary>
        public string LevelPath10
        {
            get
            {
                if (_BusinessCore.ActiveLanguage == null)
                    return string.Empty;
                else
                    return getLevelPath(9);
            }
        }
        /// <summary>
        /// Metoda pro vypocet cesty v adresari
        /// </summary>
        private string getLevelPath(int index)
        {
            // An index past the end of InCategoriesForLevelPath gives an empty string instead of
            // an exception, so products in fewer categories show blank columns.
            if (InCategoriesForLevelPath.Count > index)
            {
                // The level's own name goes in first and its parents after it; the reversal below
                // turns that order around, so the level's name ends up last.
                System.Collections.Generic.List<string> levelPath = new System.Collections.Generic.List<string>();
                Level lev = InCategoriesForLevelPath[index];
                levelPath.Add(lev.Name);

                // When ParentLevels is null the whole path is dropped, not just the parent part,
                // and an empty string is returned.
                LevelParentCollection parents = lev.ParentLevels;

                if (parents == null) return string.Empty;

                for (int j = 0; j < parents.Count; j++)
{
                    Level plev = parents[j];
                    levelPath.Add(plev.Name);
                }
                // Ведется отсчет снизу
                levelPath.Reverse();
                // Example: level "Mice" whose ParentLevels holds "Peripherals" and then
                // "Computers" collects [Mice, Peripherals, Computers], which reverses to
                // "Computers/Peripherals/Mice".
                return String.Join("/", levelPath.ToArray());
            }
            return string.Empty;
        }


        #endregion LevelPathExpr - implementace pro "category paths"

        #region Import product - helper functions

        /// <summary>
        /// Removes from Inlevels every assignment whose level is the import's main level or lies
        /// beneath it. The method expects SpecialProductImport and its MainLevel to be set.
        /// </summary>
        private void DropFromSelectedLevel()
        {
            Level pLevel;

            int n = Inlevels.Count;
            // The loop runs backwards so that Remove(i) only shifts entries that have already been
            // checked.
            for (int i = n - 1; i >= 0; i--)
            {
                // A direct match uses the level itself; otherwise the main level is searched for
                // among the level's parents, and a null result means the assignment lies outside
                // that branch and stays.
                if (Inlevels[i].Level.IDLevel == _BusinessCore.SpecialProductImport.MainLevel.IDLevel)
                    pLevel = Inlevels[i].Level;
                else
                    pLevel = (Level)Inlevels[i].Level.ParentLevels.FindByPrimaryKey(_BusinessCore.SpecialProductImport.MainLevel.IDLevel);

                if (pLevel != null)
                    Inlevels.Remove(i);
            }
        }

        #endregion Import product - helper functions
         
        #region ImportedPrice -  cena importovaneho produktu

        /// <summary>
        /// vstupni cena produktu = netto bez dph
        /// </summary>
        public double ImportedPrice
        {
            get
            {
                // Both the getter and the setter depend on SpecialPriceImportConds. Without it the
                // getter returns the sentinel and the setter ignores the value.
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    // The base price is looked up by the import currency and price list, so prices
                    // in other currencies or price lists never affect this value.
                    Price p = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency.IDCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList.PrimaryKey);
                    // int.MinValue, widened to double, means "no imported price", both when the
                    // price is missing and when no import is configured. Callers must test for it
                    // rather than for zero.
                    return (p!=null ? p.Value : int.MinValue);
                }
                else
                {
                    return int.MinValue;
                }
            }
            set
            {
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    // AddNewPrice is given the same currency and price list that the getter
                    // searches, so a value written here is the one read back.
                    Price p = AddNewPrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList);
                    p.Value = value;
                }
            }
        }

        #endregion ImportedPrice -  cena importovaneho produktu

        #region  Imported Local Parameters and Price
        /// <summary>
        /// Reads and writes the maximum of the parameter that is configured in import slot 0.
        /// </summary>
        public object ImportedPropertyMaxValue1 {
            get
            {
                // The slot index picks an entry of SpecialProductImport.ImportedProperties, and
                // that entry holds the property ID to import; it must lie within that array.
                int index = 0;
                return GetImportedPropertyMaxValue(index);
            }

            set
            {
                int index = 0;
                SetImportedPropertyMaxValue(value, index);
            }

        }

        /// <summary>
        /// The minimum reads slot 0, the same slot as the maximum.
        /// </summary>
        public object ImportedPropertyMinValue1
        {
            get
            {
                int index = 0;
                return GetImportedPropertyMinValue(index);
            }

            set
            {
                int index = 0;
                SetImportedPropertyMinValue(value, index);
            }

        }

        /// <summary>
        /// ImportedPropertyValue1 to ImportedPropertyValue5 map to slots 0 to 4. Only slot 0 also
        /// has min and max accessors.
        /// </summary>
        public object ImportedPropertyValue1
        {
            get
            {
                int index = 0;
                return GetImportedPropertyValue(index);
            }

            set
            {
                int index = 0;
                SetImportedPropertyValue(value, index);
            }

        }

        public object ImportedPropertyValue2
        {
            get
            {
                int index = 1;
                return GetImportedPropertyValue(index);
            }

            set
            {
                int index = 1;
                SetImportedPropertyValue(value, index);
            }

        }

        public object ImportedPropertyValue3
        {
            get
            {
                int index = 2;
                return GetImportedPropertyValue(index);
            }

            set
            {
                int index = 2;
                SetImportedPropertyValue(value, index);
            }

        }

        public object ImportedPropertyValue4
        {
            get
            {
                int index = 3;
                return GetImportedPropertyValue(index);
            }

            set
            {
                int index = 3;
                SetImportedPropertyValue(value, index);
            }

        }

        public object ImportedPropertyValue5
        {
            get
            {
                int index = 4;
                return GetImportedPropertyValue(index);
            }

            set
            {
                int index = 4;
                SetImportedPropertyValue(value, index);
            }
        }

        /// <summary>
        /// Each of the three setters follows the same rule: a slot ID of zero or less means the
        /// slot is unused and the value is dropped. Otherwise the product's parameter for that
        /// property is found, or created from _BusinessCore.GetProperty, before one field is
        /// written.
        /// </summary>
        private void SetImportedPropertyMinValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                // Creating a missing parameter here lets an import fill min, max and value columns
                // in any order, because the first write adds the parameter and later writes find
                // it.
                if (ppr == null)
                    ppr = AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));
                ppr.MinParamValue = value;
            }
        }

        private void SetImportedPropertyMaxValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (ppr == null)
                    ppr = AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));
                ppr.MaxParamValue = value;
            }
        }

        /// <summary>
        /// Unlike the min and max setters, this one writes ParamValue. The find-or-create step is
        /// the same, so all three can share a single parameter record.
        /// </summary>
        private void SetImportedPropertyValue(object value, int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (ppr == null)
                    ppr = AddNewProductParameter(_BusinessCore.GetProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]));
                ppr.ParamValue = value;
            }
        }

        /// <summary>
        /// The getters never create anything: an unused slot or a product without that parameter
        /// returns null, which keeps export reads free of side effects.
        /// </summary>
        private object GetImportedPropertyValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (ppr != null)
                    return ppr.ParamValue;
            }
            return null;
        }

        /// <summary>
        /// Returns MinParamValue under the same null rules as GetImportedPropertyValue.
        /// </summary>
        private object GetImportedPropertyMinValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (ppr != null)
                    return ppr.MinParamValue;
            }
            return null;
        }

        /// <summary>
        /// Returns MaxParamValue under the same null rules as GetImportedPropertyValue.
        /// </summary>
        private object GetImportedPropertyMaxValue(int index)
        {
            if (_BusinessCore.SpecialProductImport != null && _BusinessCore.SpecialProductImport.ImportedProperties != null && _BusinessCore.SpecialProductImport.ImportedProperties[index] > 0)
            {
                ProductPropertyRefinement ppr;
                ppr = ProductParameters.FindByProperty(_BusinessCore.SpecialProductImport.ImportedProperties[index]);
                if (ppr != null)
                    return ppr.MaxParamValue;
            }
            return null;
        }
        #endregion Imported local parameters and price

        #region Implementace ISObjectBase

        /// <summary>
        /// The catalogue number serves as the product's reference ID, so a product without one has
        /// an empty or null reference.
        /// </summary>
        protected override string ReferIDValue
        {
            get
            {
                return CatalogueNumber;            

            }
        }
        #endregion Implementace ISObjectBase

        #region xml feed functions
        /// <summary>
        /// returns string with directory path separated by arbitary string
        /// </summary>
        /// <returns></returns>
        public string GetFullFeedCategoryText(string separator, string property, XmlFeedSettings.EnumLevelInclude IncludeDepartment, XmlFeedSettings.EnumLevelInclude IncludeCategorization, bool IncludeRoot, 
            XmlFeedSettings.EnumLevelSelectionMethod levelSelectionMethod)
        {
            // SetDefaultLevelForSearchengine must run first because it fills
            // _DefaultLevelForSearch, the level whose full name is built here.
            SetDefaultLevelForSearchengine(levelSelectionMethod);
            // The separator, the property to show and the include switches are passed straight to
            // the level. The "FEEDFULLLEVELNAME_" prefix is handed on unchanged.
            return _DefaultLevelForSearch.GetFullName(property, separator, IncludeDepartment, IncludeCategorization, IncludeRoot, "FEEDFULLLEVELNAME_");
        }
        #endregion

        /// <summary>
        /// vraci externi kategorii pro zadanou sluzbu (heureka, zbozi). Pokud je kategorie zadana primo u produktu, pak se pouzije, pokud je prazdna (=takova polozka neexistuje),
        /// pak se pouzije kategorie z vyberu
        /// </summary>
        /// <param name="service"></param>
        /// <param name="getExpandingText">pokud je TRUE = vraci text kategorie</param>
        /// <returns></returns>
        public string GetFeedExternalCategory(EnumExternalService service, bool getExpandingText)
        {
            // A category set directly on the product wins. Its code or text is used only when it
            // resolves to a non-empty string; otherwise control falls through to the default
            // level.
            ExternalCategoryForProduct exCatProduct = ExternalCategories.FindService(service);
            if (exCatProduct != null)
            {
                string val = string.Empty;

                if (getExpandingText)
                {
                    val = Level.GetExternalCategoryExpandingText(exCatProduct.ExternalCategory);
                }
                else
                {
                    val = Level.GetExternalCategoryCode(exCatProduct.ExternalCategory);
                }

                // Example: the product has an entry for the service, but GetExternalCategoryCode
                // returns "". The method then returns the category of the default search level.
                if (!string.IsNullOrEmpty(val))
                    return val;
            }

            // This overload of SetDefaultLevelForSearchengine takes no selection method, unlike
            // the one in GetFullFeedCategoryText.
            SetDefaultLevelForSearchengine();            
            return _DefaultLevelForSearch.GetExternalCategory(service, getExpandingText);
        }

        /// <summary>
        /// vraci klicova slova pro danou externi kategorii jako pole retezcu. Implementace stejna jako metoda GetFeedExternalCategory
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public string[] GetFeedExternalCategoryKeywords(EnumExternalService service)
        {
            // Same precedence as GetFeedExternalCategory: a null or empty keyword array from the
            // product's own category counts as missing.
            ExternalCategoryForProduct exCatProduct = ExternalCategories.FindService(service);
            if (exCatProduct != null)
            {
                string[] strArr = Level.GetExternalCategoryKeywords(exCatProduct.ExternalCategory);
                if (strArr != null && strArr.Length>0)
                    return strArr;
            }            

            SetDefaultLevelForSearchengine();            
            return _DefaultLevelForSearch.GetExternalCategoryKeywords(service);
        }

        #region Implementace ISObjectBase
        /// <summary>
        /// Copies the default language's texts into a new record for lang. If the default language
        /// has no record, nothing is added.
        /// </summary>
        public override void CopyLangTexts(Language lang)
        {
            ProductBaseLangAttrs defValue = this.ProductLangAttrs.FindValueByLanguage(_BusinessCore.GetDefaultLanguage().IDLanguage);
            if (defValue != null)
            {
                ProductBaseLangAttrs pobj = AddNewProductAttrs(lang) as ProductBaseLangAttrs;
                // CloneItem fills pobj from the default-language record. Language is assigned
                // after it so that the copy ends up belonging to lang, whatever the clone copied.
                defValue.CloneItem(pobj);
                pobj.Language = lang;
            }

        }
        #endregion Implementace ISObjectBase

        /// <summary>
        /// vstupni cena produktu s dph
        /// </summary>
        public double ImportedPriceWithVat
        {
            get
            {
                // Same import conditions and sentinel as ImportedPrice, but reads and writes the
                // price including VAT.
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price p = (this.Prices as ProductPriceCollection).FindBasePrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency.IDCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList.PrimaryKey);
                    return (p != null ? p.ValueWithVat : int.MinValue);
                }
                else
                {
                    return int.MinValue;
                }
            }
            set
            {
                if (_BusinessCore.SpecialPriceImportConds != null)
                {
                    Price p = AddNewPrice(_BusinessCore.SpecialPriceImportConds.ImportedCurrency, _BusinessCore.SpecialPriceImportConds.ImportedPriceList);
                    // Writes ValueWithVat on the price found or added for the import currency and
                    // price list, so an import can supply gross prices instead of net ones.
                    p.ValueWithVat = value;
                }
            }
        }

        /// <summary>
        /// A language record still in the INSERTED state has not been saved yet, so it counts as
        /// missing texts.
        /// </summary>
        public override bool ExistLangTexts(Language lang)
        {
            BaseBusinessObject langAttrs = this.ProductLangAttrs.FindValueByLanguage(lang.IDLanguage);
            return langAttrs != null && langAttrs.SaveState != EnumSaveState.INSERTED;
        }

        public string MetaDescription
        {
            get
            {
                // The page description is preferred and the general description is the fallback;
                // either way HTML is converted to plain text for the meta tag.
                return string.IsNullOrEmpty(PageDescription) ? SafeHtml.HTMLToPlainText(Description) : SafeHtml.HTMLToPlainText(PageDescription);
            }
        }

        public string MetaTitle
        {
            get
            {
                // The title is preferred and the name is the fallback, converted to plain text in
                // the same way.
                return string.IsNullOrEmpty(Title) ? SafeHtml.HTMLToPlainText(Name) : SafeHtml.HTMLToPlainText(Title);
            }
        }

        
        /// <summary>
        /// Example: catalogue number "A-100" gives "cn=A-100". With no catalogue number but name
        /// "Chair" it gives "name=Chair". With neither, the base identity is used.
        /// </summary>
        public override string ProtocolIdentity
        {
            get
            {
                if (!string.IsNullOrEmpty(CatalogueNumber))
                    return String.Format("{0}={1}", "cn", CatalogueNumber);
                else if (!string.IsNullOrEmpty(Name))
                    return String.Format("{0}={1}", "name", Name);

                return base.ProtocolIdentity;
            }
        }

        #endregion Business methody

        #region Remote auctions support

        /// <summary>
        /// Listings reuse the product name unchanged as the auction title.
        /// </summary>
        public string AuctionTitle
        {
            get
            {
                return Name;
            }
        }
        
                
        /// <summary>
        /// Listings reuse the product description unchanged, including any HTML it holds.
        /// </summary>
        public string AuctionDescription
        {
            get
            {
                return Description;
            }
        }
                
        /// <summary>
        /// Builds the listing price from EndPriceForSelCurrency in four steps: it finds the VAT
        /// rate of the active VAT country, applies the country, applies VAT and rounds. The result
        /// is the price including VAT.
        /// </summary>
        public double AuctionPrice
        {
            get
            {
                CountryVATRate cvr = null;
                // With no VATRate on the product, cvr stays null and is passed as null to the
                // price calculation and to CalculatePricesForVat.
                if (this.VATRate != null)
                    cvr = _BusinessCore.PriceModule.ActiveVatCountry.CountryVATRates.FindValueByVATRate(this.VATRate.IDVATRate);
                Modules.PriceModule.CalcPrice newPrice = new Modules.PriceModule.CalcPrice(_BusinessCore, this.EndPriceForSelCurrency, cvr);
                // The country step runs before the VAT step; the VAT step uses the same rate that
                // was resolved for the active VAT country.
                newPrice.CalculatePriceForCountry(_BusinessCore.PriceModule.ActiveVatCountry);
                newPrice.CalculatePricesForVat(cvr);
                newPrice.RoundPrice(true, Modules.PriceModule.CalcPrice.EnumRoundType.ROUND);

                return newPrice.ValueWithVat;

            }
        }

        #endregion Remote auctions support

        #region departments
        /// <summary>
        /// Kódy kategorií oddìlení ve kterých je produkt výstaven oddìlené stederou ";"
        /// </summary>
        public string DepartmentCodes
        {
            get
            {
                // The codes are recalculated whenever the cached string is empty, so a product in
                // no department queries Inlevels on every read. A non-empty result is kept until
                // the setter replaces it.
                if (string.IsNullOrEmpty(_DepartmentCodes))
                {
                    List<string> codes = GetDepartmentCodes();
                    // Department UniqueIDs are joined with ";". For example, departments "D1" and
                    // "D2" give "D1;D2".
                    _DepartmentCodes = String.Join(";", codes.ToArray());
                }
                return _DepartmentCodes;
            }
            set
            {
                // The field is stored before SetDepartmentsCategories runs, because that method
                // reads both code fields. Nothing is linked until DepartmentCategoryCodes is also
                // non-empty.
                _DepartmentCodes = value;
                SetDepartmentsCategories(true);
            }
        }

        /// <summary>
        /// Vraci kolekci obsahujici kategorie oddìlení k produktù;
        /// </summary>
        public LevelCollection Departments
        {
            get
            {
                // Built once from the current Inlevels and then cached; later changes to Inlevels
                // are not seen by this collection.
                if (_departments == null)
                {
                    _departments = new LevelCollection(_BusinessCore, "ProductDepartments");
                    // ManuallyFilled marks the collection as filled by the loop below from the
                    // product's levels.
                    _departments.ManuallyFilled = true;

                    List<Level> lstCategories = getLevelList(this.Inlevels);

                    // Only levels of type DEPARTMENT are kept from the product's levels and their
                    // parents, without duplicates.
                    List<Level> lstDepartments = getUniqueLevelWithParentsList(lstCategories, false, EnumLevelType.DEPARTMENT);

                    foreach (Level lev in lstDepartments)
                    {
                        _departments.Add(lev);
                    }
                }

                return _departments;
            }
        }

        /// <summary>
        /// Kódy kategorií v oddìleních, do kterých je produkt zaøazen oddìlení oddìlené stederou ";"
        /// </summary>
        public string DepartmentCategoryCodes
        {
            get
            {
                return _DepartmentCategoryCodes;
            }
            set
            {
                // Setting the category codes after DepartmentCodes, or after DepartmentCodes has
                // been read and cached, triggers the linking. Setting them alone does nothing
                // while no department codes are present.
                _DepartmentCategoryCodes = value;
                SetDepartmentsCategories(true);
            }
        }

        /// <summary>
        /// Walks a "/"-separated code from the root level downwards. Each segment is found by its
        /// cumulative external ID or created under the level reached so far, and the deepest level
        /// is returned. An empty code returns null.
        /// </summary>
        private Level CreateLevelByCode(string Code, bool ignoreCategorization)
        {
            string[] codeSplitter = new string[] { "/" };
            // RemoveEmptyEntries drops empty segments, so "A//B/" is handled like "A/B".
            string[] splittedCode = Code.Split(codeSplitter, StringSplitOptions.RemoveEmptyEntries);

            Level rootLevel = _BusinessCore.GetLevelRoot();
            Level cLevel = null;

            string currIDExternal = string.Empty;
            string prevIDExternal = string.Empty;

            foreach (string exCode in splittedCode)
            {
                // The external ID accumulates along the path. Example: "D1/C1/X" is looked up as
                // "D1", then "D1/C1", then "D1/C1/X".
                currIDExternal = string.IsNullOrEmpty(prevIDExternal) ? exCode : prevIDExternal + "/" + exCode;

                // nahrani nebo vytvoreni kategorie oddeleni
                cLevel = _BusinessCore.GetLevelByExternalID(currIDExternal);
                // A new level gets the cumulative ID as its ExternalID and the segment alone as
                // its name, and it is saved at once so that later lookups by external ID can find
                // it.
                if (cLevel == null)
                {
                    cLevel = rootLevel.CreateSubLevel();
                    cLevel.ISObject.ExternalID = currIDExternal;
                    cLevel.Name = exCode;
                    cLevel.Save();
                }

                // pokud ignoreCategorize==TRUE, pak se ignoruje levelType==CATEGORIZATION a nahrazuje se prvni "podkategorii".
                // Pokud ma kategorizace vice podkategorii, pak se umisti produkt hned pod tyto kategorie.                
                if (cLevel.Type == (short)EnumLevelType.CATEGORIZATION & ignoreCategorization)
                {
                    if (cLevel.ChildLevels.Count == 0)
                    {
                        // kategorie nema zadne podkategorie, je zalozeno virtualni oddeleni "Clenime {Code}" ve kterem je vystaven produke
                        cLevel = cLevel.CreateSubLevel();
                        cLevel.ISObject.ExternalID = currIDExternal + "_Categorization";
                        cLevel.Name = "Členění " + exCode;
                        cLevel.Save();
                    }
                    else
                    {
                        // produkt zarazen primo do 1. podkategorie
                        cLevel = cLevel.ChildLevels[0];
                    }
                }

                // The next segment is looked up or created under the level chosen here, which may
                // be a substituted child of a categorization. The external ID, however, keeps
                // growing from the original codes.
                rootLevel = cLevel;
                prevIDExternal = currIDExternal;
            }

            return cLevel;
        }

        /// <summary>
        /// Collects the level of every Inlevels entry, keeps the unique DEPARTMENT levels among
        /// them and their parents, and returns their UniqueIDs, which the DepartmentCodes getter
        /// joins.
        /// </summary>
        private List<string> GetDepartmentCodes()
        {
            List<Level> cats = new List<Level>();
            for (int i = 0; i < Inlevels.Count; i++)
            {
                Inlevels icat = Inlevels[i];
                cats.Add(icat.Level);
            }

            List<Level> deps = getUniqueLevelWithParentsList(cats, false, EnumLevelType.DEPARTMENT);

            return deps.ConvertAll<string>(delegate(Level dep) { return dep.UniqueID; });
        }

        private void SetDepartmentsCategories(bool ignoreCategorization)
        {
            // Both code lists must be non-empty. A product is assigned only to department/category
            // combinations, never to a department alone.
            if (!string.IsNullOrEmpty(_DepartmentCodes) && !string.IsNullOrEmpty(_DepartmentCategoryCodes))
            {
                string[] strArrDep = new string[] { ";" };
                string[] departmentCodes = _DepartmentCodes.Split(strArrDep, StringSplitOptions.RemoveEmptyEntries);
                string[] departmentCategoryCodes = _DepartmentCategoryCodes.Split(strArrDep, StringSplitOptions.RemoveEmptyEntries);

                // Every department is combined with every category. Example: "D1;D2" and "C1" give
                // "D1/C1" and "D2/C1", so two levels are linked.
                foreach (string depCode in departmentCodes)
                {
                    foreach (string depCatCode in departmentCategoryCodes)
                    {
                        Level cLevel = null;

                        // The combined code is upper-cased before the lookup. Levels created from
                        // it therefore get upper-case external IDs and names.
                        string IDExternal = (depCode + "/" + depCatCode).ToUpper();
                        cLevel = _BusinessCore.GetLevelByExternalID(IDExternal);

                        // The full code is tried as an external ID first. Only when it is missing
                        // does CreateLevelByCode walk and build the path segment by segment.
                        if (cLevel == null)
                            cLevel = CreateLevelByCode(IDExternal, ignoreCategorization);

                        AddNewLevel(cLevel);
                    }
                }
            }
        }
        
        #endregion departments

        #region ReservedAmount
        /// <summary>
        /// Adds the amount to the ReservedAmount field and updates it in DB. If asAfterOrder is TRUE then the sp_update_productreserved stored procedure is used,
        /// otherwise the sp_update_productprocessingreserved stored procedure is used.
        /// </summary>
        /// <param name="orderedAmount"></param>
        /// <param name="asAfterOrder"></param>
        /// <param name="storeroom"></param>
        public void AddToReservedAmount(double orderedAmount, bool asAfterOrder, Storeroom storeroom)
        {
            // The public overload always passes withMain as true, so coupled products are updated
            // too when auto grouping is on.
            AddToReservedAmount(orderedAmount, asAfterOrder, true, storeroom);
        }
        
        /// <summary>
        /// metoda vraci pouze ceny amount skladu pro dany cenik
        /// </summary>
        /// <param name="priceList"></param>
        /// <param name="IDCurrency"></param>
        /// <returns></returns>
        public ProductPriceCollection GetAmountPricesForPriceList(PriceList priceList, int IDCurrency)
        {
            // Returns a filtered view of AllPrices for one currency and price list, with
            // AmountPriceFilter turned on; the view's properties are set after it is created from
            // GetView.
            ProductPriceCollection priceView = this.AllPrices.GetView() as ProductPriceCollection;
            priceView.IDCurrency = IDCurrency;
            priceView.IDPriceList = priceList.IDPriceList;
            priceView.AmountPriceFilter = true;

            return priceView;
        }

        /// <summary>
        /// Adds the amount to the ReservedAmount field and updates it in DB.
        /// </summary>
        /// <param name="orderedAmount"></param>
        /// <param name="asAfterOrder"></param>
        /// <param name="withMain">pokud je TRUE a AutoGrouping je enabled, pak se stejne provedena operace i pro zavisle produkty</param>
        /// <param name="storeroom"></param>
        internal void AddToReservedAmount(double orderedAmount, bool asAfterOrder, bool withMain, Storeroom storeroom)
        {

            // The start time is taken before the try block so that the finally block can log any
            // call slower than 50 ms, even one that ends in an exception.
            DateTime timeStart = DateTime.Now;
            try
            {
                // The in-memory value before the change is captured here, because the change log
                // below records both the old and the new reservation.
                double prevReserved = ReservedAmount;
                int idStorerom = 0;
                string storeroomID = string.Empty;
                string storeroomName = string.Empty;
                // Without a storeroom, ID 0 is sent to the procedure and the log text leaves out
                // the storeroom name and ID.
                if (storeroom != null)
                {
                    idStorerom = storeroom.IDStoreroom;
                    storeroomID = storeroom.UniqueID;
                    storeroomName = storeroom.Name;
                }


                SqlParameter[] pms = new SqlParameter[] { 
            new SqlParameter("@intIDProduct", this.IDProduct),
            new SqlParameter("@numAmount", orderedAmount),
            new SqlParameter("@intIDStoreroom", idStorerom)
            };

                // The in-memory reserved amount is raised before the stored procedure runs, so the
                // table update below already sees the new total.
                ReservedAmount += orderedAmount;

                // Confirmed orders go to sp_update_productreserved and are the only updates that
                // can be logged; all other updates go to the processing procedure and are never
                // logged.
                if (asAfterOrder)
                {
                    _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("sp_update_productreserved", pms);

                    if (LogAmountInStoreEnabled)
                    {
                        // The new value is read back from the database rather than taken from
                        // memory. If no value can be read, the log shows "?" as the new state.
                        double? newReservations = readReservations();
                        string txt;
                        if (!string.IsNullOrEmpty(storeroomName))
                            txt = string.Format("Změna: {0}, sklad: {1}", orderedAmount, storeroomName);
                        else
                            txt = string.Format("Změna: {0}", orderedAmount);
                        if (newReservations.HasValue)
                            this.ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, _BusinessCore.LogSourceType, "ReservedAmountUpdated", String.Format("{0};{1};{2}",
                                    prevReserved, newReservations.Value, storeroomID), string.Format("Stav rezervací změněn z {0} na {1}", prevReserved, newReservations.Value), txt, null);
                        else
                            this.ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, _BusinessCore.LogSourceType, "ReservedAmountUpdated", String.Format("{0};{1}",
                                    prevReserved, "?"), string.Format("Stav rezervací změněn z {0} na {1}", prevReserved, "?"), txt, null);
                        this.ISObject.Save();
                    }
                }
                else
                {
                    _BusinessCore.DBEngineMod.ExecuteProcedureNonQuery("sp_update_productprocessingreserved", pms);
                }

                // When the product has no entry yet, it is added with ReservedAmount +
                // ProcessingOrdersAmount. Otherwise orderedAmount is added to the stored value,
                // e.g. 5 plus an order of 2 gives 7.
                if (_BusinessCore.StoreReservedAmountTable != null)
                    _BusinessCore.StoreReservedAmountTable.AddOrUpdate(IDProduct, ReservedAmount + ProcessingOrdersAmount, delegate (int key, double existingVal)
                    {
                        return existingVal + orderedAmount;
                    });

                // Coupled products are updated with withMain set to false, so the update goes only
                // one level deep and cannot recurse through the grouping.
                if (withMain && _BusinessCore.AutoGroupingEnabled)
                {
                    foreach (CoupledProduct coupledProduct in GroupedWithProducts)
                    {
                        Product mainProduct = coupledProduct.Product;
                        mainProduct.AddToReservedAmount(orderedAmount, asAfterOrder, false, storeroom);
                    }
                }


            }
            finally
            {
                // Calls taking more than 50 ms are written to the database log, whether or not
                // logging of stock amounts is enabled.
                TimeSpan duration = DateTime.Now - timeStart;
                if (duration.TotalMilliseconds > 50) _BusinessCore.LogToDB("Long call AddToReservedAmount, duration: " + duration.TotalMilliseconds.ToString("f1") + " ms", null);
            }
        }

        /// <summary>
        /// Only raises the per-instance flag; both RecalculateReservedAmount variants clear it
        /// again when they start.
        /// </summary>
        internal void SetRecalculateReservationsNeeded()
        {
            _needRecalculateReservations = true;
        }

        /// <summary>
        /// Recalculates the reserved amount field from the existing orders.
        /// </summary>
        internal void RecalculateReservedAmount()
        {
            // Recalculates this product and, when auto grouping is on, its coupled products.
            RecalculateReservedAmount(true);
        }

        internal async Task RecalculateReservedAmountAsync()
        {
            // Asynchronous form of the parameterless recalculation, again with coupled products
            // included.
            await RecalculateReservedAmountAsync(true);
        }

        // Vyvolani oznameni pro presun verzi kompletace. Implementovana funkce musi nastavit priznak v kompletacnich prcedurach.
        internal void WriteAssemblyContentChange()
        {
            // Runs only in server mode. The OBJECT_ID test makes the call do nothing when the
            // database has no sp_write_AssemblyContentChange procedure.
            if (_BusinessCore.ServerMode)
            {
                string sql = "IF OBJECT_ID('sp_write_AssemblyContentChange') IS NOT NULL exec sp_write_AssemblyContentChange @intIDProduct";
                _BusinessCore.DBEngineMod.ExecuteNonQuery(CommandType.Text, sql,
                  new SqlParameter[] { new SqlParameter("@intIDProduct", IDProduct) });
            }
        }

        internal bool LogAmountInStoreEnabled
        {
            get
            {
                // The configuration value, false by default, is read once per product instance and
                // then cached in the nullable field.
                if (!_LogAmountInStoreEnabled.HasValue)
                    _LogAmountInStoreEnabled = _BusinessCore.getWebConfigValue("Core.LogAmountInStoreEnabled", false);
                return _LogAmountInStoreEnabled.Value;
            }
        }

        /// <summary>
        /// Reads the stored reserved amount straight from the database, bypassing the object's
        /// cached value. It returns null when no row matches or the column is NULL.
        /// </summary>
        private double? readReservations()
        {
            string sql = "select numReservedAmount from Product where intIDProduct=@intIDProduct";

            using (DbDataReader dr = _BusinessCore.DBEngineMod.ExecuteReader(CommandType.Text, sql,
                new SqlParameter[] { new SqlParameter("@intIDProduct", IDProduct) }))
            {
                if (dr.Read())
                {
                    if (!dr.IsDBNull(0))
                        return dr.GetDouble(0);
                }
            }

            return null;
        }

        /// <summary>
        /// Has the database recompute the reservation from orders, logs the change if enabled,
        /// repeats the work for coupled products when asked and refreshes the shared reservation
        /// table.
        /// </summary>
        internal void RecalculateReservedAmount(bool withMain)
        {
            DateTime timeStart = DateTime.Now;

            double prevReservations = this.ReservedAmount;

            // The flag is cleared before any work starts, so it stays cleared even if a later step
            // throws.
            _needRecalculateReservations = false;

            if (LogAmountInStoreEnabled)
                _BusinessCore.WriteMessage("RecalculateReservedAmount for IDProduct=" + this.IDProduct + ", AmountInStore=" + this.AmountInStore + ", AmountInStoreValidOn=" + AmountInStoreValidOn, 0, Misc.Logging.LogRequestType.ProductPropertiesChanged);

            List<SqlParameter> sqlParameters = new List<SqlParameter>();

            SqlParameter sqlParam = new SqlParameter("@intIDProduct", this.IDProduct);
            sqlParameters.Add(sqlParam);

            // The order settings decide whether cancelled orders are subtracted, whether cancel
            // requests count and how many hours cancelled orders are ignored. The procedure
            // receives all three.
            sqlParam = new SqlParameter("@bitSubtractCancelled", _BusinessCore.OrderSettings.SubtractCancelledOrdersFromReserved);
            sqlParameters.Add(sqlParam);

            sqlParam = new SqlParameter("@bitIncludeCancelRequest", _BusinessCore.OrderSettings.IncludeCancelRequestInReserved);
            sqlParameters.Add(sqlParam);

            sqlParam = new SqlParameter("@intCancelledIgnoreHours", _BusinessCore.OrderSettings.CancelledIgnoreHours);
            sqlParameters.Add(sqlParam);

            _BusinessCore.DBEngineMod.ExecuteNonQuery("sp_RecalculateReservedAmount_ForProduct", CommandType.StoredProcedure,
                "sp_RecalculateReservedAmount_ForProduct", sqlParameters.ToArray());

            if (LogAmountInStoreEnabled)
            {
                // The old value comes from memory, captured before the call, and the new value
                // from the database. The log entry is written only when a new value can be read.
                double? newReservations = readReservations();
                if (newReservations.HasValue)
                {
                    this.ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, _BusinessCore.LogSourceType, "ReservedAmountRecalculated",
                        String.Format("{0};{1}", prevReservations, newReservations.Value),
                        string.Format("Stav rezervací přepočítán z {0} na {1} (od: {2})", prevReservations, newReservations.Value, AmountInStoreValidOn), null, null);
                    this.ISObject.Save();
                }
            }

            // withMain false stops the coupled products from recursing back into this loop.
            if (withMain && _BusinessCore.AutoGroupingEnabled)
            {
                foreach (CoupledProduct coupledProduct in GroupedWithProducts)
                {
                    Product mainProduct = coupledProduct.Product;
                    mainProduct.RecalculateReservedAmount(false);
                }
            }

            // The shared table is only updated, never filled, here: products not yet in it are
            // skipped.
            if (SubtractReservedFromAmountInStore)
            {
                if (_BusinessCore.StoreReservedAmountTable != null)
                {
                    if (_BusinessCore.StoreReservedAmountTable.ContainsKey(IDProduct))
                    {
                        // Refresh reloads the product so that ReservedAmount reflects what the
                        // procedure wrote. The update delegate then replaces the stored value
                        // instead of adding to it.
                        Refresh();
                        _BusinessCore.StoreReservedAmountTable.AddOrUpdate(IDProduct, ReservedAmount + ProcessingOrdersAmount, delegate (int key, double existingVal)
                        {
                            return ReservedAmount + ProcessingOrdersAmount;
                        });
                    }
                }
            }

            // Unlike AddToReservedAmount, this timing is not in a finally block and is logged only
            // when stock-amount logging is on.
            TimeSpan duration = DateTime.Now - timeStart;
            if (LogAmountInStoreEnabled && duration.TotalMilliseconds > 50)
                _BusinessCore.LogToDB("Product.RecalculateReservedAmount duration: " + duration.TotalMilliseconds.ToString() + " ms, IDProduct:" + this.IDProduct, null);
        }



        /// <summary>
        /// Follows the same steps as RecalculateReservedAmount(bool), with the message write, the
        /// procedure call, the log save, the recursion and the timing log awaited. readReservations
        /// and Refresh still run synchronously.
        /// </summary>
        internal async Task RecalculateReservedAmountAsync(bool withMain)
        {
            DateTime timeStart = DateTime.Now;

            double prevReservations = this.ReservedAmount;

            _needRecalculateReservations = false;

            if (LogAmountInStoreEnabled)
                await _BusinessCore.WriteMessageAsync("RecalculateReservedAmount for IDProduct=" + this.IDProduct + ", AmountInStore=" + this.AmountInStore + ", AmountInStoreValidOn=" + AmountInStoreValidOn, 0, Misc.Logging.LogRequestType.ProductPropertiesChanged);

            List<SqlParameter> sqlParameters = new List<SqlParameter>();

            SqlParameter sqlParam = new SqlParameter("@intIDProduct", this.IDProduct);
            sqlParameters.Add(sqlParam);

            sqlParam = new SqlParameter("@bitSubtractCancelled", _BusinessCore.OrderSettings.SubtractCancelledOrdersFromReserved);
            sqlParameters.Add(sqlParam);

            sqlParam = new SqlParameter("@bitIncludeCancelRequest", _BusinessCore.OrderSettings.IncludeCancelRequestInReserved);
            sqlParameters.Add(sqlParam);

            sqlParam = new SqlParameter("@intCancelledIgnoreHours", _BusinessCore.OrderSettings.CancelledIgnoreHours);
            sqlParameters.Add(sqlParam);

            await _BusinessCore.DBEngineMod.ExecuteNonQueryAsync("sp_RecalculateReservedAmount_ForProduct", CommandType.StoredProcedure,
                "sp_RecalculateReservedAmount_ForProduct", sqlParameters.ToArray());

            if (LogAmountInStoreEnabled)
            {
                double? newReservations = readReservations();
                if (newReservations.HasValue)
                {
                    this.ISObject.AddNewObjectLog(EnumLogType.CHANGELOG, EnumLogRecordType.STATECHANGE, _BusinessCore.LogSourceType, "ReservedAmountRecalculated",
                        String.Format("{0};{1}", prevReservations, newReservations.Value),
                        string.Format("Stav rezervací přepočítán z {0} na {1} (od: {2})", prevReservations, newReservations.Value, AmountInStoreValidOn), null, null);
                    await this.ISObject.SaveAsync();
                }
            }


            if (withMain && _BusinessCore.AutoGroupingEnabled)
            {
                // The loop asks GroupedWithProducts for its count before every pass instead of
                // enumerating it, so the count is read again asynchronously each time.
                for (int i = 0; i < await GroupedWithProducts.GetCountAsync(); i++)
                {
                    CoupledProduct coupledProduct = (CoupledProduct)await GroupedWithProducts.GetObjectAsync(i);
                    Product mainProduct = coupledProduct.Product;
                    // withMain false limits the recursion to one level, as in the synchronous
                    // version.
                    await mainProduct.RecalculateReservedAmountAsync(false);
                }
            }

            if (SubtractReservedFromAmountInStore)
            {
                if (_BusinessCore.StoreReservedAmountTable != null)
                {
                    if (_BusinessCore.StoreReservedAmountTable.ContainsKey(IDProduct))
                    {
                        // As in the synchronous version, the product is refreshed so that the
                        // table value is replaced with the recalculated total.
                        Refresh();
                        _BusinessCore.StoreReservedAmountTable.AddOrUpdate(IDProduct, ReservedAmount + ProcessingOrdersAmount, delegate (int key, double existingVal)
                        {
                            return ReservedAmount + ProcessingOrdersAmount;
                        });
                    }
                }
            }

            TimeSpan duration = DateTime.Now - timeStart;
            if (LogAmountInStoreEnabled && duration.TotalMilliseconds > 50)
                await _BusinessCore.LogToDBAsync("Product.RecalculateReservedAmount duration: " + duration.TotalMilliseconds.ToString() + " ms, IDProduct:" + this.IDProduct, null);
        }

        /// <summary>
        /// Pokud dojde k nastaveni (vlastnost bude explicitne nastavena), pak je vracena nastavena hodnota, jinak je vracen aktualni stav z konfigurace 
        /// </summary>
        public bool SubtractReservedFromAmountInStore
        {
            get
            {
                // Without an explicit assignment, the configuration value is read once and cached.
                // After that, only the setter changes the result.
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
        /// metoda zjistuje zda je nastaveno odecitani rezervaci od skladoveho stavu 
        /// </summary>
        /// <returns></returns>
        public bool getSubtractReservedFromAmountInStore()
        {
            // True only in server mode with "AmountInStore.SubtractReserved" switched on; the
            // setting defaults to false.
            return _BusinessCore.ServerMode && BusinessCore.getBoolWebConfigSetting("AmountInStore.SubtractReserved", false);
        }
        #endregion ReservedAmount

        #region ExternalCategories
        
        /// <summary>
        /// kolekce dodatecenych externich roztrideni produktu. (aktually pouze feed pro heureku)
        /// </summary>

        [ExchangeAttrs(true, "Product")]
		public ExternalCategoryForProductCollection ExternalCategories
        {
            get
            {
                // Loaded on first access. In ExchangeAllMode the entries come from one shared
                // collection filtered by this product; otherwise a product-specific collection is
                // created.
                if (_ExternalCategories == null)
                {
                    if (_BusinessCore.ExchangeAllMode)
                    {
                        ExternalCategoryForProductCollection tmp = _BusinessCore.GetCollectionInAllExchangeMode(typeof(ExternalCategoryForProductCollection)) as ExternalCategoryForProductCollection;
                        _ExternalCategories = tmp.FindByProduct(this);
                    }
                    else
                        _ExternalCategories = new ExternalCategoryForProductCollectionForProduct(_BusinessCore, "ExternalCategoryForProductCollectionForProduct", this);
                }

                return _ExternalCategories;
            }
            // Assigning null makes the next read load the collection again.
            set { _ExternalCategories = value; }
        }

        /// <summary>
        /// nepouzita - asi bude dobry pridat ji (jako public) jako rychly nastroj na plneni kolekce, je vhodne
        /// hlidat si aby se ExternalCategory dodatecne za touto metodou nenastavovalo (koli aktualizaci konkretniho
        /// type zapisu a priznaku zmeny)
        /// </summary>
        /// <param name="service"></param>
        /// <returns></returns>
        protected ExternalCategoryForProduct AddExternalCategoryService(short service)
        {
            //nejprve je nutne zjistit, jestli neexistuje - jinak skonci s chybou pri kazdem 2.ukladani (pokus o 2x ulozeni do databaze)
            ExternalCategoryForProduct exCategoryForProduct;
            // A linear scan compares each entry's ExternalService code with the requested service
            // and returns the first match.
            for (int i = 0; i < ExternalCategories.Count; i++)
            {
                ExternalCategoryForProduct ext = ExternalCategories[i];
                if (ext.ExternalService == service)
                    return ext;
            }

            //pokud nebyla polozka nalezena, pak se vytvori
            exCategoryForProduct = new ExternalCategoryForProduct(_BusinessCore, this, service, true);

            ExternalCategories.Add(exCategoryForProduct);
            return exCategoryForProduct;
        }

        /// <summary>
        /// indikace, zda byla metoda ExternalCategories nebo NEBYLA ZATIM pouzita (je nutno vedet protoze musi
        /// pri destrukci dojit k uvolneni te kolekce - protoze clear nevykona uvolneni je nutne destrukci resit)
        /// </summary>
        internal bool ExternalCategoriesFilled { get { return _ExternalCategories != null; } }

        /// <summary>
        /// Externi kategorie produktu pro sluzbu heureka.cz. Prazdna hodnota polozku odstrani.
        /// </summary>
        public string ExternalCategoryForHeurekaCZ
        {
            get
            {
                // Returns null when the product has no entry for this service.
                ExternalCategoryForProduct exp = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
                if (exp != null)
                    return exp.ExternalCategory;
                else
                    return null;
            }
            set
            {
                ExternalCategoryForProduct exp = ExternalCategories.FindService(EnumExternalService.HeurekaCZ);
                // There are four cases: an existing entry is removed for an empty value or updated
                // otherwise, and a missing entry is created only for a non-empty value. An empty
                // value with no entry does nothing.
                if (exp != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        ExternalCategories.Remove(exp);
                    }
					else
					{
                        exp.ExternalCategory = value;
					}
                }
                else
                {
                    if (!string.IsNullOrEmpty(value))
                    {                        
                        // The new entry is added to the collection before its category is set.
                        exp = new ExternalCategoryForProduct(_BusinessCore, this, (short)EnumExternalService.HeurekaCZ, true);
                        ExternalCategories.Add(exp);
                        exp.ExternalCategory = value;
                    }
                }
            }
        }

        #endregion ExternalCategories

    }
}
