using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using System.Web.UI;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Global;
using Quaretix.InShop.Misc.Cache;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.ShopManager
{
    /// <summary>
    /// The shop's front-end manager: it holds the logged-in core of the web application, its cache
    /// and the request's state (page, session, search), runs the shop modules' tags and actions, and
    /// hands the server's file removers and licence validators to the core. It owns the core: Dispose
    /// closes the core's database engine.
    /// </summary>
    public partial class ShopManager
    {
        /// <summary>
        /// The query parameter that names the front end's action (shop.aspx?action=dosearch).
        /// </summary>
        public const string URL_ACTION_PARAM_NAME = "action";

        private const string SESSION_BASICSEARCHQUERYFORLISTING = "ShopManager.BasicSearchQueryForListing";

        /// <summary>
        /// The product's text fields (lower case) that make a search a text search.
        /// </summary>
        private static readonly string[] ProductTextConstraints = { "name", "enhancedname", "description", "enhanceddescription", "keywords" };

        private readonly BusinessCore businessCore;
        private readonly CacheManager cacheManager;
        private bool _ResponseExpirySet;
        private Dictionary<string, string> basicSearchQueryForListing;
        private Hashtable _OrderingQueryString;
        private Hashtable _OrderingTypeQueryString;
        private int? _catalogueClientCachingInterval;
        private bool _jsonResult;

        /// <summary>
        /// The manager of the logged-in core, whose files lie under appPath (the web application's
        /// folder): the core gets the server's file removers, and the licence restrictions are loaded.
        /// </summary>
        public ShopManager(BusinessCore core, CacheManager cache, string appPath)
        {
            businessCore = core;
            cacheManager = cache;
            core.FileRemovers = new ServerFileRemover(appPath, core.DBEngineMod.ConnectionString);
            if (!Restrictions.Loaded)
                Restrictions.LoadData(core.DBEngineMod);
        }

        public BusinessCore BusinessCore
        {
            get { return businessCore; }
        }

        public DBEngine DBEngine
        {
            get { return businessCore.DBEngineMod; }
        }

        public CacheManager CacheManager
        {
            get { return cacheManager; }
        }

        /// <summary>
        /// The page the front end is serving.
        /// </summary>
        public Page Page { get; set; }

        public SearchFilters SearchFilters { get; set; }

        /// <summary>
        /// The front end's action of the request (URL_ACTION_PARAM_NAME).
        /// </summary>
        public string CurrectAction { get; set; }

        public Level SelectedLevel { get; set; }

        public string SearchPhrase { get; set; }

        protected HttpSessionState FrontEndSession
        {
            get { return HttpContext.Current.Session; }
        }

        protected HttpServerUtility Server
        {
            get { return HttpContext.Current.Server; }
        }

        public void SaveDataToSession(string key, object value)
        {
            FrontEndSession[key] = value;
        }

        public object LoadDataFromSession(string key)
        {
            return FrontEndSession[key];
        }

        /// <summary>
        /// The web application's setting as a bool ("1"/"true", "0"/"false"); defValue when it is
        /// missing or neither.
        /// </summary>
        public static bool getWebConfigValue(string name, bool defValue)
        {
            return StaticFunctions.ConvertToBool(WebConfigurationManager.AppSettings[name], defValue);
        }

        /// <summary>
        /// Renders the tag through the module that registered it (SMA_InShopModuleTag); null when no
        /// module has the tag.
        /// </summary>
        public object ProcessTag(string tagName, InShopModuleParametersTable parameters)
        {
            IInShopModuleTagProcessor processor = (IInShopModuleTagProcessor)CreateProcessor(
                "SELECT p.strClassName FROM SMA_InShopModuleTag t JOIN SMA_InShopModuleTagProcessor p ON p.intTagProcessorID = t.intTagProcessorID WHERE t.strTagName = @strName",
                tagName);
            return processor == null ? null : processor.ProcessTag(tagName, parameters);
        }

        /// <summary>
        /// Runs the action through the module that registered it (SMA_InShopModuleAction); an
        /// unsuccessful result when no module has the action.
        /// </summary>
        public InShopModuleActionProcessorResult ProcessAction(string actionName, InShopModuleParametersTable parameters)
        {
            IInShopModuleActionProcessor processor = (IInShopModuleActionProcessor)CreateProcessor(
                "SELECT p.strClassName FROM SMA_InShopModuleAction a JOIN SMA_InShopModuleActionProcessor p ON p.intActionProcessorID = a.intActionProcessorID WHERE a.strActionName = @strName",
                actionName);
            return processor == null ? new InShopModuleActionProcessorResult() : processor.ProcessAction(actionName, parameters);
        }

        /// <summary>
        /// An instance of the processor class the query names, from the assemblies the web application
        /// has loaded; null when there is none.
        /// </summary>
        private object CreateProcessor(string sql, string name)
        {
            object className = DBEngine.ExecuteScalar(CommandType.Text, sql, new SqlParameter("@strName", name));
            if (className == null || className == DBNull.Value)
                return null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType((string)className, false);
                if (type != null)
                    return Activator.CreateInstance(type);
            }
            return null;
        }

        public void Dispose()
        {
            businessCore.DBEngineMod.Dispose();
        }
    }
}
