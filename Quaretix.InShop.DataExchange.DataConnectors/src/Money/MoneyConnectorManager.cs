/*
 * Bridges the stored connector settings to a deployed setuper object that writes the connector
 * configuration. The constructor first reloads the settings. It then deploys the setuper into the
 * schedule subfolder and fixes the paths of five exchange schema files. GenerateConfig copies
 * nearly every setting, the five code mappings and the file locations onto the setuper, then loads
 * schema values into each transfer rule and validates. It saves only when validation passes.
 * IsConnected copies a smaller subset and only asks the setuper whether the connection works.
 * MoneyConnectorManagerSettings holds the values as user-scoped entries kept through a SQL
 * settings provider under one group name.
 */
using System;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using System.IO;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.MoneyConnectors;

namespace Quaretix.InShop.DataExchange.DataConnectors.Money
{
	/// <summary>
	/// Settings and Setuper are created once in the constructor and reused by every later call.
	/// Values copied onto Setuper by one call therefore stay there for the next, whether that is
	/// GenerateConfig or IsConnected.
	/// </summary>
	public class MoneyConnectorManager : DataConnectorManager
	{
		/// <summary>
		/// Backing fields of Settings and Setuper; both are assigned only in the constructor
		/// through the private setters.
		/// </summary>
		private MoneyConnectorManagerSettings _settings;

		private MoneySetuper _setuper;

		public MoneyConnectorManager(DesignerInfrastructure infrastructure, string ScheduleWarehouseSubdir)
			: base(infrastructure, ScheduleWarehouseSubdir)
		{			
			// Reload pulls the stored values through the settings provider before anything reads
			// them. The first GenerateConfig therefore works with saved values rather than
			// attribute defaults.
			Settings = new MoneyConnectorManagerSettings();
			Settings.Reload();
			// The setuper is deployed for the MoneyConnector type into the same schedule subfolder
			// the base class receives. Its export template location is later used for the log file
			// path.
			this.Setuper = DataConnectorDeployer.Deploy<MoneySetuper>(typeof(MoneyConnector), ScheduleWarehouseSubdir);

			// All five schema files sit in the exchangeclient folder under the application root.
			// For a root R, the catalogue import schema is R\exchangeclient\catalogue_money.xml.
			// Import has catalogue, orders and customer schemas; export has customer and orders.
			CatalogueImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_money.xml");
			OrdersImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money.xml");
			CustomerImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money.xml");
			CustomerExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money_export.xml");
			OrdersExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money_export.xml");
		}

		/// <summary>
		/// Public to read, but replaceable only inside this class. Callers edit values on the same
		/// instance the manager copies from.
		/// </summary>
		public MoneyConnectorManagerSettings Settings
		{
			get { return _settings; }

			private set { _settings = value; }
		}

		public MoneySetuper Setuper
		{
			get { return _setuper; }

			private set { _setuper = value; }
		}

