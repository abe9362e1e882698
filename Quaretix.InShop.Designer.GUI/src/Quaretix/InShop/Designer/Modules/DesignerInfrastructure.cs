using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Misc.Logging;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// What the host hands every module (IDesignerModule.InitInfrastructure): the logged-in
    /// business layer and its database, log and cache, the language manager, the settings (SQLConfig
    /// in the database, ConfigManager's config.xml, FormPlacementManager in the user's folder), the
    /// shop and warehouse of the configuration, the folders, and the calls between the modules.
    /// </summary>
    public class DesignerInfrastructure
    {
        /// <summary>
        /// Objects the modules share through Get/SetObjectToHashtable.
        /// </summary>
        public enum ObjectIdentifier
        {
            FilterManager
        }

        private readonly Hashtable _objects = new Hashtable();

        /// <param name="modules">the host's modules, which InterModuleMethodInvoker calls</param>
        /// <param name="configManager">the loaded config.xml of designerPaths.Config</param>
        /// <param name="warehouseIndex">the warehouse (shop connection) of the configuration</param>
        public DesignerInfrastructure(BusinessCore businessCore, LanguageManager languageManager, DesignerPaths designerPaths,
            ConfigManager configManager, int warehouseIndex, IList<IDesignerModule> modules)
        {
            BusinessCore = businessCore;
            LanguageManager = languageManager;
            DesignerPaths = designerPaths;
            ConfigManager = configManager;
            WarehouseIndex = warehouseIndex;
            string databaseSection = "Shop.DatabaseLayer.ConnectionString." + warehouseIndex;
            WarehouseInfo = new WarehouseInfo(warehouseIndex, configManager.ReadValue(databaseSection, "SQLSERVER"),
                configManager.ReadValue(databaseSection, "DATABASENAME"), configManager.ReadValue(databaseSection, "ShopName"));
            ShopInfo = new ShopInfo(configManager, warehouseIndex);
            SQLConfig = new SQLConfig(businessCore.DBEngineMod);
            SQLConfig.LoadConfig();
            FormPlacementManager = new FormPlacementManager(Path.Combine(designerPaths.LocalUser, "FormPlacement.xml"), businessCore.UserSession.IDAccount);
            InterModuleMethodInvoker = new InterModuleMethodInvoker(modules);
            ModuleManager = new ModuleManager(InterModuleMethodInvoker, new MenuItems());
            GlobalUtils = new GlobalUtils();
        }

        public BusinessCore BusinessCore { get; private set; }
        public LanguageManager LanguageManager { get; private set; }
        public DesignerPaths DesignerPaths { get; private set; }
        public ConfigManager ConfigManager { get; private set; }
        public int WarehouseIndex { get; private set; }
        public WarehouseInfo WarehouseInfo { get; private set; }
        public ShopInfo ShopInfo { get; private set; }
        public SQLConfig SQLConfig { get; private set; }
        public FormPlacementManager FormPlacementManager { get; private set; }
        public InterModuleMethodInvoker InterModuleMethodInvoker { get; private set; }
        public ModuleManager ModuleManager { get; private set; }
        public GlobalUtils GlobalUtils { get; private set; }

        public DBEngine DbEngine { get { return BusinessCore.DBEngineMod; } }
        public LogObject LogObject { get { return BusinessCore.LogModule; } }
        public CacheManager CacheManager { get { return BusinessCore.Cache; } }
        public Language DefaultLanguage { get { return BusinessCore.GetDefaultLanguage(); } }
        public Currency DefaultCurrency { get { return BusinessCore.PriceModule.DefaultCurrency; } }

        /// <summary>
        /// The language of the data shown; a new one becomes the business layer's active language
        /// and is announced to every module (their "ActiveLanguageChanged").
        /// </summary>
        public Language ActiveLanguage
        {
            get { return BusinessCore.ActiveLanguage; }
            set
            {
                BusinessCore.ActiveLanguage = value;
                InterModuleMethodInvoker.InvokeModuleMethod(InterModuleMethodInvoker.ModuleBroadcast, "ActiveLanguageChanged", value);
            }
        }

        /// <summary>
        /// When the shop's orders were last downloaded, as the modules learnt it.
        /// </summary>
        public DateTime LastOrdersDownloadDate { get; set; }

        /// <summary>
        /// Raised when the shop's settings (ShopInfo) change.
        /// </summary>
        public event EventHandler OnShopInfoChanged;

        /// <summary>
        /// Whether the user has the right to at least one of the function classes ("A|B").
        /// </summary>
        public bool IsAccessGranted(string functionClasses)
        {
            return BusinessCore.UserHasRightToAnyOfFunctionsExecute(functionClasses.Split('|'));
        }

        public object GetObjectFromHashtable(ObjectIdentifier identifier)
        {
            return _objects[identifier];
        }

        public void SetObjectToHashtable(ObjectIdentifier identifier, object value)
        {
            _objects[identifier] = value;
        }

        /// <summary>
        /// Writes a message to the debug log.
        /// </summary>
        public void WriteDebug(string message)
        {
            LogObject.WriteMessage(new MessageLogRequest(LogFileIdentifier.Debug, 6, message, null, DateTime.Now, LogRequestType.ltDebug));
        }
    }
}
