/*
 * Adapts the general data connector manager to the MoneySx connector. The constructor loads the
 * manager's settings, deploys a MoneySxSetuper for the MoneySxConnector type into the schedule
 * subdirectory, and builds the paths of the exchange XML schema files. GenerateConfig copies the
 * settings onto the setuper, its PreferenceWraper and its import and export locations. It then
 * fills the setuper's mapping collections and loads schema values from the database, validates the
 * result, and saves only when it is valid. IsConnected pushes just the SQL and e-shop identity
 * settings before asking the setuper to test the connection. CreateDataConnector builds a
 * connector from the configuration loaded at the setuper's ConfigurationPath.
 */
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.MoneySxConnectors;
using System.IO;
using System.Linq;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Exceptions;
using Quaretix.InShop.BusinessLayer;
namespace Quaretix.InShop.DataExchange.DataConnectors.MoneySx
{
    /// <summary>
    /// Keeps one settings object and one setuper for its whole lifetime; both are assigned only in
    /// the constructor, because their setters are private.
    /// </summary>
    public class MoneySxConnectorManager
        : DataConnectorManager
    {
        /// <summary>
        /// The base constructor runs first, so Infrastructure is available for the schema paths
        /// below. Example: with ApplicationRoot "C:\App", the catalogue schema path becomes
        /// "C:\App\exchangeclient\catalogue_moneySx.xml".
        /// </summary>
        public MoneySxConnectorManager(DesignerInfrastructure infrastructure, string ScheduleWarehouseSubdir)
            : base(infrastructure, ScheduleWarehouseSubdir)
        {
            // Settings are reloaded here, before GenerateConfig or IsConnected can read them.
            Settings = new MoneySxConnectorManagerSettings();
            Settings.Reload();
            // The backing field is assigned directly; the private Setuper setter is never used.
            // The connector type and subdirectory decide what Deploy prepares.
            _setuper = DataConnectorDeployer.Deploy<MoneySxConnectors.MoneySxSetuper>(
                                typeof(Quaretix.InShop.MoneySxConnectors.MoneySxConnector),
                                ScheduleWarehouseSubdir);

            // All six schema paths share the "exchangeclient" folder under the application root
            // and differ only by file name.
            CatalogueImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_moneySx.xml");
            OrdersImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneySx.xml");
            CustomerImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneySx.xml");
            CustomerExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneySx_export.xml");
            OrdersExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneySx_export.xml");
            StoreStatesImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "storeStates_moneySx.xml");
        }