		/// <summary>
		/// Builds the connector configuration from the current settings and returns the validation
		/// result. When the result is invalid nothing is saved, but the setuper keeps all the
		/// values copied during this call.
		/// </summary>
		public override ValidResult GenerateConfig()
		{
			Setuper.IsLogServiceEnable = this.Settings.LogServiceEnable;
			// The log file always lives in the export template folder, whatever the settings hold;
			// only the switch that enables logging comes from settings.
			Setuper.MoneyLogFile = Path.Combine(Setuper.ExportLocations.TemplateLocation, "MoneyLog.txt");
			Setuper.Agenda = this.Settings.MoneyAgend;
			Setuper.Password = this.Settings.Password;
			Setuper.Year = this.Settings.MoneyYear;

			Setuper.MoneyIShopID = this.Settings.MoneyIShopID;
			Setuper.AppPath = this.Settings.MoneyAppPath;
			// Either flag turns accounting-year handling on. UseAccountingYear false with
			// UseAccountingYearFromMoney true still gives true; only both false gives false.
			Setuper.PreferenceWraper.UseAccountingYear = this.Settings.UseAccountingYear || this.Settings.UseAccountingYearFromMoney;
			Setuper.PreferenceWraper.UsePriceWithVat = this.Settings.UsePriceWithVat;
			Setuper.PreferenceWraper.OrderStateExportDisable = this.Settings.OrderStateExportDisable;
			Setuper.PreferenceWraper.AccountingYearFrom = this.Settings.AccountingYearFrom;
			Setuper.PreferenceWraper.AccountingYearTo = this.Settings.AccountingYearTo;
			Setuper.PreferenceWraper.ExternalHomeCurrency = this.Settings.HomeCurrency;
			Setuper.PreferenceWraper.NewLevelParentLevel = this.Settings.Level;
			Setuper.PreferenceWraper.NewLevelParentLevelType = this.Settings.LevelType;
			Setuper.PreferenceWraper.OrderDescription = this.Settings.OrderDescription;
			Setuper.PreferenceWraper.ProductParameterAsSelectable = this.Settings.ProductParameterAsSelectable;
			Setuper.PreferenceWraper.SetDeliveryAddressInOrder = this.Settings.SetDeliveryAddressInOrder;
			// One stylesheet location from settings is shared by import and export.
			Setuper.ImportLocations.StylesheetLocation = this.Settings.StylesheetLocation;
			Setuper.ExportLocations.StylesheetLocation = this.Settings.StylesheetLocation;
			Setuper.PreferenceWraper.LevelsOrdering = this.Settings.LevelsOrdering;
			Setuper.PreferenceWraper.IsDeliveryAddressAsItem = this.Settings.IsDeliveryAddressAsItem;
			Setuper.PreferenceWraper.DeliveryAddressItemDescription = this.Settings.DeliveryAddressItemDescription;
			Setuper.PreferenceWraper.ImportWithSelectedLanguague = this.Settings.ImportWithSelectedLanguague;
			Setuper.PreferenceWraper.ImportWithSelectedLanguagueID = this.Settings.ImportWithSelectedLanguagueID;
			Setuper.PreferenceWraper.UseRealStateStockStage = this.Settings.UseRealStateStockStage;
            Setuper.PreferenceWraper.UseCountPlusOrders = this.Settings.UseCountPlusOrders;
            Setuper.PreferenceWraper.UseCountMinusReservation = this.Settings.UseCountMinusReservation;
            Setuper.PreferenceWraper.UseNotNegativeCount = this.Settings.UseNotNegativeCount;
			Setuper.PreferenceWraper.CustomerMoneyCategory = this.Settings.CustomerMoneyCategory;
			Setuper.PreferenceWraper.UseDiscountAsAction = this.Settings.UseDiscountAsAction;
			Setuper.PreferenceWraper.UseTreeAsDepartment = this.Settings.UseTreeAsDepartment;
			Setuper.PreferenceWraper.UseCatNumfromPLU = this.Settings.UseCatNumfromPLU;

			Setuper.PreferenceWraper.ItemsInSetAsItemsInOrder = this.Settings.ItemsInSetAsItemsInOrder;

			Setuper.PreferenceWraper.DefaultAmountInStore = Settings.DefaultAmountInStore;
			Setuper.PreferenceWraper.OrderDescriptionFrom = Settings.OrderDescriptionFrom;

			Setuper.PreferenceWraper.ImportDataFromFiles = Settings.ImportDataFromFiles;
			Setuper.ImportLocations.SourceFileCustomerData = this.Settings.DatFileImportCustomer;
			Setuper.ImportLocations.SourceFileOrderData = this.Settings.DatFileImportOrder;
			Setuper.ImportLocations.SourceFileProductData = this.Settings.DatFileImportProduct;
			// The file-import switch is one-shot. Its value and the three source file names go to
			// the setuper first, and then the setting is cleared. The next GenerateConfig passes
			// false unless the switch is set again.
			Settings.ImportDataFromFiles = false;

			Setuper.PreferenceWraper.ExportVolumeDiscount = Settings.ExportVolumeDiscount;
			Setuper.PreferenceWraper.ExportBonusDiscount = Settings.ExportBonusDiscount;
			Setuper.PreferenceWraper.ImportProductInNotMapStoreroom = Settings.ImportProductInNotMapStoreroom;
			Setuper.PreferenceWraper.UseEuOss = Settings.UseEuOss;
			Setuper.PreferenceWraper.ExportVarSymbol = Settings.ExportVarSymbol;

			// Five code tables (VAT rates, price lists, currencies, countries, payment types) are
			// handed to PrepareMapping, each setuper mapping paired with its settings counterpart.
			PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
			PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
			PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
			PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
			PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
			// Import and export use the same data folder and the same DLL folder from settings.
			Setuper.ImportLocations.DataLocation = Settings.DataPath;
			Setuper.ImportLocations.DllFileLocation = Settings.DllPath;
			Setuper.ExportLocations.DataLocation = Settings.DataPath;
			Setuper.ExportLocations.DllFileLocation = Settings.DllPath;
			Setuper.PreferenceWraper.DefaultMoneyPriceList = Settings.DefaultMoneyPriceList;
			// Export target and import source locations are separate settings, unlike the shared
			// data and DLL folders above.
			Setuper.ExportLocations.TargetDataLocation = Settings.TargetDataLocation;
			Setuper.ImportLocations.SourceDataLocation = Settings.SourceDataLocation;
			Setuper.ImportLocations.SourceFileLocation = Settings.SourceFileLocation;
			Setuper.PreferenceWraper.MoneyUsingZip = Settings.MoneyUsingZip;
			// This ID is taken from the running business core's import end price list, not from
			// the settings.
			Setuper.PreferenceWraper.ImportEndPriceListUID = Infrastructure.BusinessCore.ImportEndPriceList.UniqueID;

			ValidResult valid;
			// Schema values from the database are loaded into every transfer rule object before
			// validation, so both Valid and Save see them.
			foreach (ObjectOfTransferPropertyRules objectRule in Setuper.TransferRulesSetting.Objects)
			{
				ExportSchemaSetuper.LoadSchemaValuesFromDb(objectRule);
			}

			// Setuper.Valid collects its own errors first, and the language check then appends to
			// the same result. IsValid is tested only after both, so a bad language setting alone
			// is enough to block Save.
			valid = Setuper.Valid();
			ValidateSelectedLanguague(valid);
			if (valid.IsValid) Setuper.Save();
			return valid;
		}

