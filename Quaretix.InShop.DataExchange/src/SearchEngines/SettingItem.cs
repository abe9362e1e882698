using System;
using System.IO;
using System.ComponentModel;


namespace Quaretix.InShop.DataExchange.SearchEngines
{
    public class ESearchEngineConfigError : Exception
    {
        /// <summary>
        /// A null configName still produces a message, because string concatenation treats null as
        /// empty.
        /// </summary>
        public ESearchEngineConfigError(string configName)
            : base("Error reading config " + configName)
        {
        }
    }

    public class SettingItem
    {
        #region -- Private members --
        string _Name;
        string _LevelTextID;
        private string _ExportTemplate;
        private string _TransformTemplate;
        private string _OutputFile;
        private bool _IsUser;
        private string _LangCode;
        private string _CurrencyCode;
        private string _Domain;
        private string _VATCountryCode;
        /// <summary>
        /// Defaults to the PRODUCT schema, and Type takes part in the schema comparison, so an item
        /// left at its default matches only other PRODUCT items.
        /// </summary>
        private string _Type = "PRODUCT";
        private bool _SkipOnCurencyMissing = false;
        /// <summary>
        /// Unlike the currency and language flags, a missing level skips the data by default.
        /// </summary>
        private bool _SkipOnLevelMissing = true;
        private bool _SkipOnLanguageMissing = false;
        private bool _Disabled = false;
        bool _ShowHidden = false;
        bool _ShowOnlyInStore = false;
        #endregion

        /// <summary>
        /// Part of the schema comparison, but InitializeFromBasicSetting never sets it.
        /// </summary>
        public bool ShowForbidden { get; set; } = false;
        bool _ShowSaleForbiddenDisabled = false;

        /// <summary>
        /// DateTime.MinValue stands until code in this assembly records a change, because the
        /// setter is internal.
        /// </summary>
        public DateTime LastTemplateChange { get; internal set; } = DateTime.MinValue;
        public DateTime LastExportTemplateChange { get; internal set; } = DateTime.MinValue;
        public SettingItem()
        {
            // Both filters start at Int32.MinValue rather than 0, so an unset filter stays
            // distinct from an explicit zero.
            MinAmountInStore = Int32.MinValue;
            MaxDeliveryTime = Int32.MinValue;
            // Auto-properties would otherwise default to false, so feed mode and settings logging
            // are on unless a caller turns them off.
            FeedMode = true;
            WriteSettings = true;
        }

        #region -- Export and transformation related properties --
        
        /// <summary>
        /// Complete xslt assembly name may be supplied with this property,
        /// so it won't be expected to be in the XSLTModules directory.
        /// </summary>
        public string XsltAssembly { get; set; }
        public string XsltType { get; set; }

        /// <summary>
        /// An SQL view name from the database is used as a data source.
        /// </summary>
        public string SqlViewName { get; set; }
        #endregion

        #region --- Properties for control out the final result ----


        /// <summary>
        /// Gets or sets item name which is used to denote the generated output file
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// The export type is used to choose export schema.
        /// Various schema might be used as transformation source.
        /// For instance goods export to Heureka.cz may use PRODUCT data export,
        /// via xslt, while Zbozi.cz site may use FLAT schema.
        /// Both are transformed out of the same PRODUCT export, but
        /// resulting xml structure is different on both sites.
        /// </summary>
        [Category("Export source")]
        [Description("An export can be done via various xml schemas. Name of the schema is placed here.")]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Write settings and engine work logs into the BS_XML_SETTINGS and BS_XML_LOG
        /// From version 7 this parameter should be usually set to false.
        /// </summary>
        public bool WriteSettings { get; set; }
        /// <summary>
        /// Loads Export settings from BasicSettings
        /// </summary>
        /// <param name="settings"></param>
        public void InitializeFromBasicSetting(Quaretix.InShop.BusinessLayer.XmlFeedSettings settings)
        {
            ShowHidden = settings.IncludeHidden;
            // The sense is inverted: including sale-forbidden products in the basic settings sets
            // ShowSaleForbiddenDisabled to false. ShowForbidden, IncludeMainProducts and the other
            // flags keep their current values.
            ShowSaleForbiddenDisabled = !settings.IncludeSaleForbidden;
            ShowPreparing = settings.IncludePreparing;
            ShowWithNullPrice = settings.IncludeNullPrice;
        }