        /// <summary>
        /// The source of every value that GenerateConfig and IsConnected push into the setuper.
        /// </summary>
        public MoneySxConnectorManagerSettings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }
        MoneySxConnectorManagerSettings _settings;

        /// <summary>
        /// The object that holds the generated configuration, validates it, saves it and tests the
        /// connection.
        /// </summary>
        public Quaretix.InShop.MoneySxConnectors.MoneySxSetuper Setuper
        {
            get { return _setuper; }
            private set { _setuper = value; }
        }
        Quaretix.InShop.MoneySxConnectors.MoneySxSetuper _setuper;

        /// <summary>
        /// Works as one ordered pass: scalar settings, then the VAT default mapping, then the
        /// mapping collections, then the language default, then schema values from the database,
        /// and validation last. Because validation runs last, it sees the complete state. The
        /// caller gets the ValidResult whether or not Save ran.
        /// </summary>
        public override ValidResult GenerateConfig()
        {
            // Import and export share one stylesheet location.
            Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
            Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;
            Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
            // The log file goes into the export template folder, which is not set in this method
            // and must already hold a path. Example: TemplateLocation "D:\Tpl" gives
            // "D:\Tpl\MoneySxLog.txt".
            Setuper.MoneyLogFile = Path.Combine(Setuper.ExportLocations.TemplateLocation, "MoneySxLog.txt");
            Setuper.SQLServerName = Settings.SQLServerName;
            Setuper.SQLInstanceName = Settings.SQLInstanceName;
            Setuper.SQLLocalAtribute = Settings.SQLLocalAtribute;
            Setuper.SQLAuthorization = Settings.SQLAuthorization;
            Setuper.SQLID = Settings.SQLID;
            Setuper.SQLPassword = Settings.SQLPassword;
            Setuper.SQLDB = Settings.SQLDB;
            Setuper.eShopGUID = Settings.eShopGUID;
            Setuper.eShopName = Settings.eShopName;
            Setuper.ExportUserID = Settings.ExportUserID;
            Setuper.ExportSchemaKodCustommer = Settings.ExportSchemaKodCustommer;
            Setuper.ExportSchemaKodOrder = Settings.ExportSchemaKodOrder;
            Setuper.PreferenceWraper.UsePriceWithVat = Settings.UsePriceWithVat;
            Setuper.PreferenceWraper.OrderCustomerAsFirm = Settings.OrderCustomerAsFirm;
            Setuper.PreferenceWraper.OrderCurrencyToDefaultCurrency = Settings.OrderCurrencyToDefaultCurrency;
            Setuper.PreferenceWraper.OrderDateTimeIgnoreTo = Settings.OrderDateTimeIgnoreTo;
            Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
            Setuper.PreferenceWraper.ItemsInSetAsItemsInOrder = Settings.ItemsInSetAsItemsInOrder;
            Setuper.PreferenceWraper.ItemsInSetAsItemsInOrderOnly = Settings.ItemsInSetAsItemsInOrderOnly;

            // The Level and LevelType settings are stored under the NewLevelParentLevel names.
            Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
            Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;

            Setuper.PreferenceWraper.UseKatKeyRoot = Settings.UseKatKeyRoot;
            Setuper.PreferenceWraper.KatKeyRoot = Settings.KatKeyRoot;

            // Each product key below comes as a pair: a Use flag and its key value. The flag and
            // the value are copied separately, so a value is stored even when its flag is off.
            Setuper.PreferenceWraper.UseProductKeyElectornic = Settings.UseProductKeyElectornic;
            Setuper.PreferenceWraper.ProductKeyElectornic = Settings.ProductKeyElectornic;
            Setuper.PreferenceWraper.UseProductKeyService = Settings.UseProductKeyService;
            Setuper.PreferenceWraper.ProductKeyService = Settings.ProductKeyService;
            Setuper.PreferenceWraper.UseProductKeySeconhand = Settings.UseProductKeySeconhand;
            Setuper.PreferenceWraper.ProductKeySeconhand = Settings.ProductKeySeconhand;
            Setuper.PreferenceWraper.UseProductKeyReconditioned = Settings.UseProductKeyReconditioned;
            Setuper.PreferenceWraper.ProductKeyReconditioned = Settings.ProductKeyReconditioned;
            Setuper.PreferenceWraper.UseProductKeyDamaged = Settings.UseProductKeyDamaged;
            Setuper.PreferenceWraper.ProductKeyDamaged = Settings.ProductKeyDamaged;

            Setuper.PreferenceWraper.UseMapSizeToPropertyHeight = Settings.UseMapSizeToPropertyHeight;
            Setuper.PreferenceWraper.MapSizeToPropertyHeight = Settings.MapSizeToPropertyHeight;
            Setuper.PreferenceWraper.UseMapSizeToPropertyWidth = Settings.UseMapSizeToPropertyWidth;
            Setuper.PreferenceWraper.MapSizeToPropertyWidth = Settings.MapSizeToPropertyWidth;
            Setuper.PreferenceWraper.UseMapSizeToPropertyLength = Settings.UseMapSizeToPropertyLength;
            Setuper.PreferenceWraper.MapSizeToPropertyLength = Settings.MapSizeToPropertyLength;
            Setuper.PreferenceWraper.UseMapSizeToPropertyWeight = Settings.UseMapSizeToPropertyWeight;
            Setuper.PreferenceWraper.MapSizeToPropertyWeight = Settings.MapSizeToPropertyWeight;

            // Three relation kinds follow, each with a coupled flag, a coupled key, a component
            // key and a use-as-component flag.
            Setuper.PreferenceWraper.AlternativaIsCoupled = Settings.AlternativaIsCoupled;
            Setuper.PreferenceWraper.DoplnekIsCoupled = Settings.DoplnekIsCoupled;
            Setuper.PreferenceWraper.NahradaIsCoupled = Settings.NahradaIsCoupled;
            Setuper.PreferenceWraper.KeyAltCoupled = Settings.KeyAltCoupled;
            Setuper.PreferenceWraper.KeyAltComponent = Settings.KeyAltComponent;
            Setuper.PreferenceWraper.KeyDoplCoupled = Settings.KeyDoplCoupled;
            Setuper.PreferenceWraper.KeyDoplComponent = Settings.KeyDoplComponent;
            Setuper.PreferenceWraper.KeyNahrCoupled = Settings.KeyNahrCoupled;
            Setuper.PreferenceWraper.KeyNahrComponent = Settings.KeyNahrComponent;
            Setuper.PreferenceWraper.UseAltProductAsComponent = Settings.UseAltProductAsComponent;
            Setuper.PreferenceWraper.UseDoplProductAsComponent = Settings.UseDoplProductAsComponent;
            Setuper.PreferenceWraper.UseNahrProductAsComponent = Settings.UseNahrProductAsComponent;

            Setuper.PreferenceWraper.MapCatalogueNumber = Settings.MapCatalogueNumber;
            Setuper.PreferenceWraper.MapEAN = Settings.MapEAN;
            Setuper.PreferenceWraper.MapISBN = Settings.MapISBN;
            Setuper.PreferenceWraper.MapProductName = Settings.MapProductName;
            Setuper.PreferenceWraper.MapProductDescription = Settings.MapProductDescription;
            Setuper.PreferenceWraper.MapProductEnhancedDescription = Settings.MapProductEnhancedDescription;

            Setuper.PreferenceWraper.ImportCategoryImg = Settings.ImportCategoryImg;
            Setuper.ImportLocations.SourceFileLocationImgCategory = Settings.SourceFileLocationImgCategory;
            // Image source folders are set for import only; the export side is cleared to an empty
            // string.
            Setuper.ExportLocations.SourceFileLocationImgCategory = string.Empty;

            Setuper.PreferenceWraper.ImportProductImg = Settings.ImportProductImg;
            Setuper.ImportLocations.SourceFileLocationImgProduct = Settings.SourceFileLocationImgProduct;
            Setuper.ExportLocations.SourceFileLocationImgProduct = string.Empty;

            Setuper.PreferenceWraper.ImportProductImgDB = Settings.ImportProductImgDB;
            Setuper.PreferenceWraper.ImportProductAttachmentDB = Settings.ImportProductAttachmentDB;
            Setuper.ImportLocations.SourceFileLocationFromDB = Settings.SourceFileLocationFromDB;
            // The database source location is likewise import only, and is cleared for export.
            Setuper.ExportLocations.SourceFileLocationFromDB = string.Empty;

            Setuper.PreferenceWraper.PrioritizeImageFromDB = Settings.PrioritizeImageFromDB;

            Setuper.PreferenceWraper.DifferentiateStorerooms = Settings.DifferentiateStorerooms;

            // The standard VAT rate is looked up by the fixed key "VATRATE_STANDARD". Its
            // per-country rates fill the setuper's DefaultStandardRateMapping before the rate type
            // mapping below is prepared.
            var vatRate = Infrastructure.BusinessCore.GetVatRate("VATRATE_STANDARD");
            PrepareDefaultStandardRateMapping(Setuper.DefaultStandardRateMapping, vatRate.CountryVATRates);

            Setuper.PreferenceWraper.UseAdrKeyCustomer = Settings.UseAdrKeyCustomer;
            Setuper.PreferenceWraper.AdrKeyCustomer = Settings.AdrKeyCustomer;
            Setuper.PreferenceWraper.UseAdrKeySendNews = Settings.UseAdrKeySendNews;
            Setuper.PreferenceWraper.AdrKeySendNews = Settings.AdrKeySendNews;
            Setuper.PreferenceWraper.ImportInvoiceWithCustomer = Settings.ImportInvoiceWithCustomer;
            Setuper.PreferenceWraper.ExportNotRegCustomerToES = Settings.ExportNotRegCustomerToES;
            // The group setting for unregistered customers is stored under the setuper's
            // CustomerGroup name.
            Setuper.PreferenceWraper.CustomerGroup = Settings.GroupForExportNotRegCustomerToES;
            Setuper.PreferenceWraper.IsCustomerGroupViewIncluded = Settings.IsCustomerGroupViewIncluded;
            Setuper.PreferenceWraper.UsingPlusConnector = Settings.UsingPlusConnector;
            Setuper.PreferenceWraper.UsingCreateDateTimeLimit = Settings.UsingCreateDateTimeLimit;
            Setuper.PreferenceWraper.CreateDateTimeLimitOperator = Settings.CreateDateTimeLimitOperator;
            Setuper.PreferenceWraper.CreateDateTimeLimit = Settings.CreateDateTimeLimit;

            Setuper.PreferenceWraper.ImportDataFromFiles = Settings.ImportDataFromFiles;

            // These three import data files are set whatever ImportDataFromFiles holds; that flag
            // is copied separately above.
            Setuper.ImportLocations.SourceFileCustomerData = Settings.DatFileImportCustomer;
            Setuper.ImportLocations.SourceFileOrderData = Settings.DatFileImportOrder;
            Setuper.ImportLocations.SourceFileProductData = Settings.DatFileImportProduct;

            // Each setuper collection is filled by the base PrepareMapping from its matching
            // settings list. LanguagesMapping must be prepared before the default language step
            // below, because that step searches it.
            PrepareMapping(Setuper.FlagsTypesMapping, Settings.FlagsMapping);
            PrepareMapping(Setuper.OwnFieldsMapping, Settings.OwnFieldsMapping);
            PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
            PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
            PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
            PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
            PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
            PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);
            PrepareMapping(Setuper.LanguagesMapping, Settings.LanguagesMapping);
            PrepareMapping(Setuper.StoreMapping, Settings.StoreMapping);

            // Only the first DefaultMapping in the language list is found and changed; any later
            // ones stay as they are.
            DefaultMapping defaultMapping = Setuper.LanguagesMapping.FirstOrDefault(i => i is DefaultMapping) as DefaultMapping;
            if (defaultMapping != null)
            {
                // The external default language code is fixed to "CZ", and the InShop side takes
                // the configured default code.
                defaultMapping.DefaultExternalCode = "CZ";
                defaultMapping.DefaultInShopCode = Settings.LanguageDefaultCode;
            }
            else
            {
                // When the list has no default entry, one is added with the same two codes the
                // other branch assigns, so the list ends with a default entry either way.
                var defLanguageMap = new DefaultMapping(Settings.LanguageDefaultCode, "CZ");
                Setuper.LanguagesMapping.Add(defLanguageMap);
            }

            // Schema values are loaded from the database for each transfer object, through the
            // inherited ExportSchemaSetuper.
            foreach (ObjectOfTransferPropertyRules rules in Setuper.TransferRulesSetting.Objects)
            {
                this.ExportSchemaSetuper.LoadSchemaValuesFromDb(rules);
            }

            ValidResult vResult = Setuper.Valid();
            // An invalid result skips Save, so nothing is written for a configuration that failed
            // validation.
            if (vResult.IsValid)
                Setuper.Save();
            return vResult;
        }

        /// <summary>
        /// Copies only the SQL connection and e-shop identity settings, so the connection can be
        /// tested without generating the whole configuration. These values stay on the setuper
        /// afterwards, and GenerateConfig overwrites them with the same settings.
        /// </summary>
        public override bool IsConnected()
        {
            Setuper.SQLServerName = Settings.SQLServerName;
            Setuper.SQLInstanceName = Settings.SQLInstanceName;
            Setuper.SQLLocalAtribute = Settings.SQLLocalAtribute;
            Setuper.SQLAuthorization = Settings.SQLAuthorization;
            Setuper.SQLID = Settings.SQLID;
            Setuper.SQLPassword = Settings.SQLPassword;
            Setuper.SQLDB = Settings.SQLDB;
            Setuper.eShopGUID = Settings.eShopGUID;
            Setuper.eShopName = Settings.eShopName;

            return Setuper.IsConnected();
        }

        /// <summary>
        /// The convertor receives the business core and this manager, which gives it access to
        /// Settings and Setuper.
        /// </summary>
        protected override DataConnectorConvertor GetConvertor()
        {
            return new MoneySxConnectorConvertor(this.Infrastructure.BusinessCore, this);
        }

        /// <summary>
        /// Reads the configuration from the setuper's ConfigurationPath each time it is called,
        /// passes null as the second argument, and uses the data store that getDataStore returns.
        /// </summary>
        public override Quaretix.InShop.DataConnectors.DataConnector CreateDataConnector()
        {
            return new MoneySxConnector(ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
        }
    }
}