		/// <summary>
		/// Adds an error to validResult when a predefined import language is chosen but is not
		/// among the active profile's languages. No check is done when the option is off or when
		/// the ID is -1. With a null validResult the search still runs, but nothing is added.
		/// </summary>
		private void ValidateSelectedLanguague(ValidResult validResult)
		{
			//error kdyz je zaskrtnuto IMPORTZBOZiMNS a nenalezli jsme zadny checked profil
			if(this.Settings.ImportWithSelectedLanguague == true && this.Settings.ImportWithSelectedLanguagueID != -1)
			{
				// The active profile's ProfileLanguages collection holds business objects whose
				// Language value carries the IDLanguage compared below.
				BasicCollection choosenLanguages = (BasicCollection)this.Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages");

				bool anyLanguageChecked = false;
				// Stops at the first match. With an empty collection the loop does not run, so the
				// flag stays false and the error is added. ID 3 against profile languages 1 and 2
				// also ends with the error.
				for(int i = 0; i <= choosenLanguages.Count - 1; i++)
				{
					if(Settings.ImportWithSelectedLanguagueID == ((choosenLanguages[i] as BaseBusinessObject).GetValue("Language") as Language).IDLanguage)
					{
						anyLanguageChecked = true;
						break;
					}
				}

				if((anyLanguageChecked != true) && (validResult != null))
				{
					validResult.Add("Není správně nastaven předdefinovaný jazyk.");
				}
			}
		}

