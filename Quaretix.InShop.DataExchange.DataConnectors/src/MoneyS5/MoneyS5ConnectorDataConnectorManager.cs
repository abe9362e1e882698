/*
 * Configures the MoneyS5 data connector from settings that are persisted through the
 * SqlSettingsProvider named on the settings class. The constructor reloads those settings, deploys
 * the MoneyS5 setuper and sets six schema file paths under the application's exchangeclient
 * folder. GenerateConfig copies the SQL connection, shop identity, order, price and image options
 * into the setuper, fills its VAT and other mapping tables, and loads each transfer-rule schema's
 * values from the database. It then validates the setuper and saves it only when valid.
 * IsConnected copies just the connection fields before testing, while GetConvertor and
 * CreateDataConnector build the convertor and the runtime connector.
 */
using System;
using System.Web.Services.Description;
using System.IO;
using System.Web;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.MoneyS5Connectors;
using File = System.IO.File;
using Quaretix.inShop.DatabaseLayer.DBEngine;


namespace Quaretix.InShop.DataExchange.DataConnectors.MoneyS5
{
	public class MoneyS5ConnectorManager : DataConnectorManager
	{
		private MoneyS5ConnectorManagerSettings _settings;
		private MoneyS5Setuper _setuper;
		

		/// <summary>
		/// Reload is called right after the settings object is created, so later reads return the
		/// values held by the settings provider and not only the attribute defaults.
		/// </summary>
		public MoneyS5ConnectorManager(DesignerInfrastructure infrastructure, string ScheduleWarehouseSubdir) : base(infrastructure, ScheduleWarehouseSubdir)
		{
			Settings = new MoneyS5ConnectorManagerSettings();
			Settings.Reload();

			// Unlike MultiDeploy in the external-shop manager, Deploy is given no instance name,
			// only the connector type and the schedule subdirectory.
			Setuper = DataConnectorDeployer.Deploy<MoneyS5Setuper>(typeof(MoneyS5Connector), ScheduleWarehouseSubdir);

			CatalogueImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_moneyS5.xml");
			OrdersImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneyS5.xml");
			CustomerImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneyS5.xml");
			CustomerExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_moneyS5_export.xml");
			OrdersExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_moneyS5_export.xml");
			// Besides the five paths that match the external-shop manager in shape, this manager
			// also sets a store-states import schema. Each path resolves to
			// ApplicationRoot\exchangeclient\file, so a root R gives
			// R\exchangeclient\storeStates_moneyS5.xml.
			StoreStatesImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "storeStates_moneyS5.xml");
		}

		

		#region attributes
		public MoneyS5ConnectorManagerSettings Settings
		{
			get { return _settings; }
			private set { _settings = value; }
		}

		public MoneyS5Setuper Setuper
		{
			get { return _setuper; }
			private set { _setuper = value; }
		}
		#endregion attributes

		/// <summary>
		/// Every setuper value below is copied from the settings again on each call. The setuper is
		/// saved only when Valid reports success, and the ValidResult is returned in either case.
		/// </summary>
		public override ValidResult GenerateConfig()
		{
			Setuper.IsLogServiceEnable = Settings.LogServiceEnable;
			// The log file is placed in the setuper's export TemplateLocation, so that location
			// must already hold a usable path when this line runs.
			Setuper.MoneyLogFile = Path.Combine(Setuper.ExportLocations.TemplateLocation, "MoneyS5Log.txt");
			Setuper.SQLServerName = Settings.SQLServerName;
			Setuper.SQLInstanceName = Settings.SQLInstanceName;
			Setuper.SQLLocalAtribute = Settings.SQLLocalAtribute;
			Setuper.SQLAuthorization = Settings.SQLAuthorization;
			Setuper.SQLID = Settings.SQLID;
			Setuper.SQLPassword = Settings.SQLPassword;
			Setuper.SQLDB = Settings.SQLDB;
			Setuper.eShopGUID = Settings.eShopGUID;
			Setuper.eShopName = Settings.eShopName;
			Setuper.PreferenceWraper.UsePriceWithVat = Settings.UsePriceWithVat;
			
			Setuper.PreferenceWraper.OrderDateTimeIgnoreTo = Settings.OrderDateTimeIgnoreTo;
			Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
			Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
			Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;
			
			Setuper.PreferenceWraper.ImportCategoryImg = Settings.ImportCategoryImg;
			// Image and database file sources are taken from the settings for import only. The
			// matching export locations are set to empty strings on every call.
			Setuper.ImportLocations.SourceFileLocationImgCategory = Settings.SourceFileLocationImgCategory;
			Setuper.ExportLocations.SourceFileLocationImgCategory = String.Empty;
			Setuper.PreferenceWraper.ImportProductImg = Settings.ImportProductImg;
			Setuper.ImportLocations.SourceFileLocationImgProduct = Settings.SourceFileLocationImgProduct;
			Setuper.ExportLocations.SourceFileLocationImgProduct = String.Empty;
			Setuper.PreferenceWraper.ImportProductImgDB = Settings.ImportProductImgDB;
			Setuper.PreferenceWraper.ImportProductAttachmentDB = Settings.ImportProductAttachmentDB;
			Setuper.ImportLocations.SourceFileLocationFromDB = Settings.SourceFileLocationFromDB;
			Setuper.ExportLocations.SourceFileLocationFromDB = String.Empty;
			Setuper.PreferenceWraper.PrioritizeImageFromDB = Settings.PrioritizeImageFromDB;
			
			// The standard VAT rate is looked up by its fixed key, and its per-country rates seed
			// the setuper's default standard-rate mapping before the other mappings are prepared.
			VATRate vatRate = this.Infrastructure.BusinessCore.GetVatRate("VATRATE_STANDARD");
			PrepareDefaultStandardRateMapping(Setuper.DefaultStandardRateMapping, vatRate.CountryVATRates);
			// The setuper's mapping tables are filled through PrepareMapping, which takes the
			// setuper's table first and the collection held in the settings second.
			PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
			PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
			PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
			PrepareMapping(Setuper.LanguagesMapping, Settings.CurrencyMapping);
			PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
			PrepareMapping(Setuper.LanguagesMapping, Settings.LanguagesMapping);
			PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
			PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);
			
