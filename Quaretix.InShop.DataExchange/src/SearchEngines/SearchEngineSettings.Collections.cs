/*
 * Builds the product queries and reads the feed configuration for the feed generator settings.
 * GetProductCollection narrows a level's selected-products view using a SettingItem's flags. When
 * a since time is given, it first calls isChangedCurrency, which fills and caches
 * _changedCurrencies through getChangedCurrencies. It then calls
 * applyChangedConditionOrPriceMissing, which reads that cached list. GetFeedProductCollection
 * builds a similar filtered, ordered and paged FeedProductCollection. ReadConfig parses an XML
 * file of feed items into _Items and tracks the newest write times of the config and template
 * files, using trimPath for messages and strToFileSize for size limits.
 */
#define useSelectPopUp
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Logging;
using BusinessConfig = Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.DataExchange.SearchEngines
{
    /// <summary>
    /// Feed generator settings
    /// </summary>
    public partial class SearchEngineSettings
    {
        // internal functions

        /// <summary>
        /// Gets collection
        /// </summary>
        /// <param name="core"></param>
        /// <param name="friendlyFilterTranslator"></param>
        /// <param name="root"></param>
        /// <param name="WithoutRoot"></param>
        /// <param name="WithoutDepartment"></param>
        /// <param name="WithoutCategorization"></param>
        /// <returns></returns>
        static LevelWithFiltersCollection GetLevelWithFiltersCollection(BusinessCore core,Quaretix.InShop.BusinessLayer.IFriendlyFilterTranslator friendlyFilterTranslator,Level root, bool WithoutRoot, bool WithoutDepartment, bool WithoutCategorization)
        {
            LevelWithFiltersCollection result = new LevelWithFiltersCollection(core, friendlyFilterTranslator,root);
            // Each Include flag is the negation of its Without parameter, so WithoutRoot = true
            // gives IncludeRoot = false; the collection is returned unfilled, with only these
            // flags set.
            result.IncludeRoot = !WithoutRoot;
            result.IncludeDepartment = !WithoutDepartment;
            result.IncludeCategorization = !WithoutCategorization;
            return result;
        }


        /// <summary>
        /// Returns filled SearchSelectedProductCollection
        /// </summary>
        /// <param name="core"></param>
        /// <param name="root"></param>
        /// <param name="item"></param>
        /// <param name="since">if defined, product are limited by last change since this time</param>
        /// <returns></returns>
        SearchSelectedProductCollection GetProductCollection(BusinessCore core, Level root, SettingItem item, DateTime? since = null)
        {
            // Starts from a view of the root level's selected products, so the filters added below
            // apply to that view and not to the level's own collection.
            SearchSelectedProductCollection result = root.SearchSelectedProducts.GetView() as SearchSelectedProductCollection;
            // Side effect on the shared core: the root level is stored in LevelRootForSEO before
            // any query runs.
            core.LevelRootForSEO = root;
            FilterBindOperator filterRootRoot = result.ViewFilter.FilterRoot;

            // With IncludeMainProducts, an OR group is added so that the two product-type
            // conditions below read "not a main grouping product OR a main grouping product".
            // Without it, only the IsNot condition is added, directly to the filter root, which
            // excludes main grouping products.
            if (item.IncludeMainProducts)
                filterRootRoot = filterRootRoot.AddFilterOperator(EnumBindOperator.rbOr);

            var filterProduct = filterRootRoot.AddFilterValue(core.Config.GetConstraint("ProductType"));
            filterProduct.CompareOperator = EnumCompareOperator.rbIsNot;
            filterProduct.Value = (int)BusinessLayer.EnumProductType.MAINGROUPINGPRODUCT;

            if (item.IncludeMainProducts)
            {
                // The second product-type condition goes into the same OR group as the first, so
                // together they stop filtering on product type.
                filterProduct = filterRootRoot.AddFilterValue(core.Config.GetConstraint("ProductType"));
                filterProduct.CompareOperator = EnumCompareOperator.rbEqual;
                filterProduct.Value = (int)BusinessLayer.EnumProductType.MAINGROUPINGPRODUCT;
            }

            WhereFilterValue filterValue = null;
            
            // This block and the flag blocks after it add their conditions to the view's filter
            // root itself, not to filterRootRoot, so they stay outside the product-type OR group.
            if (!item.ShowForbidden)
            {
                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Forbidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;


                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("XmlForbidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            // Hidden products are excluded on two counts: hidden themselves, or hidden through one
            // of their levels (InLevelsHidden).
            if (!item.ShowHidden)
            {
                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;


                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("InLevelsHidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            if (!item.ShowPreparing)
            {
                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("preparing"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            // When this flag is true, products with sellingnotallowed set are removed, and so are
            // products in a sale-forbidden level, through the nullable bool condition set to
            // false.
            if (item.ShowSaleForbiddenDisabled)
            {
                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("sellingnotallowed"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;

                result.setBoolFilterConditionNullable("IsInSaleForbiddenLevel", false);
            }

            // Incremental mode. If the active currency changed after since, no change conditions
            // are added, so every product that passes the filters above is returned. Otherwise
            // only products matching at least one change condition remain.
            if (since != null)
            {
                // Also the first place where _changedCurrencies gets filled;
                // applyChangedConditionOrPriceMissing depends on that list being non-null.
                bool currencyChanged = this.isChangedCurrency(core, core.PriceModule.ActiveCurrency, since.Value);
                if (!currencyChanged)
                {
                    this.applyChangedConditionOrPriceMissing(result, core, since.Value, core.PriceModule.ActiveCurrency);
                }

            }

            // Results are ordered by catalogue number, so page boundaries follow that order.
            Ordering order = new Ordering(core.Config.GetConstraint("ProductCatalogueNumber"));
            result.ViewFilter.Ordering.Add(order);

            // Page size comes from the web config key, with a default of 1000. It is set on this
            // collection and again on the view that GetView returns, because the view is the
            // object that gets returned.
            result.PageSize = core.getWebConfigValue("XmlFeeds.ProductCollection.PageSize", 1000);

            result = result.GetView() as SearchSelectedProductCollection;
            result.PageSize = core.getWebConfigValue("XmlFeeds.ProductCollection.PageSize", 1000);

            return result;
        }

        /// <summary>
        /// Creates proper condition
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="core"></param>
        /// <param name="since"></param>
        /// <param name="currentCurrency"></param>
        private void applyChangedConditionOrPriceMissing(SearchSelectedProductCollection collection, BusinessCore core, DateTime since, Currency currentCurrency)
        {
            // Every condition below is built twice, once in the view filter and once in the
            // DynamicSql filter, each time inside a new OR group. A product therefore matches if
            // any single change condition holds in either query.
            FilterBindOperator filterRootCollection = collection.ViewFilter.FilterRoot.AddFilterOperator(EnumBindOperator.rbOr);
            FilterBindOperator filterRootDynamic = collection.DynamicSql.FilterRoot.AddFilterOperator(EnumBindOperator.rbOr);

            //a) object changed
            BusinessConfig.ConstraintDef cnstrChanged = core.Config.GetConstraint("ObjectChanged");
            // Each constraint must be defined in the config. A missing one throws EConfigMissing
            // and stops the method, leaving the groups partly filled.
            if (cnstrChanged==null)
                throw new EConfigMissing(String.Format("Constraint {0} is not defined", "ObjectChanged"));
            
            var filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
            // ObjectChanged uses strictly greater, while the later conditions use not-less. With
            // since = 10:00, an object changed at exactly 10:00 fails this test but passes a
            // discount change stamped 10:00.
            filterValue.CompareOperator = EnumCompareOperator.rbGreater;
            filterValue.Value = since;
            filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
            filterValue.CompareOperator = EnumCompareOperator.rbGreater;
            filterValue.Value = since;

            //b) discount validity changed
            cnstrChanged = core.Config.GetConstraint("DiscountValidityChanged");
            if (cnstrChanged==null)
                throw new EConfigMissing(String.Format("Constraint {0} is not defined", "DiscountValidityChanged"));

            // Value is set before CompareOperator here, the reverse of the ObjectChanged block;
            // the resulting condition is the same pair of settings.
            filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
            filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;

            //d) product own discoutn changed
            cnstrChanged = core.Config.GetConstraint("DiscountChanged");
            if (cnstrChanged == null)
                throw new EConfigMissing(String.Format("Constraint {0} is not defined", "DiscountChanged"));
            filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
            filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;

            //e) component product changed
            cnstrChanged = core.Config.GetConstraint("ComponentChanged");
            if (cnstrChanged==null)
                throw new EConfigMissing(String.Format("Constraint {0} is not defined", "ComponentChanged"));
            filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
            filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
            filterValue.Value = since;
            filterValue.CompareOperator = EnumCompareOperator.rbNotLess;

            //f) property changed
            if (core.XmlFeedSettings.ParametersEnabled)
            {
                cnstrChanged = core.Config.GetConstraint("PropertyChanged");
                if (cnstrChanged==null)
                    throw new EConfigMissing(String.Format("Constraint {0} is not defined", "PropertyChanged"));
                filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
                filterValue.Value = since;
                filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
                filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
                filterValue.Value = since;
                filterValue.CompareOperator = EnumCompareOperator.rbNotLess;

                //fb) property text value changed
                cnstrChanged = core.Config.GetConstraint("PropertyTextValueChanged");
                if (cnstrChanged==null)
                    throw new EConfigMissing(String.Format("Constraint {0} is not defined", "PropertyTextValueChanged"));
                filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
                filterValue.Value = since;
                filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
                filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
                filterValue.Value = since;
                filterValue.CompareOperator = EnumCompareOperator.rbNotLess;
            }

            // Reached only after isChangedCurrency has run and reported the active currency as
            // unchanged, so the list holds other currencies that were modified. Products missing a
            // price in the active currency are then also included.
            if (this._changedCurrencies.Count > 0)
            {
                cnstrChanged = core.Config.GetConstraint("PriceMissingInCurrency");
                if (cnstrChanged == null)
                    throw new EConfigMissing(String.Format("Constraint {0} is not defined", "PriceMissingInCurrency"));

                filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                // Compares against the active currency's id, passed in as currentCurrency.
                filterValue.Value = currentCurrency.IDCurrency;

                filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = currentCurrency.IDCurrency;

                cnstrChanged = core.Config.GetConstraint("FinalPriceBasedOnCurrency");
                if (cnstrChanged==null)
                    throw new EConfigMissing(String.Format("Constraint {0} is not defined", "FinalPriceBasedOnCurrency"));
                // Adds one FinalPriceBasedOnCurrency equality per changed currency. For example,
                // two changed currencies add two more OR alternatives to each filter, for products
                // whose final price derives from either currency.
                foreach (Currency curGone in this._changedCurrencies)
                {
                    // create filter
                    filterValue = filterRootCollection.AddFilterValue(cnstrChanged);
                    filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                    filterValue.Value = curGone.IDCurrency;

                    filterValue = filterRootDynamic.AddFilterValue(cnstrChanged);
                    filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                    filterValue.Value = curGone.IDCurrency;
                }

            }

        }


        /// <summary>
        /// Determines whether currency was changed since given date
        /// </summary>
        /// <param name="core"></param>
        /// <param name="activeCurrency"></param>
        /// <param name="since"></param>
        /// <returns></returns>
        private bool isChangedCurrency(BusinessLayer.BusinessCore core, Quaretix.InShop.BusinessLayer.Currency activeCurrency, DateTime since)
        {
            // Lazy cache: the list is built on the first call only. Later calls reuse it, even
            // when they pass a different since value, for as long as this instance lives.
            if (_changedCurrencies == null)
                _changedCurrencies = getChangedCurrencies(core, since);
            // Matches by IDCurrency, not by object identity, so a separately loaded Currency with
            // the same id still counts as changed.
            Currency curFind = _changedCurrencies.Find(delegate(Currency item) { return item.IDCurrency == activeCurrency.IDCurrency; });
            return (curFind != null);
        }

        /// <summary>
        /// Returns collection of currencies which were changed since date
        /// </summary>
        /// <param name="core"></param>
        /// <param name="since"></param>
        /// <returns></returns>
        private List<Currency> getChangedCurrencies(BusinessLayer.BusinessCore core, DateTime since)
        {
            List<Currency> result = new List<Currency>();
            CurrencyCollection curColl = core.GetCurrencies();
            // Walks every currency returned by core.GetCurrencies and keeps those whose
            // LastModification is strictly after since.
            for (int i = 0; i < curColl.Count;i++ )
            {
                Currency cur = curColl[i];
                // Strictly later: a currency modified exactly at since is not counted as changed.
                bool wasChanged = cur.LastModification > since;
                if (wasChanged)
                    result.Add(cur);
            }
            return result;
        }

        /// <summary>
        /// Prepares feed product collection
        /// </summary>
        /// <param name="core"></param>
        /// <param name="root"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        static FeedProductCollection GetFeedProductCollection(BusinessCore core, Level root, SettingItem item)
        {
            // The collection is created under the name "feedproducts" for the given root level.
            // Every condition below is added directly to its filter root.
            FeedProductCollection result = new FeedProductCollection(core,"feedproducts",root);

            if (!item.ShowHidden)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("Hidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
                filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("InLevelsHidden"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            // As in GetProductCollection, a true ShowSaleForbiddenDisabled excludes products whose
            // sellingnotallowed value is non-zero. Unlike there, no level-based sale-forbidden
            // condition is added.
            if (item.ShowSaleForbiddenDisabled)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("sellingnotallowed"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            if (!item.ShowPreparing)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("preparing"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            // When ShowOnlyInStore is true, products flagged notinstore are removed.
            if (item.ShowOnlyInStore)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("notinstore"));
                filterValue.CompareOperator = EnumCompareOperator.rbEqual;
                filterValue.Value = 0;
            }

            // int.MinValue means no minimum was configured. Otherwise, for example,
            // MinAmountInStore = 5 keeps products with AmountInStore >= 5.
            if (item.MinAmountInStore != int.MinValue)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("AmountInStore"));
                filterValue.CompareOperator = EnumCompareOperator.rbHigherOrEqualValue;
                filterValue.Value = item.MinAmountInStore;
            }
            // Same sentinel for delivery time. MaxDeliveryTime = 3 keeps products whose
            // DeliveryTime is not higher than 3.
            if (item.MaxDeliveryTime != int.MinValue)
            {
                WhereFilterValue filterValue = result.ViewFilter.FilterRoot.AddFilterValue(core.Config.GetConstraint("DeliveryTime"));
                filterValue.CompareOperator = EnumCompareOperator.rbNotHigherValue;
                filterValue.Value = item.MaxDeliveryTime;
            }

            Ordering order = new Ordering(core.Config.GetConstraint("ProductCatalogueNumber"));
            result.ViewFilter.Ordering.Add(order);

            // A fixed page size of 100, applied to this collection and again to the view returned
            // by GetView, which is the object returned.
            result.PageSize = 100;
            result = result.GetView() as FeedProductCollection;
            result.PageSize = 100;


            return result;
        }

        /// <summary>
        /// replaces everything before first occurence of "...\inshop\"
        /// </summary>
        /// <param name="fileName"></param>
        static string trimPath(string fileName)
        {
            string result = fileName;
            // The search is case-insensitive, but the substring comes from the original string, so
            // casing is kept. "C:\Web\InShop\cfg\a.xml" becomes "\InShop\cfg\a.xml". When the
            // segment is absent (-1) or at index 0, the input is returned unchanged.
            int iPos = fileName.ToLower().IndexOf("\\inshop\\");
            if (iPos > 0)
                result = fileName.Substring(iPos);

            return result;
        }

        /// <summary>
        /// it reads config from given file (if IsUser is true then from user part, otherwise from model/tool/site level)
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="IsUser">if true, then configuration is taken from user dir</param>
        /// <returns></returns>
        bool ReadConfig(BusinessCore core, string cfg, bool IsUser, ILogger fileLog)
        {
            // Returns false only when loading or parsing throws. A missing file counts as success
            // because there is nothing to read.
            bool result = false;
            if (File.Exists(cfg))
            {
                //if config was changed, store it
                DateTime dtLastChange = File.GetLastWriteTime(cfg);
                // The config file's own time is tracked in _mainConfigTime, while template times
                // further down go to _configTime. _configPartLastChanged is shared by both and
                // names whichever part last advanced its own timestamp.
                if (dtLastChange > _mainConfigTime)
                {
                    _configPartLastChanged = "Config file " + trimPath(cfg);
                    _mainConfigTime = dtLastChange;
                }

                XmlDocument xml = new XmlDocument();
                try
                {
                    xml.Load(cfg);

                    //a) common attributes of this file
                    if (IsUser)
                    {
                        // The inherit attribute is honoured only in user configs. "0" or "false"
                        // (in any case) means no inheritance, and any other non-empty value means
                        // inheritance.
                        XmlNode inheritance = xml.SelectSingleNode("/items/@inherit");
                        if (inheritance != null)
                        {
                            string strInherit = inheritance.Value;
                            if (!string.IsNullOrEmpty(strInherit))
                            {
                                Inherit = true;
                                if (strInherit == "0")
                                    Inherit = false;
                                else if (strInherit.ToLower() == "false")
                                    Inherit = false;

                                // we need to get rid of old config (if it is not inheriting)
                                if (!Inherit)
                                    _Items.Clear();
                            }
                        }

                    }
                    // is this only test (ignored during show)
                    XmlNode isTest = xml.SelectSingleNode("/items/@test");
                    // The test attribute can only switch _isTest on; a later file with test="0"
                    // does not reset it.
                    if (isTest != null)
                    {
                        string strIsTest = isTest.InnerText;
                        bool IsTestBool = ((strIsTest == "1") || (strIsTest.ToLower() == "true"));
                        if (IsTestBool)
                            _isTest = true;
                    }

                    //b) items reading
                    foreach (XmlNode nd in xml.DocumentElement.ChildNodes)
                    {
                        //create and initialize item (by basic settings)
                        SettingItem item = new SettingItem();
                        item.InitializeFromBasicSetting(core.XmlFeedSettings);

                        //if in user config, relate on User config dir, otherwise relate to config dir
                        if (IsUser)
                        {
                            item.ExportTemplate = Path.Combine(_userConfigDir, StaticFunctions.GetAttributeValue(nd, "ExportTemplate"));
                            item.TransformTemplate = Path.Combine(_userConfigDir, StaticFunctions.GetAttributeValue(nd, "TransformTemplate"));
                        }
                        else
                        {
                            item.ExportTemplate = Path.Combine(this.ConfigDir, StaticFunctions.GetAttributeValue(nd, "ExportTemplate"));
                            item.TransformTemplate = Path.Combine(this.ConfigDir, StaticFunctions.GetAttributeValue(nd, "TransformTemplate"));
                        }

                        //find last changed date
                        if (File.Exists(item.TransformTemplate))
                        {
                            DateTime chngTime = File.GetLastWriteTime(item.TransformTemplate);
                            if (chngTime > _configTime)
                            {
                                _configTime = chngTime;
                                this._configPartLastChanged = "xsltemplate file " + trimPath(item.TransformTemplate);
                            }
                            if (chngTime > item.LastTemplateChange)
                                item.LastTemplateChange = chngTime;
                        }

                        //find last changed date for export template
                        if (File.Exists(item.ExportTemplate))
                        {
                            DateTime chngTime = File.GetLastWriteTime(item.ExportTemplate);
                            if (chngTime > item.LastExportTemplateChange)
                                item.LastExportTemplateChange = chngTime;
                            if (chngTime > _configTime)
                            {
                                _configTime = chngTime;
                                this._configPartLastChanged = "exportTemplate file " + trimPath(item.ExportTemplate);
                            }
                        }

                        // root feed directory used
                        string strOutputFile = StaticFunctions.GetAttributeValue(nd, "OutputFile");
                        // With a subdirectory in use, an output path starting with ".." gets one
                        // more level up. For example, "..\feeds\a.xml" becomes
                        // "..\..\feeds\a.xml"; other paths are left unchanged.
                        if (this._isSubdirUsed)
                        {
                            // subdir is used, feed is in root subdir in fact, so we need to adjust
                            if (strOutputFile.StartsWith(".."))
                            {
                                strOutputFile = @"..\" + strOutputFile;
                            }


                        }

                        // Path.GetFullPath collapses the ".." segments against _outputdir and
                        // stores an absolute path.
                        item.OutputFile = Path.GetFullPath(Path.Combine(_outputdir, strOutputFile));
                        item.LangCode = StaticFunctions.GetAttributeValue(nd, "LangCode");
                        item.Type = StaticFunctions.GetAttributeValue(nd, "ObjectType", item.Type);
                        item.CurrencyCode = StaticFunctions.GetAttributeValue(nd, "CurrencyCode", string.Empty);
                        item.VATCountryCode = StaticFunctions.GetAttributeValue(nd, "VATCountryCode", string.Empty);
                        item.TargetCountryCode = StaticFunctions.GetAttributeValue(nd, "TargetCountryCode", string.Empty);
                        item.XsltParams = StaticFunctions.GetAttributeValue(nd, "XsltParams", string.Empty);
                        // The typed overload returns an object that must be cast to the requested
                        // type; MultiDomain falls back to false rather than to the item's current
                        // value.
                        item.MultiDomain = (bool)StaticFunctions.GetAttributeValue(nd, "MultiDomain", typeof(bool), false);
                        item.Name = StaticFunctions.GetAttributeValue(nd, "Name");
                        item.Domain = StaticFunctions.GetAttributeValue(nd, "Domain", string.Empty);
                        item.LevelTextID = StaticFunctions.GetAttributeValue(nd, "LevelTextID", string.Empty);
                        item.DepartmentTextID = StaticFunctions.GetAttributeValue(nd, "DepartmentTextID", string.Empty);
                        item.XsltAssembly = StaticFunctions.GetAttributeValue(nd, "XsltAssembly", string.Empty);
                        item.XsltType = StaticFunctions.GetAttributeValue(nd, "XsltType", string.Empty);

                        item.Disabled = (bool)StaticFunctions.GetAttributeValue(nd, "Disabled", typeof(bool), item.Disabled);
                        item.SkipOnCurencyMissing = (bool)StaticFunctions.GetAttributeValue(nd, "SkipOnCurrencyMissing", typeof(bool), item.SkipOnCurencyMissing);
                        item.SkipOnLanguageMissing = (bool)StaticFunctions.GetAttributeValue(nd, "SkipOnLanguageMissing", typeof(bool), item.SkipOnLanguageMissing);
                        item.SkipOnLevelMissing = (bool)StaticFunctions.GetAttributeValue(nd, "SkipOnLevelMissing", typeof(bool), item.SkipOnLevelMissing);
                        item.SkipOutputFileIfExists = (bool)StaticFunctions.GetAttributeValue(nd, "SkipOutputFileIfExists", typeof(bool), item.SkipOutputFileIfExists);
                        item.ShowSaleForbiddenDisabled = (bool)StaticFunctions.GetAttributeValue(nd, "ShowSaleForbiddenDisabled", typeof(bool), item.ShowSaleForbiddenDisabled);
                        item.WriteSettings = (bool)StaticFunctions.GetAttributeValue(nd, "WriteSettings", typeof(bool), item.WriteSettings);
                        item.ShowPreparing = (bool)StaticFunctions.GetAttributeValue(nd, "ShowPreparing", typeof(bool), item.ShowPreparing);
                        item.ShowWithNullPrice = (bool)StaticFunctions.GetAttributeValue(nd, "ShowWithNullPrice", typeof(bool), item.ShowWithNullPrice);
                        item.IncludeMainProducts = (bool)StaticFunctions.GetAttributeValue(nd, "IncludeMainProducts", typeof(bool), item.IncludeMainProducts);
                        item.ShowOnlyInStore = (bool)StaticFunctions.GetAttributeValue(nd, "ShowOnlyInStore", typeof(bool), item.ShowOnlyInStore);
                        item.ShowHidden = (bool)StaticFunctions.GetAttributeValue(nd, "ShowHidden", typeof(bool), item.ShowHidden);
                        item.ShowForbidden = (bool)StaticFunctions.GetAttributeValue(nd, "ShowForbidden", typeof(bool), item.ShowForbidden);
                        item.SkipRoot = (bool)StaticFunctions.GetAttributeValue(nd, "SkipRoot", typeof(bool), item.SkipRoot);
                        item.SkipDepartment = (bool)StaticFunctions.GetAttributeValue(nd, "SkipDepartment", typeof(bool), item.SkipDepartment);
                        item.SkipCategorization = (bool)StaticFunctions.GetAttributeValue(nd, "SkipCategorization", typeof(bool), item.SkipCategorization);
                        item.NoWatermarking = (bool)StaticFunctions.GetAttributeValue(nd, "NoWatermarking", typeof(bool), item.NoWatermarking);
                        item.FeedMode = (bool)StaticFunctions.GetAttributeValue(nd, "FeedMode", typeof(bool), item.FeedMode);
                        item.MinAmountInStore = (int)StaticFunctions.GetAttributeValue(nd, "MinAmountInStore", typeof(int), item.MinAmountInStore);
                        item.MaxDeliveryTime = (int)StaticFunctions.GetAttributeValue(nd, "MaxDeliveryTime", typeof(int), item.MaxDeliveryTime);
                        item.SqlViewName = (string)StaticFunctions.GetAttributeValue(nd, "SqlViewName", typeof(string), item.SqlViewName);
                        item.LimitMaxItemsCount = (int)StaticFunctions.GetAttributeValue(nd, "LimitMaxItemsCount", typeof(int), (int)item.LimitMaxItemsCount);



                        // LimitMaxSize is parsed only when the attribute is non-empty, so an empty
                        // attribute never reaches strToFileSize's exception. Otherwise the item
                        // keeps its initialised value.
                        string strLmtSize = StaticFunctions.GetAttributeValue(nd, "LimitMaxSize");
                        if (!string.IsNullOrEmpty(strLmtSize))
                            item.LimitMaxSize = this.strToFileSize(strLmtSize);

                        item.ResultRecordXPath = StaticFunctions.GetAttributeValue(nd, "ResultRecordXPath", "//*");

                        //check, whether item is not duplicated, then add to collections
                        if ((!item.Disabled) && (item.CheckItem()) && (!this.ItemExists(item)))
                            _Items.Add(item);

                    }

                    result = true;
                }
                catch (Exception exc)
                {
                    // The exception is written to the log when one is given. Items added before
                    // the failure stay in _Items, and the method returns false.
                    if (fileLog != null)
                        fileLog.Write(exc.Message, exc);
                }
            }
            else
                result = true;

            return result;
        }

        /// <summary>
        /// Converts datasize string to numeric value
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        long strToFileSize(string sValue)
        {
            // Null or empty input throws ArgumentNullException; ReadConfig avoids this by checking
            // first.
            if (string.IsNullOrEmpty(sValue))
                throw new ArgumentNullException();

            long result = 0;
            long mult = 1;
            double value = 0;
            string strVal = sValue;
            // Suffixes are matched case-insensitively and use binary multiples. For example, "1.5
            // MB" strips to "1.5" and yields Math.Round(1.5 × 1048576) = 1572864.
            if (sValue.ToUpper().EndsWith("GB"))
            {
                strVal = sValue.Substring(0, sValue.Length - 2).Trim();
                mult = 1024 * 1024 * 1024;
            }
            else if (sValue.ToUpper().EndsWith("MB"))
            {
                strVal = sValue.Substring(0, sValue.Length - 2).Trim();
                mult = 1024 * 1024;
            }
            else if (sValue.ToUpper().EndsWith("KB"))
            {
                strVal = sValue.Substring(0, sValue.Length - 2).Trim();
                mult = 1024;
            }
            else
            {
                // Without a suffix, all spaces are removed and the text must be a whole number: "2
                // 048" gives 2048, while "1.5" throws FormatException from long.Parse.
                result = long.Parse(strVal.Replace(" ", ""));
                return result;
            }

            // double.Parse follows the current culture, so the accepted decimal separator depends
            // on it.
            value = double.Parse(strVal);

            result = (long)Math.Round(value * mult);

            return result;
        }

    }
}
