/*
 * Manages the Pohoda data connector for the designer: it loads the connector's settings, deploys a
 * PohodaSetuper and points the import and export schema paths at files under the application's
 * exchangeclient folder. GenerateConfig copies the settings into the setuper and its
 * PreferenceWraper, prepares folders for a warehouse subdirectory, fills the value mappings, and
 * runs the setuper's validation together with the language and price list checks. It saves the
 * setuper only when all of these pass. IsConnected copies just the connection values before asking
 * the setuper to connect. CreateDataConnector builds the PohodaConnector from the configuration
 * file at the setuper's ConfigurationPath, and GetConvertor builds a PohodaConnectorConvertor
 * around this manager.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataTransfer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Modules;
using Quaretix.InShop.MoneyConnectors;
using Quaretix.InShop.PohodaConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Pohoda
{
  /// <summary>
  /// Třída která spravuje datové konektory Pohody.
  /// Poskutuje uživetelské rozhraní pro routery(planovač exportu) nebo exchanery(prohlížeč csv souboru )
  /// </summary>
  public class PohodaConnectorManager : DataConnectorManager
  {
    /// <summary>
    /// Backing field for Settings; it stays null until InitPohodaConnectorManager runs from the
    /// constructor, so the members below rely on that call having completed.
    /// </summary>
    private PohodaConnectorManagerSettings _settings = null;
    /// <summary>
    /// Backing field for Setuper, filled by DataConnectorDeployer.Deploy during initialization and
    /// read by GenerateConfig, IsConnected and CreateDataConnector.
    /// </summary>
    private PohodaSetuper _setuper = null;
    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="infrastructure"></param>
    /// <param name="ScheduleWarehouseSubdir"></param>
    public PohodaConnectorManager(DesignerInfrastructure infrastructure, string ScheduleWarehouseSubdir)
        : base(infrastructure, ScheduleWarehouseSubdir)
    {
      // Runs after the base constructor, so Infrastructure is already available for building the
      // schema paths. Because the method is public, calling it again replaces both Settings and
      // Setuper with fresh instances.
      InitPohodaConnectorManager(ScheduleWarehouseSubdir);

    }
    /// <summary>
    /// Inicializace 
    /// </summary>
    /// <param name="ScheduleWarehouseSubdir"></param>
    public void InitPohodaConnectorManager(string ScheduleWarehouseSubdir)
    {
      // A new settings object is created and reloaded on every initialization. It must be loaded
      // before the stylesheet fallback below, which reads StylesheetLocation.
      Settings = new PohodaConnectorManagerSettings();
      Settings.Reload();

      //Nastavení mapování defaultních scxhemat pro exporty/importy
      Setuper = DataConnectorDeployer.Deploy<PohodaSetuper>(typeof(PohodaConnector), ScheduleWarehouseSubdir);

      // An empty stored stylesheet location falls back to the export stylesheet location of the
      // setuper just deployed, so later code always has a path to copy.
      if (string.IsNullOrEmpty(this.Settings.StylesheetLocation))
        this.Settings.StylesheetLocation = Setuper.ExportLocations.StylesheetLocation;

      // cesty ke schématům do DesignerPaths
      CatalogueImportSchemaPath = System.IO.Path.Combine(
          System.IO.Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_pohoda.xml");

      // Like the catalogue path above, each schema path is ApplicationRoot combined with
      // exchangeclient and a fixed file name; for a root R the orders import schema becomes
      // R\exchangeclient\orders_pohoda.xml.
      OrdersImportSchemaPath = System.IO.Path.Combine(
          System.IO.Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_pohoda.xml");

      CustomerImportSchemaPath = System.IO.Path.Combine(
          System.IO.Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_pohoda.xml");

      CustomerExportSchemaPath = System.IO.Path.Combine(
        System.IO.Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_pohoda_export.xml");

      OrdersExportSchemaPath = System.IO.Path.Combine(
        System.IO.Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_pohoda_export.xml");
    }

    /// <summary>
    /// Rozhraní konektoru, které je možnost připojit se do pluginu. Definice hodnot co se dá změnit.
    /// </summary>
    public PohodaConnectorManagerSettings Settings
    {
      get
      {
        return _settings;
      }
      set
      {
        _settings = value;
      }
    }

    /// <summary>
    /// Rozhraní konektoru, které dokáže vytvořit potřebné datové struktury a závislosti. "Instalátor" konektoru.
    /// </summary>
    public PohodaSetuper Setuper
    {
      get
      {
        return _setuper;
      }
      // The setter is private, so only initialization can swap the setuper, while Settings can be
      // replaced from outside and is read afresh by each GenerateConfig call.
      private set
      {
        _setuper = value;
      }
    }

    /// <summary>
    /// Obsah metody, která vytvoří defaultní složky konektoru a do nich si nachystá schémata.
    /// </summary>
    /// <returns></returns>
    public override ValidResult GenerateConfig()
    {
      // nastavení rozhraní připojeného do pluginu
      Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
      // The connection and base preference values copied here are the same ones IsConnected
      // copies, so both methods hand the setuper identical login and data file details.
      Setuper.PreferenceWraper.ExternalHomeCurrency = Settings.HomeCurrency;
      Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
      Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;
      Setuper.AppPath = Settings.AppPath;
      Setuper.User = Settings.User;
      Setuper.Password = Settings.Password;
      Setuper.DataFile = Settings.DataFile;
      Setuper.PreferenceWraper.ESInstalledLanguageVersion = Settings.ESInstalledLanguageVersion;

      // pokud uživatel není v pluginu pro exchangery - export Pohody se sám nevytvoří nalezneme si kam se schémata build do dll (batch.xsd - podle toho lze nalzét)
      if (!string.IsNullOrEmpty(Settings.ConnectorAppFolder))
      {
        // Example: with ConnectorAppFolder X and WarehouseSubdir W, the folder X\W is created and
        // the schema locations are prepared there instead of in X.
        string appFolder = Settings.ConnectorAppFolder;
        if (!string.IsNullOrEmpty(WarehouseSubdir))
        {
          // Je konektor v místě fyzického skladu - tak schamata pro exporty vše copírují do této složky místa fyzického skladu
          appFolder = DataConnectorDeployer.CreateFolder(System.IO.Path.Combine(appFolder, WarehouseSubdir));
        }

        // Runs only when a connector app folder is configured; otherwise the setuper keeps the
        // locations it had after deployment.
        DataConnectorDeployer.PrepareLocations(Setuper, appFolder);
      }

      // Složka se souborem house, kde se uloží nastavení konektoru. Vše se nastavuje při vytváření exportního konektoru přes plugin exchangery.
      Setuper.ImportLocations.SourceFileLocation = Settings.ImportSourceFileLocation;

      // When a warehouse subdirectory is in use and the stylesheet folder is still the default one
      // for PohodaConnector, the setuper's own stylesheet locations are left untouched. In every
      // other case the setting overrides both the import and the export stylesheet location.
      if (!string.IsNullOrEmpty(WarehouseSubdir) && DataConnectorDeployer.IsStylesheetFolderDefault(typeof(PohodaConnector), Settings.StylesheetLocation))
      {
        // nic nedělej cesty jsou již nastaveny v DataConnectorDeployer
      }
      else
      {
        Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
        Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;
      }

      // DATA Settings
      // zvolení názvu zboží 
      Setuper.PreferenceWraper.NameFrom = Settings.NameFrom;

      // zvolení popisu zboží
      Setuper.PreferenceWraper.DescriptionFrom = Settings.DescriptionFrom;

      // rozšířený popis
      Setuper.PreferenceWraper.EnhancedDescriptionFrom = Settings.EnhancedDescriptionFrom;

      // exportovat šarži jako samostatné zboží
      Setuper.PreferenceWraper.UseBatchAsProduct = Settings.UseBatchAsProduct;
      // Copied alongside UseBatchAsProduct; the setuper receives both values regardless of whether
      // batches are exported as products.
      Setuper.PreferenceWraper.BatchProductType = Settings.BatchProductType;

      // nastavení UseCountMinusReceivedOrders
      Setuper.PreferenceWraper.UseCountMinusReceivedOrders = Settings.UseCountMinusReceivedOrders;

      // nastavení UseCountMinusReservation
      Setuper.PreferenceWraper.UseCountMinusReservation = Settings.UseCountMinusReservation;

      // Skladově nezáporný
      Setuper.PreferenceWraper.UseNotNegativeCount = Settings.UseNotNegativeCount;

      //zvolení cat. čísla
      Setuper.PreferenceWraper.CatalogueNumberFrom = Settings.CatalogueNumberFrom;

      // Identifikační číslo ICO
      Setuper.PreferenceWraper.Ico = Settings.Ico;

      // rok pro export
      Setuper.PreferenceWraper.Year = Settings.Year;

      Setuper.PreferenceWraper.ProductParameterAsSelectable = Settings.ProductParameterAsSelectable;

      // Packing, postage and payment each get an "as order item" flag here, a text just below and
      // a VAT rate further down, all copied one to one from Settings.
      Setuper.PreferenceWraper.ImportIndividualPrice = Settings.ImportIndividualPrice;
      Setuper.PreferenceWraper.PackingAsOrderItem = Settings.PackingAsOrderItem;
      Setuper.PreferenceWraper.PostageAsOrderItem = Settings.PostageAsOrderItem;
      Setuper.PreferenceWraper.PaymentAsOrderItem = Settings.PaymentAsOrderItem;

      Setuper.PreferenceWraper.PackingAsOrderItemText = Settings.PackingAsOrderItemText;
      Setuper.PreferenceWraper.PostageAsOrderItemText = Settings.PostageAsOrderItemText;
      Setuper.PreferenceWraper.PaymentAsOrderItemText = Settings.PaymentAsOrderItemText;

      Setuper.PreferenceWraper.UsePriceWithVat = Settings.UsePriceWithVat;
      Setuper.PreferenceWraper.UseChargesWithVat = Settings.UseChargesWithVat;
      Setuper.PreferenceWraper.OrderDateTimeIgnoreTo = Settings.OrderDateTimeIgnoreTo;

      // nastavení pro objednávky !!!
      Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
      // Together with WithAlreadyExportedOrders these flags are passed straight through; the
      // filtering of orders by them happens inside the setuper, not in this class.
      Setuper.PreferenceWraper.WithOrdersWithoutAddress = Settings.WithOrdersWithoutAddress;
      Setuper.PreferenceWraper.WithOrdersWithoutItems = Settings.WithOrdersWithoutItems;

      Setuper.PreferenceWraper.UseStorageTreeAsLevels = Settings.UseStorageTreeAsLevels;
      
      Setuper.PreferenceWraper.UseTreeAsDepartment = Settings.UseTreeAsDepartment;
      Setuper.PreferenceWraper.UseActionPriceList = Settings.UseActionPriceList;
      Setuper.PreferenceWraper.MeasureUnitNameForSale = Settings.MeasureUnitNameForSale;
      Setuper.PreferenceWraper.MeasureUnitNameForSalePrice = Settings.MeasureUnitNameForSalePrice;
      Setuper.PreferenceWraper.UseSaleAsPreferValue = Settings.UseSaleAsPreferValue;
      Setuper.PreferenceWraper.AddressFromTo = Settings.AddressFromTo;

      Setuper.PreferenceWraper.ProductImportRequestType = Settings.ProductImportRequestType;
      Setuper.PreferenceWraper.ProductImportRequestValue = Settings.ProductImportRequestValue;

      Setuper.PreferenceWraper.SurnameToCompaneyName = Settings.SurnameToCompaneyName;
      Setuper.PreferenceWraper.ParseNameTitles = Settings.ParseNameTitles;
      Setuper.PreferenceWraper.ParseNameTitlesIndependently = Settings.ParseNameTitlesIndependently;
      Setuper.PreferenceWraper.UnregisteredToAddressbook = Settings.UnregisteredToAddressbook;

      Setuper.PreferenceWraper.SettlingExtraPayCodes = Settings.SettlingExtraPayCodes;
      Setuper.PreferenceWraper.AuthorExtraPayCodes = Settings.AuthorExtraPayCodes;
      Setuper.PreferenceWraper.IsExtraPayWithVat = Settings.IsExtraPayWithVat;

      Setuper.PreferenceWraper.PackingAsOrderItemVatRate = Settings.PackingAsOrderItemVatRate;
      Setuper.PreferenceWraper.PostageAsOrderItemVatRate = Settings.PostageAsOrderItemVatRate;
      Setuper.PreferenceWraper.PaymentAsOrderItemVatRate = Settings.PaymentAsOrderItemVatRate;

      Setuper.PreferenceWraper.OrderComment = Settings.OrderComment;
      Setuper.PreferenceWraper.OrderText = Settings.OrderText;

      Setuper.PreferenceWraper.OrderEetFormatString = Settings.OrderEetFormatString;

      Setuper.PreferenceWraper.OrderCurrencyToDefaultCurrency = Settings.OrderCurrencyToDefaultCurrency;

      // Nastaveni importu s tímto předdefinovaným jazykem
      Setuper.PreferenceWraper.ImportWithSelectedLanguague = Settings.ImportWithSelectedLanguague;
      Setuper.PreferenceWraper.ImportWithSelectedLanguagueID = Settings.ImportWithSelectedLanguagueID;

      Setuper.PreferenceWraper.ImportDataFromFiles = Settings.ImportDataFromFiles;

      // The customer, order and product data file paths go to ImportLocations rather than
      // PreferenceWraper, next to the source file location set earlier.
      Setuper.ImportLocations.SourceFileCustomerData = Settings.DatFileImportCustomer;
      Setuper.ImportLocations.SourceFileOrderData = Settings.DatFileImportOrder;
      Setuper.ImportLocations.SourceFileProductData = Settings.DatFileImportProduct;

      Setuper.PreferenceWraper.JoinDifferentStore = Settings.JoinDifferentStore;

      Setuper.PreferenceWraper.ExportCarrierToEs = Settings.ExportCarrierToEs;
      Setuper.PreferenceWraper.ExportVolumeDiscount = Settings.ExportVolumeDiscount;
      Setuper.PreferenceWraper.ExportBonusDiscount = Settings.ExportBonusDiscount;

      Setuper.PreferenceWraper.ImportProductInNotMapStoreroom = Settings.ImportProductInNotMapStoreroom;

      Setuper.PreferenceWraper.ImportSettlingExtraPay = Settings.ImportSettlingExtraPay;
      // The flag is cleared in Settings only after it has been copied, so the setuper keeps the
      // value for this run, while the next GenerateConfig call copies false unless the flag is set
      // again first.
      Settings.ImportDataFromFiles = false;

      Setuper.PreferenceWraper.IsUserFilterForCustomersUsed = Settings.IsUserFilterForCustomersUsed;
      Setuper.PreferenceWraper.UserFilterNameForCustomers = Settings.UserFilterNameForCustomers;


      // mapování na InShop - obecnou rutinou
      PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
      // Each mapping list in Settings is turned by the shared PrepareMapping routine into the
      // matching setuper mapping, in the same way as the VAT rate mapping on the previous line.
      PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
      PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
      PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
      PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
      PrepareMapping(Setuper.StoreMapping, Settings.StoreMapping);
      PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);

      // After the mappings are set, every object rule in the transfer rule settings gets its
      // schema values loaded from the database.
      foreach (var objectRule in Setuper.TransferRulesSetting.Objects)
        ExportSchemaSetuper.LoadSchemaValuesFromDb(objectRule);

      // The setuper's own validation creates the result object; the two private checks below
      // append their messages to the same object, so IsValid reflects all three.
      ValidResult vr = Setuper.Valid();

      // Adds an error when the predefined import language is not among the active profile's
      // languages.
      ValidateSelectedLanguague(vr);
      ValidatePriceLists(vr);

      // tady je to vlastně nastaveni do souboru house...
      if (vr.IsValid)
        Setuper.Save();

      // The result is returned whether or not saving happened, so the caller sees every collected
      // message. Settings already copied into the setuper stay in memory even when nothing was
      // saved.
      return vr;
    }

    private void ValidateSelectedLanguague(ValidResult validResult)
    {
      // The check runs only when importing with a selected language is enabled and an ID is
      // chosen; -1 skips it entirely.
      if (this.Settings.ImportWithSelectedLanguague && this.Settings.ImportWithSelectedLanguagueID != -1)
      {
        // Each item of the profile's ProfileLanguages collection is a business object whose
        // Language value carries the IDLanguage compared below.
        BasicCollection langCol = this.Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages") as BasicCollection;
        bool isInSet = false;
        // Linear scan that stops at the first language whose ID equals the selected one.
        for (int i = 0; i <= langCol.Count - 1; i++)
        {
          if (this.Settings.ImportWithSelectedLanguagueID == ((langCol[i] as BaseBusinessObject).GetValue("Language") as Language).IDLanguage)
          {
            isInSet = true;
            break;
          }
        }
        if (!isInSet)
        {
          // The message is added only when a result object was passed in; with null the failed
          // check has no effect.
          if (validResult != null)
          {
            validResult.Add("Není správně nastaven předdefinovaný jazyk.");
          }
        }
      }
    }

    private void ValidatePriceLists(ValidResult validResult)
    {
      // Each mapping text is parsed into an InShop code and an external code, and only external
      // codes holding several Pohoda price lists are checked.
      if (this.Settings.PriceListMapping != null)
      {
        foreach (string mappingText in this.Settings.PriceListMapping)
        {
          Mapping m = ParseMapping(mappingText);
          if (!string.IsNullOrEmpty(m.ExternalCode))
          {
            if (m.ExternalCode.IndexOf(UIMappingHelper.MULTIPLE_MAPPING_SEPARATOR) != -1)
            {
              // Example: external code A(s)CZK(m)B(s)CZK, where (m) is the multiple and (s) the
              // suffix separator, splits into A(s)CZK and B(s)CZK. Both parts are well formed, but
              // CZK appears twice, so a duplicate currency message is added for this InShop price
              // list.
              string[] priceListPairs = m.ExternalCode.Split(new string[] { UIMappingHelper.MULTIPLE_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
              // Both dictionaries serve as sets (key and value are equal) and are recreated for
              // each mapping text, so duplicates are detected only within one InShop price list.
              Dictionary<string, string> pricelistDic = new Dictionary<string, string>();
              Dictionary<string, string> currencyDic = new Dictionary<string, string>();
              foreach (var pair in priceListPairs)
              {
                string[] pricelistToCurrencyPair = pair.Split(new string[] { UIMappingHelper.SUFFIX_MAPPING_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
                // Empty pieces are removed by the split, so a part like A(s) yields one element
                // and a part with two suffix separators yields three; both count as wrongly
                // formatted.
                if (pricelistToCurrencyPair.Length != 2)
                {
                  validResult.Add(string.Format("Ceník \"{0}\" má mapování ve šptaném formátu.", m.InShopCode));
                }
                else
                {
                  if (pricelistDic.ContainsKey(pricelistToCurrencyPair[0]))
                    validResult.Add(string.Format("Pro ceník \"{0}\" je vícekrát mapován ceník pohody \"{1}\".", m.InShopCode, pricelistToCurrencyPair[0]));
                  else
                    pricelistDic.Add(pricelistToCurrencyPair[0], pricelistToCurrencyPair[0]);

                  if (currencyDic.ContainsKey(pricelistToCurrencyPair[1]))
                    validResult.Add(string.Format("Pro ceník \"{0}\" je vícekrát mapována měna \"{1}\".", m.InShopCode, pricelistToCurrencyPair[1]));
                  else
                    currencyDic.Add(pricelistToCurrencyPair[1], pricelistToCurrencyPair[1]);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Pro konektory používané routerem z připojení do pluginu.
    /// </summary>
    /// <returns></returns>
    public override bool IsConnected()
    {
      // Only the connection values plus ICO and year are refreshed here; the remaining preferences
      // keep whatever the last GenerateConfig or deployment left in the setuper.
      Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
      Setuper.PreferenceWraper.ExternalHomeCurrency = Settings.HomeCurrency;
      Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
      Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;
      Setuper.AppPath = Settings.AppPath;
      Setuper.User = Settings.User;
      Setuper.Password = Settings.Password;
      Setuper.DataFile = Settings.DataFile;
      Setuper.PreferenceWraper.Ico = Settings.Ico;
      Setuper.PreferenceWraper.Year = Settings.Year;
      // The answer comes from the setuper's own connection attempt using the values just copied.
      return Setuper.IsConnected();
    }

    /// <summary>
    /// Tovární metoda
    /// </summary>
    /// <returns></returns>
    protected override DataConnectorConvertor GetConvertor()
    {
      // The convertor receives the business core and this manager, so it can read the manager's
      // settings and setuper.
      return new PohodaConnectorConvertor(
         this.Infrastructure.BusinessCore,
         this
         );
    }

    public override Quaretix.InShop.DataConnectors.DataConnector CreateDataConnector()
    {
      // The connector is built from the configuration file at the setuper's ConfigurationPath, so
      // it reflects what the last successful GenerateConfig saved, with the data store supplied by
      // getDataStore.
      return new PohodaConnector(ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
    }
  }
}