			//uloží se schema z DB do objektu importních nastavení

			foreach(Quaretix.InShop.DataConnectors.DataExchangeLayer.ObjectOfTransferPropertyRules schema in Setuper.TransferRulesSetting.Objects)
			{
				// Each transfer-rule object in the setuper's rule settings receives its schema
				// values from the database before Valid and Save run.
				ExportSchemaSetuper.LoadSchemaValuesFromDb(schema);
			}
			
			ValidResult result = Setuper.Valid();
			if (result.IsValid)
				Setuper.Save();
			
			return result;
		}
		
		/// <summary>
		/// Only the SQL connection and shop identity fields are copied in before the test. A
		/// connection check therefore uses the current settings without running the rest of
		/// GenerateConfig and without this method calling Save.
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

		protected override DataConnectorConvertor GetConvertor()
		{
			// The convertor is given the business core and this manager instance itself.
			return new MoneyS5ConnectorConvertor(this.Infrastructure.BusinessCore, this);
		}

		/// <summary>
		/// Exposes the persisted MoneyS5 settings to the base class through the general
		/// DataConnectorSettings type.
		/// </summary>
		public override DataConnectorSettings ConnectorSettings
		{
			get { return Settings; }
		}

		public override Quaretix.InShop.DataConnectors.DataConnector CreateDataConnector()
		{
			// As in the external-shop manager, the connector is built from the configuration at
			// Setuper.ConfigurationPath, with null as its second argument and the data store from
			// getDataStore.
			return new MoneyS5Connector(Quaretix.InShop.DataConnectors.Configurations.ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
		}
	}

	/// <summary>
	/// Each property reads and writes the settings indexer under a key equal to its own property
	/// name. If a key and its property name were renamed apart, the settings base class could no
	/// longer match that entry to a declared property.
	/// </summary>
	[global::System.Configuration.SettingsGroupName("Modules.EconomicsSystems.MoneyS5ConnectorModule")]
	[global::System.Configuration.SettingsProviderAttribute(typeof(SqlSettingsProvider))]
	public class MoneyS5ConnectorManagerSettings : DataConnectorSettings
	{
		public MoneyS5ConnectorManagerSettings(){}

		/// <summary>
		/// This constant must stay equal to the group name string in the attribute above, because
		/// the attribute repeats the literal instead of referring to the constant.
		/// </summary>
		public const string SettingsGroupName = "Modules.EconomicsSystems.MoneyS5ConnectorModule";

		#region attributes

		/// <summary>
		/// UserScopedSetting marks the value as user-scoped and writable. DefaultSettingValue
		/// supplies the string that is converted to the property type when no stored value exists,
		/// and the cast in each getter unboxes the stored object.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SQLServerName
		{
			get
			{
				return ((string)(this["SQLServerName"]));
			}
			set
			{
				this["SQLServerName"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SQLInstanceName
		{
			get
			{
				return ((string)(this["SQLInstanceName"]));
			}
			set
			{
				this["SQLInstanceName"] = value;
			}
		}
		/// <summary>
		/// This property is computed and not persisted, since it has no settings attributes. For
		/// example, server srv and instance SQL2 give srv\SQL2, while an empty instance name still
		/// leaves the trailing backslash, as in srv\.
		/// </summary>
		public string SQLFullName
		{
			get
			{
				return this.SQLServerName + "\\" + this.SQLInstanceName;
			}
		}
		/// <summary>
		/// This defaults to true, while SQLAuthorization below defaults to false. GenerateConfig
		/// and IsConnected both pass the two flags to the setuper unchanged.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool SQLLocalAtribute
		{
			get
			{
				return ((bool)(this["SQLLocalAtribute"]));
			}
			set
			{
				this["SQLLocalAtribute"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool SQLAuthorization
		{
			get
			{
				return ((bool)(this["SQLAuthorization"]));
			}
			set
			{
				this["SQLAuthorization"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SQLID
		{
			get
			{
				return ((string)(this["SQLID"]));
			}
			set
			{
				this["SQLID"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SQLPassword
		{
			get
			{
				return ((string)(this["SQLPassword"]));
			}
			set
			{
				this["SQLPassword"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SQLDB
		{
			get
			{
				return ((string)(this["SQLDB"]));
			}
			set
			{
				this["SQLDB"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string eShopGUID
		{
			get
			{
				return ((string)(this["eShopGUID"]));
			}
			set
			{
				this["eShopGUID"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string eShopName
		{
			get
			{
				return ((string)(this["eShopName"]));
			}
			set
			{
				this["eShopName"] = value;
			}
		}

		/// <summary>
		/// The settings infrastructure converts the default string to a DateTime, and
		/// GenerateConfig passes the value to the setuper preference of the same name.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("1.1.2000")]
		public DateTime OrderDateTimeIgnoreTo
		{
			get
			{
				return ((DateTime)(this["OrderDateTimeIgnoreTo"]));
			}
			set
			{
				this["OrderDateTimeIgnoreTo"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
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

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool WithAlreadyExportedOrders
		{
			get
			{
				return ((bool)(this["WithAlreadyExportedOrders"]));
			}
			set
			{
				this["WithAlreadyExportedOrders"] = value;
			}
		}

		// image import
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool ImportCategoryImg
		{
			get
			{
				return ((bool)(this["ImportCategoryImg"]));
			}
			set
			{
				this["ImportCategoryImg"] = value;
			}
		}

		/// <summary>
		/// GenerateConfig uses this only as the import location for category images, and it clears
		/// the matching export location there.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SourceFileLocationImgCategory
		{
			get
			{
				return ((string)(this["SourceFileLocationImgCategory"]));
			}
			set
			{
				this["SourceFileLocationImgCategory"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool ImportProductImg
		{
			get
			{
				return ((bool)(this["ImportProductImg"]));
			}
			set
			{
				this["ImportProductImg"] = value;
			}
		}

		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("")]
		public string SourceFileLocationImgProduct
		{
			get
			{
				return ((string)(this["SourceFileLocationImgProduct"]));
			}
			set
			{
				this["SourceFileLocationImgProduct"] = value;
			}
		}
		
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool ImportProductImgDB
		{
			get
			{
				return ((bool)(this["ImportProductImgDB"]));
			}
			set
			{
				this["ImportProductImgDB"] = value;
			}
		}
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("False")]
		public bool ImportProductAttachmentDB
		{
			get
			{
				return ((bool)(this["ImportProductAttachmentDB"]));
			}
			set
			{
				this["ImportProductAttachmentDB"] = value;
			}
		}

		/// <summary>
		/// Unlike the other location settings, this one has a non-empty default directory, so
		/// GenerateConfig hands the setuper a location even if the user never set one.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("c:\\Temp\\MoneyS5ImgDBProduct\\")]
		public string SourceFileLocationFromDB
		{
			get
			{
				return ((string)(this["SourceFileLocationFromDB"]));
			}
			set
			{
				this["SourceFileLocationFromDB"] = value;
			}
		}

		/// <summary>
		/// This is the only image option here that starts enabled. GenerateConfig forwards it to
		/// the setuper's preferences next to the two database import flags.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		[global::System.Configuration.DefaultSettingValueAttribute("True")]
		public bool PrioritizeImageFromDB
		{
			get
			{
				return ((bool)(this["PrioritizeImageFromDB"]));
			}
			set
			{
				this["PrioritizeImageFromDB"] = value;
			}
		}
		
		#endregion attributes
	}
}