		/// <summary>
		/// Copies the login values and most preference values onto the setuper, then asks it
		/// whether the connection works. Unlike GenerateConfig, it sets no mappings, data or DLL
		/// locations, file-import settings, shop ID or language options. It also neither validates
		/// nor saves.
		/// </summary>
		public override bool IsConnected()
		{
			Setuper.IsLogServiceEnable = this.Settings.LogServiceEnable;
			Setuper.MoneyLogFile = Path.Combine(Setuper.ExportLocations.TemplateLocation, "MoneyLog.txt");
			Setuper.Agenda = this.Settings.MoneyAgend;
			Setuper.Password = this.Settings.Password;
			Setuper.Year = this.Settings.MoneyYear;

			Setuper.AppPath = this.Settings.MoneyAppPath;
			// Same OR of the two accounting-year flags as in GenerateConfig, so both methods give
			// the setuper the same value.
			Setuper.PreferenceWraper.UseAccountingYear = this.Settings.UseAccountingYear || this.Settings.UseAccountingYearFromMoney;
			Setuper.PreferenceWraper.UsePriceWithVat = this.Settings.UsePriceWithVat;
			Setuper.PreferenceWraper.AccountingYearFrom = this.Settings.AccountingYearFrom;
			Setuper.PreferenceWraper.AccountingYearTo = this.Settings.AccountingYearTo;
			Setuper.PreferenceWraper.ExternalHomeCurrency = this.Settings.HomeCurrency;
			Setuper.PreferenceWraper.NewLevelParentLevel = this.Settings.Level;
			Setuper.PreferenceWraper.NewLevelParentLevelType = this.Settings.LevelType;
			Setuper.PreferenceWraper.OrderDescription = this.Settings.OrderDescription;
			Setuper.PreferenceWraper.ProductParameterAsSelectable = this.Settings.ProductParameterAsSelectable;
			Setuper.PreferenceWraper.SetDeliveryAddressInOrder = this.Settings.SetDeliveryAddressInOrder;
			Setuper.ImportLocations.StylesheetLocation = this.Settings.StylesheetLocation;
			Setuper.ExportLocations.StylesheetLocation = this.Settings.StylesheetLocation;
			Setuper.PreferenceWraper.LevelsOrdering = this.Settings.LevelsOrdering;
			Setuper.PreferenceWraper.IsDeliveryAddressAsItem = this.Settings.IsDeliveryAddressAsItem;
			Setuper.PreferenceWraper.DeliveryAddressItemDescription = this.Settings.DeliveryAddressItemDescription;
			Setuper.PreferenceWraper.UseRealStateStockStage = this.Settings.UseRealStateStockStage;
            Setuper.PreferenceWraper.UseCountPlusOrders = this.Settings.UseCountPlusOrders;
            Setuper.PreferenceWraper.UseCountMinusReservation = this.Settings.UseCountMinusReservation;
            Setuper.PreferenceWraper.UseNotNegativeCount = this.Settings.UseNotNegativeCount;
			Setuper.PreferenceWraper.CustomerMoneyCategory = this.Settings.CustomerMoneyCategory;
			Setuper.PreferenceWraper.UseDiscountAsAction = this.Settings.UseDiscountAsAction;
			Setuper.PreferenceWraper.UseCatNumfromPLU = this.Settings.UseCatNumfromPLU;

			Setuper.PreferenceWraper.ItemsInSetAsItemsInOrder = this.Settings.ItemsInSetAsItemsInOrder;

			Setuper.PreferenceWraper.DefaultAmountInStore = Settings.DefaultAmountInStore;
			Setuper.PreferenceWraper.OrderDescriptionFrom = Settings.OrderDescriptionFrom;

			return Setuper.IsConnected();
		}

		/// <summary>
		/// Returns a new convertor bound to this manager on each call.
		/// </summary>
		protected override DataConnectorConvertor GetConvertor()
		{
			return new MoneyConnectorConvertor(Infrastructure.BusinessCore, this);
		}

		/// <summary>
		/// Exposes the same Settings instance through the base settings type.
		/// </summary>
		public override DataConnectorSettings ConnectorSettings
		{
			get { return Settings; }
		}

		/// <summary>
		/// Does not call GenerateConfig first; it reads the configuration file at
		/// Setuper.ConfigurationPath in whatever state it was last left. The second constructor
		/// argument is passed as null.
		/// </summary>
		public override DataConnector CreateDataConnector()
		{
			return new MoneyConnector(ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
		}
	}

	/// <summary>
	/// Values are read and written through SqlSettingsProvider. The group name in this attribute is
	/// the same string as the SettingsGroupName constant below.
	/// </summary>
	[global::System.Configuration.SettingsProvider(typeof(global::Quaretix.inShop.DatabaseLayer.DBEngine.SqlSettingsProvider))]
	[global::System.Configuration.SettingsGroupName("Modules.EconomicsSystems.MoneyConnectorModule")]
	public class MoneyConnectorManagerSettings : DataConnectorSettings
	{
		public const string SettingsGroupName = "Modules.EconomicsSystems.MoneyConnectorModule";

