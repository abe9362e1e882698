/*
 * Holds the designer-side state of one universal XML connection and turns its stored settings into
 * a saved connector configuration. The constructor loads the settings, deploys a
 * UniversalXMLSetuper for the current configuration identity, sets the schema paths and makes a
 * _GUI copy of the configuration file. GenerateConfig pushes bindings, mappings, locations and
 * preferences from the individual settings into the setuper, validates it and saves only a valid
 * setup. The codebook helper and the convertor call GenerateConfig before loading
 * Setuper.ConfigurationPath.
 */
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations.Designer;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;
using Quaretix.InShop.UniversalXMLConnectors;
using Quaretix.InShop.Modules;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.DataExchange.DataConnectors.UniversalXML
{
    public class UniversalXMLConnectorManager : DataConnectorManager
    {
        private UniversalXMLConnectorManagerSettings _settings;
        private UniversalXMLSetuper _setuper;
        private string _guiConfigurationPath;

        public UniversalXMLConnectorManagerSettings UniversalXMLSettings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        /// <summary>
        /// These are the settings of the identity currently chosen by ConfigIdentityName. That
        /// object is replaced when the identity changes, so read it through this property each time
        /// rather than holding it.
        /// </summary>
        public UniversalXMLConnectorManagerSettingsIndividual Settings
        {
            get { return _settings.Individual; }
        }

        public UniversalXMLSetuper Setuper
        {
            get { return _setuper; }
            private set { _setuper = value; }
        }

        /// <summary>
        /// Setting this reloads the individual settings for the new identity. Setuper remains the
        /// one deployed in the constructor.
        /// </summary>
        public string ConfigIdentityName
        {
            get { return _settings.ConfigIdentityName; }
            set { _settings.ConfigIdentityName = value; }
        }

        public string GuiConfigurationPath
        {
            get { return _guiConfigurationPath; }
        }

        /// <summary>
        /// The settings must exist before Deploy, because ConfigIdentityName reads them to choose
        /// the setuper's identity.
        /// </summary>
        public UniversalXMLConnectorManager(DesignerInfrastructure infrastructure, string ScheduleWarehouseSubdir) : base(infrastructure, ScheduleWarehouseSubdir)
        {
            UniversalXMLSettings = new UniversalXMLConnectorManagerSettings();
            Setuper = DataConnectorDeployer.Deploy<UniversalXMLSetuper>(typeof(UniversalXMLConnector), ConfigIdentityName, ScheduleWarehouseSubdir);

            // An empty stylesheet location is filled from the deployed setuper's export default.
            // It is not saved here.
            if (string.IsNullOrEmpty(Settings.StylesheetLocation)) Settings.StylesheetLocation = Setuper.ExportLocations.StylesheetLocation;

            // All five schema files are located in the exchangeclient folder under the application
            // root.
            CatalogueImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "catalogue_universal.xml");
            CustomerImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_universal.xml");
            OrdersImportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_universal.xml");
            CustomerExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "customer_universal_export.xml");
            OrdersExportSchemaPath = Path.Combine(Path.Combine(Infrastructure.DesignerPaths.ApplicationRoot, "exchangeclient"), "orders_universal_export.xml");

            // The copy sits next to the configuration, with _GUI added before the extension:
            // dir/conn.xml gives dir/conn_GUI.xml.
            _guiConfigurationPath = Path.Combine(Path.GetDirectoryName(Setuper.ConfigurationPath), Path.GetFileNameWithoutExtension(Setuper.ConfigurationPath) + "_GUI") + Path.GetExtension(Setuper.ConfigurationPath);
            try
            {
                File.Copy(Setuper.ConfigurationPath, _guiConfigurationPath, true);
            }
            catch
            {
                // Any copy failure leaves GuiConfigurationPath null, so readers must allow for
                // null.
                _guiConfigurationPath = null;
            }
        }

        public override ValidResult GenerateConfig()
        {
            // Each binding setting is a string parsed by GetBindingsFromString and handed to the
            // matching setuper slot. Parent, codebook, import and export bindings are all set
            // again on every call.
            Setuper.SetParentBindings(UniversalXMLSetuper.GetBindingsFromString(Settings.ParentBindings));
            
            Setuper.SetCodebookBindings(eTabMappingType.PriceLists, UniversalXMLSetuper.GetBindingsFromString(Settings.PriceListBindings));
            Setuper.SetCodebookBindings(eTabMappingType.Languages, UniversalXMLSetuper.GetBindingsFromString(Settings.LanguagesBindings));
            Setuper.SetCodebookBindings(eTabMappingType.Currencies, UniversalXMLSetuper.GetBindingsFromString(Settings.CurrencyBindings));
            Setuper.SetCodebookBindings(eTabMappingType.Countries, UniversalXMLSetuper.GetBindingsFromString(Settings.CountryBindings));
            Setuper.SetCodebookBindings(eTabMappingType.RateTypes, UniversalXMLSetuper.GetBindingsFromString(Settings.RateTypesBindings));
            Setuper.SetCodebookBindings(eTabMappingType.Payments, UniversalXMLSetuper.GetBindingsFromString(Settings.PaymentBindings));
            Setuper.SetCodebookBindings(eTabMappingType.DeliveryMethods, UniversalXMLSetuper.GetBindingsFromString(Settings.DeliveryMethodsBindings));
            Setuper.SetCodebookBindings(eTabMappingType.OrderStates, UniversalXMLSetuper.GetBindingsFromString(Settings.OrderStateBindings));

            //IMPORT
            Setuper.SetImportBindings(eImportExportObjectNames.ImportProduct, UniversalXMLSetuper.GetBindingsFromString(Settings.ImportProductBindings));
            Setuper.SetImportBindings(eImportExportObjectNames.ImportCustomer, UniversalXMLSetuper.GetBindingsFromString(Settings.ImportCustomerBindings));
            Setuper.SetImportBindings(eImportExportObjectNames.ImportOrder, UniversalXMLSetuper.GetBindingsFromString(Settings.ImportOrderBindings));
            Setuper.SetImportBindings(eImportExportObjectNames.ImportInvoice, UniversalXMLSetuper.GetBindingsFromString(Settings.ImportInvoicesBindings));


            //EXPORT
            Setuper.SetExportBindings(eImportExportObjectNames.ExportCustomer, UniversalXMLSetuper.GetBindingsFromString(Settings.ExportCustomerBindings));
            Setuper.SetExportBindings(eImportExportObjectNames.ExportOrder, UniversalXMLSetuper.GetBindingsFromString(Settings.ExportOrderBindings));
            Setuper.SetExportBindings(eImportExportObjectNames.ExportInvoice, UniversalXMLSetuper.GetBindingsFromString(Settings.ExportInvoicesBindings));

            ValidResult vr;
            // With a connector application folder configured, locations are prepared under it.
            // When a warehouse subdir is in use, they go under that child folder, created through
            // CreateFolder. Without a folder, PrepareLocations is not called.
            if (!string.IsNullOrEmpty(Settings.ConnectorAppFolder))
            {
                string targetFolder = Settings.ConnectorAppFolder;
                if (!string.IsNullOrEmpty(WarehouseSubdir))
                {
                    targetFolder = DataConnectorDeployer.CreateFolder(Path.Combine(targetFolder, WarehouseSubdir));
                }

                DataConnectorDeployer.PrepareLocations(Setuper, targetFolder);
            }

            // When a warehouse subdir is used and the stylesheet is in the default folder, the
            // setuper keeps its own stylesheet location. In every other case, the settings'
            // location is written to both import and export.
            if (!string.IsNullOrEmpty(WarehouseSubdir) && DataConnectorDeployer.IsStylesheetFolderDefault(typeof(UniversalXMLConnector), Settings.StylesheetLocation))
            {
                //není nic potřeba, protože je stylesheet ve složce default nastaven připojovacím modulem
            }
            else
            {
                Setuper.ImportLocations.StylesheetLocation = Settings.StylesheetLocation;
                Setuper.ExportLocations.StylesheetLocation = Settings.StylesheetLocation;
            }

            Setuper.PreferenceWraper.ImportWithSelectedLanguague = Settings.ImportWithSelectedLanguague;
            Setuper.PreferenceWraper.ImportWithSelectedLanguagueID = Settings.ImportWithSelectedLanguagueID;
            Setuper.PreferenceWraper.NewLevelParentLevel = Settings.Level;
            Setuper.PreferenceWraper.NewLevelParentLevelType = Settings.LevelType;
            Setuper.PreferenceWraper.UseTreeAsDepartment = Settings.UseTreeAsDepartment;
            Setuper.PreferenceWraper.WithAlreadyExportedOrders = Settings.WithAlreadyExportedOrders;
            Setuper.PreferenceWraper.OrderStateExportDisable = Settings.OrderStateExportDisable;

            // Each mapping setting goes to its matching setuper mapping. VatRateMapping feeds
            // RateTypesMapping.
            PrepareMapping(Setuper.RateTypesMapping, Settings.VatRateMapping);
            PrepareMapping(Setuper.PricelistMapping, Settings.PriceListMapping);
            PrepareMapping(Setuper.CurrencyMapping, Settings.CurrencyMapping);
            PrepareMapping(Setuper.CountryMapping, Settings.CountryMapping);
            PrepareMapping(Setuper.PaymentTypesMapping, Settings.PaymentsMapping);
            PrepareMapping(Setuper.DeliveryMethodsMapping, Settings.DeliveryMethodsMapping);
            PrepareMapping(Setuper.LanguagesMapping, Settings.LanguagesMapping);
            PrepareMapping(Setuper.OrderStateMapping, Settings.OrderStateMapping);

            // Schema values stored in the database are loaded into each transfer object's property
            // rules before validation runs.
            foreach (ObjectOfTransferPropertyRules itemObjectPropertyRules in Setuper.TransferRulesSetting.Objects)
            {
                ExportSchemaSetuper.LoadSchemaValuesFromDb(itemObjectPropertyRules);
            }

            // The language check adds to the same result, so a missing preselected language alone
            // is enough to prevent saving.
            vr = Setuper.Valid();
            ValidateSelectedLanguague(vr);

            // Setuper.Save runs only when the setuper check and the language check both passed.
            // The result is returned either way.
            if (vr.IsValid) Setuper.Save();
            return vr;
        }

        /// <summary>
        /// Runs only when importing with a selected language whose ID is not -1. It scans the
        /// active profile's ProfileLanguages and adds one message when none has that IDLanguage.
        /// For example, ID 3 against profile languages 1 and 2 adds the message. A null validResult
        /// skips the message.
        /// </summary>
        private void ValidateSelectedLanguague(ValidResult validResult)
        {
            if (Settings.ImportWithSelectedLanguague && Settings.ImportWithSelectedLanguagueID != -1)
            {
                BasicCollection languages = (BasicCollection)Infrastructure.BusinessCore.ActiveProfile.GetValue("ProfileLanguages");
                bool exists = false;

                for (int i = 0; i <= languages.Count - 1; i++)
                {
                    if (Settings.ImportWithSelectedLanguagueID == ((languages[i] as BaseBusinessObject).GetValue("Language") as Language).IDLanguage)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists && validResult != null)
                {
                    validResult.Add("Není správně nastaven předdefinovaný jazyk.");
                }
            }
        }

        public override bool IsConnected()
        {
            return Setuper.IsConnected();
        }

        /// <summary>
        /// The convertor receives this manager so that GetDataConnector can regenerate and load the
        /// same configuration.
        /// </summary>
        protected override DataConnectorConvertor GetConvertor()
        {
            return new UniversalXMLConnectorConvertor(Infrastructure.BusinessCore, this);
        }

        /// <summary>
        /// Unlike the codebook helper and the convertor, this loads the saved configuration without
        /// calling GenerateConfig. It passes a data store instead of an XmlRelationDatabase.
        /// </summary>
        public override DataConnector CreateDataConnector()
        {
            return new UniversalXMLConnector(Quaretix.InShop.DataConnectors.Configurations.ConfigurationManager.Load(Setuper.ConfigurationPath), null, getDataStore());
        }
    }
}
