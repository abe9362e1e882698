/*
 * Configures an external-shop data connector from a settings object that the caller supplies. The
 * constructor deploys a setuper for the given instance name and sets the import and export schema
 * file paths under the application's exchangeclient folder. GenerateConfig copies the file-import
 * options from the settings into that setuper, validates it, and saves it only when it is valid.
 * CreateDataConnector builds the connector from the configuration found at the setuper's
 * ConfigurationPath.
 */
using System;
using System.IO;
using System.Web;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using File = System.IO.File;
using Quaretix.InShop.ExternalShopConnectors;


namespace Quaretix.InShop.DataExchange.DataConnectors.ExternalShop
{
	public class ExternalShopConnectorManager : DataConnectorManager
	{
		private ExternalShopConnectorManagerSettings _settings;
		private ExternalShopSetuper _setuper;
		

		/// <summary>
		/// ScheduleWarehouseSubdir goes both to the base manager and to MultiDeploy. Unlike the
		/// MoneyS5 manager, which calls Deploy without an instance name, this one also passes
		/// specificInstanceName to the deployer along with the connector type.
		/// </summary>
		public ExternalShopConnectorManager(DesignerInfrastructure infrastructure, ExternalShopConnectorManagerSettings settings, string specificInstanceName, string ScheduleWarehouseSubdir) : base(infrastructure, ScheduleWarehouseSubdir)
		{
			Settings = settings;
			Setuper = DataConnectorDeployer.MultiDeploy<ExternalShopSetuper>(typeof(ExternalShopConnector), specificInstanceName, ScheduleWarehouseSubdir);
			
			// These reuse the "_money" schema file names.
			CatalogueImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_money.xml");
			// This follows the same pattern as the line before it: ApplicationRoot, then
			// exchangeclient, then the file name. For example, a root R gives
			// R\exchangeclient\orders_money.xml. No store-states schema path is set for this
			// connector.
			OrdersImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money.xml");
			CustomerImportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money.xml");
			CustomerExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_money_export.xml");
			OrdersExportSchemaPath = Path.Combine(Path.Combine(this.Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_money_export.xml");
		}

		

		#region attributes
		public ExternalShopConnectorManagerSettings Settings
		{
			get { return _settings; }
			private set { _settings = value; }
		}

		public ExternalShopSetuper Setuper
		{
			get { return _setuper; }
			private set { _setuper = value; }
		}
		#endregion attributes

		/// <summary>
		/// Only ImportDataFromFiles and the three customer, order and product source file paths are
		/// pushed into the setuper, and the other flags in the settings are not read here. The
		/// result is returned whether or not it is valid, and nothing is saved when it is invalid,
		/// so callers must check IsValid.
		/// </summary>
		public override ValidResult GenerateConfig()
		{
			Setuper.PreferenceWraper.ImportDataFromFiles = Settings.ImportDataFromFiles;
			Setuper.ImportLocations.SourceFileCustomerData = Settings.DatFileImportCustomer;
			Setuper.ImportLocations.SourceFileOrderData = Settings.DatFileImportOrder;
			Setuper.ImportLocations.SourceFileProductData = Settings.DatFileImportProduct;

			ValidResult result = Setuper.Valid();
			if (result.IsValid)
				Setuper.Save();
			
			return result;
		}
		
		/// <summary>
		/// This delegates entirely to the setuper. Unlike the MoneyS5 manager, it copies no
		/// settings in first, so it tests whatever state the setuper already holds.
		/// </summary>
		public override bool IsConnected()
		{
			return Setuper.IsConnected();
		}

		protected override DataConnectorConvertor GetConvertor()
		{
			throw new Exception("Function GetConvertor not implemented!");
		}

		/// <summary>
		/// The connector is built from the configuration loaded from Setuper.ConfigurationPath,
		/// with null as its second argument and the data store returned by getDataStore.
		/// </summary>
		public override Quaretix.InShop.DataConnectors.DataConnector CreateDataConnector()
		{
			return new ExternalShopConnector(Quaretix.InShop.DataConnectors.Configurations.ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
		}
	}

	/// <summary>
	/// This is an in-memory option holder with no persistence of its own. Of its members,
	/// GenerateConfig above reads only ImportDataFromFiles and the three Dat file paths.
	/// </summary>
	public class ExternalShopConnectorManagerSettings
	{
		public ExternalShopConnectorManagerSettings()
		{
			this.ImportAccounts = false;
			this.ImportOrders = false;
			this.ImportProducts = false;
			this.ImportAccountsChanges = false;
			this.ImportOrdersChanges = false;
			this.ImportProductsChanges = false;
			this.ImportImages = true;
			this.ImportStore = false;
			this.ImportProductsMirror = false;
			this.AfterImportSendToServer = false;
			this.ExportAccounts = false;
			this.ExportAccountsChanges = false;
			this.ExportOrders = false;
			this.ExportOrdersChanges = false;
			this.SynchronizeBeforeExport = false;
			this.ImportDataFromFiles = true;
			this.DatFileImportCustomer = string.Empty;
			this.DatFileImportOrder = string.Empty;
			this.DatFileImportProduct = string.Empty;
		}

		public bool ImportAccounts { get; set; }
		public bool ImportOrders { get; set; }
		public bool ImportProducts { get; set; }
		public bool ImportStore { get; set; }
		public bool ImportImages { get; set; }
		public bool ImportProductsMirror { get; set; }

		public bool ImportAccountsChanges { get; set; }
		public bool ImportOrdersChanges { get; set; }
		public bool ImportProductsChanges { get; set; }

		public bool ExportAccounts { get; set; }
		public bool ExportAccountsChanges { get; set; }
		public bool ExportOrders { get; set; }
		public bool ExportOrdersChanges { get; set; }

		public bool AfterImportSendToServer { get; set; }
		public bool SynchronizeBeforeExport { get; set; }

		public bool ImportDataFromFiles { get; set; }
		public string DatFileImportCustomer { get; set; }
		public string DatFileImportOrder { get; set; }
		public string DatFileImportProduct { get; set; }
	}
}