		/// <summary>
		/// Each property maps to an indexer entry of the same name and is user-scoped. When no
		/// stored value exists, it takes the attribute's default text converted to the property
		/// type. Getters cast the stored object straight to that type.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string OrderDescription
		{
			get
			{
				return ((string)(this["OrderDescription"]));
			}
			set
			{
				this["OrderDescription"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool UseAccountingYear
		{
			get
			{
				return ((bool)(this["UseAccountingYear"]));
			}
			set
			{
				this["UseAccountingYear"] = value;
			}
		}
		
		/// <summary>
		/// Kept as a separate entry from UseAccountingYear, but the manager here uses the two only
		/// combined with OR.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool UseAccountingYearFromMoney
		{
			get
			{
				return ((bool)(this["UseAccountingYearFromMoney"]));
			}
			set
			{
				this["UseAccountingYearFromMoney"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool UsePriceWithVat
		{
			get
			{
				return ((bool)(this["UsePriceWithVat"]));
			}
			set
			{
				this["UsePriceWithVat"] = value;
			}
		}

		/// <summary>
		/// AccountingYearFrom and AccountingYearTo are the only properties here without a default
		/// value attribute.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		public DateTime AccountingYearFrom
		{
			get
			{
				return ((DateTime)(this["AccountingYearFrom"]));
			}
			set
			{
				this["AccountingYearFrom"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		public DateTime AccountingYearTo
		{
			get
			{
				return ((DateTime)(this["AccountingYearTo"]));
			}
			set
			{
				this["AccountingYearTo"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string MoneyAppPath
		{
			get
			{
				return ((string)(this["MoneyAppPath"]));
			}
			set
			{
				this["MoneyAppPath"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string MoneyAgend
		{
			get
			{
				return ((string)(this["MoneyAgend"]));
			}
			set
			{
				this["MoneyAgend"] = value;
			}
		}

		/// <summary>
		/// Integer defaulting to 0. GenerateConfig copies it onto the setuper; IsConnected does
		/// not.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int MoneyIShopID
		{
			get
			{
				return ((int)(this["MoneyIShopID"]));
			}
			set
			{
				this["MoneyIShopID"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string Password
		{
			get
			{
				return ((string)(this["Password"]));
			}
			set
			{
				this["Password"] = value;
			}
		}

		/// <summary>
		/// Stored as a string, not a number, and copied unchanged onto Setuper.Year.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string MoneyYear
		{
			get
			{
				return ((string)(this["MoneyYear"]));
			}
			set
			{
				this["MoneyYear"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool SetDeliveryAddressInOrder
		{
			get
			{
				return ((bool)(this["SetDeliveryAddressInOrder"]));
			}
			set
			{
				this["SetDeliveryAddressInOrder"] = value;
			}
		}


		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool ProductParameterAsSelectable
		{
			get
			{
				return ((bool)(this["ProductParameterAsSelectable"]));
			}
			set
			{
				this["ProductParameterAsSelectable"] = value;
			}
		}

		/// <summary>
		/// Stored under the enum's name; the default text "None" is converted to the matching
		/// LevelOrdering value.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("None")]
		public LevelOrdering LevelsOrdering
		{
			get
			{
				return ((LevelOrdering)(this["LevelsOrdering"]));
			}
			set
			{
				this["LevelsOrdering"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool IsDeliveryAddressAsItem
		{
			get
			{
				return ((bool)(this["IsDeliveryAddressAsItem"]));
			}
			set
			{
				this["IsDeliveryAddressAsItem"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string DeliveryAddressItemDescription
		{
			get
			{
				return ((string)(this["DeliveryAddressItemDescription"]));
			}
			set
			{
				this["DeliveryAddressItemDescription"] = value;
			}
		}

		/// <summary>
		/// UseRealStateStockStage, UseCountPlusOrders, UseCountMinusReservation and
		/// UseNotNegativeCount all default to true, as does UseDiscountAsAction. Both manager
		/// methods copy all five onto the preference wrapper.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseRealStateStockStage
		{
			get
			{
				return ((bool)(this["UseRealStateStockStage"]));
			}
			set
			{
				this["UseRealStateStockStage"] = value;
			}
		}
				
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseCountPlusOrders
		{
			get
			{
				return ((bool)(this["UseCountPlusOrders"]));
			}
			set
			{
				this["UseCountPlusOrders"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseCountMinusReservation
		{
			get
			{
				return ((bool)(this["UseCountMinusReservation"]));
			}
			set
			{
				this["UseCountMinusReservation"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseNotNegativeCount
		{
			get
			{
				return ((bool)(this["UseNotNegativeCount"]));
			}
			set
			{
				this["UseNotNegativeCount"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string CustomerMoneyCategory
		{
			get
			{
				return ((string)(this["CustomerMoneyCategory"]));
			}
			set
			{
				this["CustomerMoneyCategory"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("true")]
		public bool UseDiscountAsAction
		{
			get
			{
				return ((bool)(this["UseDiscountAsAction"]));
			}
			set
			{
				this["UseDiscountAsAction"] = value;
			}
		}
		
		/// <summary>
		/// Copied by GenerateConfig only. IsConnected leaves the setuper's value as last set.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool UseTreeAsDepartment
		{
			get
			{
				return ((bool)(this["UseTreeAsDepartment"]));
			}
			set
			{
				this["UseTreeAsDepartment"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool UseCatNumfromPLU
		{
			get
			{
				return ((bool)(this["UseCatNumfromPLU"]));
			}
			set
			{
				this["UseCatNumfromPLU"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool ItemsInSetAsItemsInOrder
		{
			get
			{
				return ((bool)(this["ItemsInSetAsItemsInOrder"]));
			}
			set
			{
				this["ItemsInSetAsItemsInOrder"] = value;
			}
		}

		/// <summary>
		/// DefaultAmountInStore and OrderDescriptionFrom are integers defaulting to 0; both manager
		/// methods copy them.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int DefaultAmountInStore
		{
			get
			{
				return ((int)(this["DefaultAmountInStore"]));
			}
			set
			{
				this["DefaultAmountInStore"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("0")]
		public int OrderDescriptionFrom
		{
			get
			{
				return ((int)(this["OrderDescriptionFrom"]));
			}
			set
			{
				this["OrderDescriptionFrom"] = value;
			}
		}

		/// <summary>
		/// Defaults to a fixed folder under Program Files (x86). GenerateConfig gives the same
		/// value to the import and export DllFileLocation.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"C:\Program Files (x86)\Common Files\Solitea\")]
		public string DllPath
		{
			get
			{
				return ((string)(this["DllPath"]));
			}
			set
			{
				this["DllPath"] = value;
			}
		}

		/// <summary>
		/// Defaults to a folder under the public documents folder, used as DataLocation for both
		/// import and export.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute(@"C:\Users\Public\Documents\Solitea\Money S3\Data")]
		public string DataPath
		{
			get
			{
				return ((string)(this["DataPath"]));
			}
			set
			{
				this["DataPath"] = value;
			}
		}

		/// <summary>
		/// Has a non-empty text default and is copied to PreferenceWraper.DefaultMoneyPriceList.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("Základní")]
		public string DefaultMoneyPriceList
		{
			get
			{
				return ((string)(this["DefaultMoneyPriceList"]));
			}
			set
			{
				this["DefaultMoneyPriceList"] = value;
			}
		}

		/// <summary>
		/// SourceDataLocation and SourceFileLocation feed the import side; TargetDataLocation feeds
		/// the export side.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SourceDataLocation
		{
			get
			{
				return ((string)(this["SourceDataLocation"]));
			}
			set
			{
				this["SourceDataLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SourceFileLocation
		{
			get
			{
				return ((string)(this["SourceFileLocation"]));
			}
			set
			{
				this["SourceFileLocation"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string TargetDataLocation {
			get {
				return ((string)(this["TargetDataLocation"]));
			}
			set {
				this["TargetDataLocation"] = value;
			}
		}
		
		/// <summary>
		/// Copied to PreferenceWraper.MoneyUsingZip in GenerateConfig only.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("false")]
		public bool MoneyUsingZip
		{
			get
			{
				return ((bool)(this["MoneyUsingZip"]));
			}
			set
			{
				this["MoneyUsingZip"] = value;
			}
		}
	}
}