        public bool ShowPreparing { get; set; }

        public bool ShowWithNullPrice { get; set; }

        public bool IncludeMainProducts { get; set; }

        /// <summary>
        /// A filter sql text id for DepartmentsPrice.LevelTextID column.
        /// </summary>
        [Category("Linking export with bussines layers")]
        [Description("An OR combination (two levels, the first defined by the comma separated level list and the second defined in Shops management interface-export presets) of PL - based filter generating departments can be used to select products to be exported in given variant. If this is ommited, or an empty level list is supplied, a default variant id (variant Expot is used in Search engine integration) of Department price is used, controlled by the basic setting in the database.")]
        public string LevelTextID
        {
            get
            {
                return _LevelTextID;
            }
            set
            {
                _LevelTextID = value;
            }
        }

        /// <summary>
        /// Exports XML for Feed mode, i.e. adds name 'item' to the config NameRecord element
        /// rather than 'record', used for relevant product lists.
        /// </summary>
        public bool FeedMode { get; set; }

        /// <summary>
        /// If the Currency is not set, no data is exported.
        /// </summary>
        [Category("Linking export with bussines layers")]
        [Description("If set to false, unsused font or other language values won't be exported.")]
        public bool SkipOnCurencyMissing
        {
            get
            {
                return _SkipOnCurencyMissing;
            }
            set
            {
                _SkipOnCurencyMissing = value;
            }
        }

        /// <summary>
        /// If the Customer level is not set, no data is exported.
        /// </summary>
        [Category("Linking export with bussines layers")]
        [Description("If set to false, wrong Customer enum values are generated. If set to true, if the customer (or customer level) is missing, no data is exported.")]
        public bool SkipOnLevelMissing
        {
            get
            {
                return _SkipOnLevelMissing;
            }
            set
            {
                _SkipOnLevelMissing = value;
            }
        }

        [Category("Linking export with bussines layers")]
        [Description("IIf set to false, wrong Language enum values (by defauld shop language) are generated. If the this is set to true and the language (LanguegeCommonText.LangCode) is missing, no data is exported.")]
        /// <summary>
        /// Skip generation of the data contained in this XML when the Language ID is not set.
        /// </summary>
        public bool SkipOnLanguageMissing
        {
            get
            {
                return _SkipOnLanguageMissing;
            }
            set
            {
                _SkipOnLanguageMissing = value;
            }
        }
        /// <summary>
        /// Temporarily excludes given XML from export. Useful for testing purposes.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return _Disabled;
            }
            set
            {
                _Disabled = value;
            }
        }



        #endregion

        /// <summary>
        /// Maps null to String.Empty so that an unset country code and an empty one compare as
        /// equal in IsSameExportSchemaAndContext.
        /// </summary>
        private string CheckNull(string value)
        {
            if (value == null)
                return String.Empty;
            else
                return value;
        }
        /// <summary>
        /// If true, the second output can just change some minor properties, like assigns an extended category from EC
        /// </summary>
        /// <param name="Item"></param>
        /// <returns>True if differences exist, but these can generate new items from the same source</returns>
        public bool IsSameExportSchemaAndContext(SettingItem Item)
        {
            // Returns true only when both items share the export template and every context field
            // listed below, so one export can feed both outputs. All string comparisons ignore
            // case. The item's output file, transform template, name, size and stock filters and
            // Skip flags are not compared, so items that differ only in those still match. A null
            // Item throws NullReferenceException.
            bool same = (String.Compare(Item.ExportTemplate, ExportTemplate, true) == 0);
            if (same)
                same = (String.Compare(LangCode, Item.LangCode, true) == 0)
                    && (String.Compare(CurrencyCode, Item.CurrencyCode, true) == 0)
                    && (String.Compare(Domain, Item.Domain, true) == 0 || (MultiDomain && Item.MultiDomain))
                    && (String.Compare(LevelTextID, Item.LevelTextID, true) == 0)
                    && (String.Compare(CheckNull(VATCountryCode), CheckNull(Item.VATCountryCode), true) == 0)
                    && (String.Compare(CheckNull(TargetCountryCode), CheckNull(Item.TargetCountryCode), true) == 0)
                    && (String.Compare(Type, Item.Type, true) == 0)
                    && ShowHidden == Item.ShowHidden
                    && ShowForbidden == Item.ShowForbidden
                    && ShowSaleForbiddenDisabled == Item.ShowSaleForbiddenDisabled
                    && ShowPreparing == Item.ShowPreparing
                    && IncludeMainProducts == Item.IncludeMainProducts
                    && MultiDomain == Item.MultiDomain
                    && NoWatermarking == Item.NoWatermarking;
            return same;
        }

        [Category("Export")]
        [Description("Filter for a minimum amount in store.")]
        public int MinAmountInStore { get; set; }

        [Category("Export")]
        [Description("Filter for a maximum delivery time (in days)")]
        public int MaxDeliveryTime { get; set; }

        [Description("Skips the generation of an output file if the file already exists. This is useful for debug.")]
        [Category("Export")]
        public bool SkipOutputFileIfExists { get; set; }
        public string GetTempFile()
        {
            // The temp file sits next to the output file with a "~" prefix. For example,
            // OutputFile "C:\feeds\out.xml" and Name "heureka" give "C:\feeds\~heureka.xml".
            // OutputFile must be set first. A null OutputFile makes Path.Combine throw. An empty
            // one makes Path.GetDirectoryName throw. A bare file name yields a path relative to
            // the current directory.
            return Path.Combine(Path.GetDirectoryName(_OutputFile), "~" + Name + ".xml");
        }
        public string GetTempFile(string fileName)
        {
            // Same directory rule as GetTempFile(), but fileName is used as given, with no "~"
            // prefix or ".xml" extension added.
            return Path.Combine(Path.GetDirectoryName(_OutputFile), fileName);
        }

        [TypeConverter(typeof(TransformTemplateConverter))]
        [Category("Export")]
        [Description("")]
        public string ExportTemplate
        {
            get
            {
                return _ExportTemplate;
            }
            set
            {
                _ExportTemplate = value;
            }
        }

        [Category("Export")]
        [Description("")]
        public string TransformTemplate
        {
            get
            {
                return _TransformTemplate;
            }
            set
            {
                _TransformTemplate = value;
            }
        }

        /// <summary>
        /// The editor is named by type strings so that the design-time file picker is resolved only
        /// when a property grid shows this item.
        /// </summary>
        [Description("")]
        [Category("Export")]
        [Editor("System.Windows.Forms.Design.FileNameEditor, System.Drawing", "System.Drawing.Design.UITypeEditor, System.Windows.Forms")]
        [DefaultValue("")]
        [Browsable(true)]
        public string OutputFile
        {
            get
            {
                return _OutputFile;
            }
            set
            {
                _OutputFile = value;
            }
        }

        [Category("General")]
        [Description("Specifies that the current configuration has been modified by a user. Automatically uploaded templates are skipped if this flag is set to true.")]
        public bool IsUser
        {
            get
            {
                return _IsUser;
            }
            set
            {
                _IsUser = value;
            }
        }

        [Category("Export")]
        [Description("Hidden products denotes the products marked as 'For internal use' in product administration. If this program shuld export them, then this key must be set to true. This export is probably intended for designers or webmasters - this property should then be set to true. False value is intended for products normal customers are supposed to see.")]
        public bool ShowHidden
        {
            get
            {
                return _ShowHidden;
            }
            set
            {
                _ShowHidden = value;
            }
        }

        [Category("Export")]
        [Description("Sale forbidden products are excluded from the export unless this key is set to false.")]
        public bool ShowSaleForbiddenDisabled
        {
            get
            {
                return _ShowSaleForbiddenDisabled;
            }
            set
            {
                _ShowSaleForbiddenDisabled = value;
            }
        }

        [Category("Export")]
        [Description("(Not implemented). True will cause only Products that are in Store marked with IN_SHOP flag to be exported.")]
        public bool ShowOnlyInStore
        {
            get
            {
                return _ShowOnlyInStore;
            }
            set
            {
                _ShowOnlyInStore = value;
            }
        }

        [Browsable(false)]
        public string LangCode
        {
            get
            {
                return _LangCode;
            }
            set
            {
                _LangCode = value;
            }
        }

        [Browsable(false)]
        public string CurrencyCode
        {
            get
            {
                return _CurrencyCode;
            }
            set
            {
                _CurrencyCode = value;
            }
        }

        [Browsable(false)]
        public string Domain
        {
            get
            {
                return _Domain;
            }
            set
            {
                _Domain = value;
            }
        }

        [Browsable(false)]
        public string VATCountryCode
        {
            get
            {
                return _VATCountryCode;
            }
            set
            {
                _VATCountryCode = value;
            }
        }

        [Browsable(false)]
        public string TargetCountryCode { get; set; }

        [Category("Export")]
        [Description("Strips Root [ShopName] element from the output. This is not supported by many feed engines.")]
        public bool SkipRoot { get; set; }

        [Category("Export")]
        [Description("Strips [Department] element from the output, wrapping catogory reference and its sequence in each product into [Departments] element.")]
        public bool SkipDepartment { get; set; }

        [Category("Export")]
        [Description("Uses all assignments for each output product instead of just one for the OutputDepCode into the destination product category list.")]
        public bool SkipCategorization { get; set; }

        /// <summary>
        /// LimitMaxSize, LimitMaxItemsCount and ResultRecordXPath can be set only inside this
        /// assembly. They are copied by Clone and are not part of the schema comparison.
        /// </summary>
        [Browsable(false)]
        public long LimitMaxSize { get; internal set; }

        [Browsable(false)]
        public long LimitMaxItemsCount { get; internal set; }

        [Browsable(false)]
        public string ResultRecordXPath { get; internal set; }

        [Category("Export")]
        [Description("Disables Watermarking for given exchange. This key is valid for search engine based exchanges only.")]
        public bool NoWatermarking { get; set; }

        /// <summary>
        /// Kontroluje hodnotu všech důležitých vlastností v instanci
        /// </summary>
        /// <returns></returns>
        public bool CheckItem()
        {
            // Only the output path is required to be non-empty. It does not have to exist yet,
            // since the export creates it. Both templates must exist on disk. File.Exists returns
            // false for null or empty paths and resolves relative paths against the current
            // directory.
            return !String.IsNullOrEmpty(_OutputFile) &&
                File.Exists(_TransformTemplate) &&
                File.Exists(_ExportTemplate);
        }

        [Category("Export")]
        [Description("A semicolon separated list of name=value paired xslt params.")]
        public string XsltParams
        {
            get;
            set;
        }

        [Category("Export")]
        [Description("For Seznam.cz export only, to control this resource distribution.")]
        public bool MultiDomain
        {
            get;
            set;
        }

        [Category("Linking export with bussines layers")]
        [Description("TextID of the Department, description of its items will exported, when they are in the shop configuration.")]
        public string DepartmentTextID { get; set; }

        /// <summary>
        /// Comma separated list of prefered type currencies, value is filled by clone,
        /// when the actual view is cloned with known currency.
        /// </summary>
        public string PreferredCurrencies { get; internal set; }

        /// <summary>
        /// Comma separated list of prefered language codes, e.g. cs-CZ,en-GB,en-US,pl-PL,de-DE,nb-NO. Value is filled by clone,
        /// when the actual view is cloned with known currency.
        /// </summary>
        public string PreferredLanguages { get; internal set; }

        /// <summary>
        /// MemberwiseClone copies every field, including backing fields of auto-properties and the
        /// internal-set limits and preferred lists. All fields are strings, bools, numbers or
        /// DateTime, and strings are immutable, so changing a property on the copy never changes
        /// the original.
        /// </summary>
        internal SettingItem Clone()
        {
            return this.MemberwiseClone() as SettingItem;
        }
    }
}
