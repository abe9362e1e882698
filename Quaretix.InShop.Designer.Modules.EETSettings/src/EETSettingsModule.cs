/*
 * Registers a designer module that adds two EET entries to the navigation tree, owns a single
 * settings control, and offers an EET tab to order editors. InitInfrastructure must run first,
 * because tree building, text lookup and the EET check all read the infrastructure and module
 * instance it stores in InstanceInfo. The control's life cycle runs through CreatingInstance,
 * which builds it only when none exists, then Show, which docks it, then DisposingInstance, which
 * disposes and clears it. Whether any EET provider is active is cached in a nullable flag until
 * DataChanged clears it.
 */
using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Menu;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.EETSettings.Properties;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public class EETSettingsModule : IRestrictedDesignerModule, IIntegratedModule
    {
        #region IRestrictedDesignerModule Members

        /// <summary>
        /// Defaults to two function-class names; the public setter lets the host replace the list.
        /// </summary>
        public string[] FunctionClasses { get; set;} = new string[] { "MANAGER.SETTING", "MANAGER.SETTING.CHANGE" };

        #endregion

        #region IDesignerModule Members

        public Guid ModuleUniqueID
        {
            // A new Guid object is built on each call, but it always has the same value, so
            // equality checks against it hold.
            get { return new Guid("{304639A5-76D9-4BC3-B1F4-B8EA25332D0A}"); }
        }

        public string ModuleName
        {
            // Taken from the runtime type, so a subclass would report its own class name.
            get { return this.GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.SAMEASDESIGNER; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.DOCKED; }
        }

        public UserControl ClientInstance
        {
            // Null until CreatingInstance has run, and null again after DisposingInstance.
            get { return (InstanceInfo.Instance == null) ? null : InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        /// <summary>
        /// Stores the shared objects that CreateTreeItems, getText, getIsEETEnabled and the
        /// codebooks read later, so this must precede those calls.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }
        #endregion

        #region IIntegratedModule Members

        public void CreateTreeItems(TreeItems treeItems)
        {
            #region Agendy

            string toolTip = getText("AgendTreeItem.CZEET.ToolTip");
            string keywords = getText("AgendTreeItem.CZEET.Keywords");
            // getText yields an empty string when no language is selected, and this guard covers a
            // null result from the lookup. Splitting "a;b" gives two keywords, while an empty
            // string gives one empty keyword.
            if (keywords == null) keywords = String.Empty;
            string[] keywordsArray = keywords.Split(new Char[] { ';' });

            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                CZEETControl.SettingsItemID, 2000,
                50050, getText("AgendTreeItem.CZEET.Name"), toolTip, keywordsArray));

            // Same steps as above, reusing the same variables for the transfers tree item.
            toolTip = getText("AgendTreeItem.EETTransfers.ToolTip");
            keywords = getText("AgendTreeItem.EETTransfers.Keywords");
            if (keywords == null) keywords = String.Empty;
            keywordsArray = keywords.Split(new Char[] { ';' });

            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                CZEETControl.TransfersItemID, 700100,
                50060, getText("AgendTreeItem.EETTransfers.Name"), toolTip, keywordsArray));
            #endregion
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        #endregion

        #region IDesignerModule Members

        public bool CreatingInstance()
        {
            // Repeated calls reuse the existing control instead of building a second one.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new CZEETControl();

            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Needs CreatingInstance to have set Instance first; the control is only docked here,
            // not added to clientArea.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.Dispose();
            }
            // Clearing the reference makes the next CreatingInstance build a fresh control.
            InstanceInfo.Instance = null;
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new MethodInvoker handles each call, so no invoker state carries over between
            // calls.
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }

        #endregion

        // Local members
        #region Local members

        private string getText(string key)
        {
            // Both the language manager and a selected language must exist. The key is prefixed
            // with the runtime class name, so "AgendTreeItem.CZEET.Name" is looked up as
            // "EETSettingsModule.AgendTreeItem.CZEET.Name".
            if (InstanceInfo.Infrastructure.LanguageManager != null && InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage != null)
            {
                return InstanceInfo.Infrastructure.LanguageManager.GetString(this.GetType().Name + "." + key);
            }
            return string.Empty;
        }

        #endregion

        // EET
        #region EET
        private bool? _IsEETEnabled = null;

        /// <summary>
        /// Queries providers with ActiveOnly set, so the result is true when at least one active
        /// provider exists. It runs a new query on each call, and IsEETEnabled caches the answer.
        /// </summary>
        private bool getIsEETEnabled()
        {
            EetProviderCollection eetCollection = new EetProviderCollection(InstanceInfo.Infrastructure.BusinessCore, "ActiveEETs");
            eetCollection.ActiveOnly = true;

            return eetCollection.Count > 0;
        }

        public bool IsEETEnabled
        {
            get
            {
                // Computed on first read and then reused until DataChanged resets the cache.
                if (!_IsEETEnabled.HasValue)
                    _IsEETEnabled = new Nullable<bool>(getIsEETEnabled());

                return _IsEETEnabled.Value;
            }
        }

        /// <summary>
        /// Only editors for Order get a tab, and only while EET is enabled; every other case
        /// returns null.
        /// </summary>
        public IIntegrableEditControl getItemEditorTab(Type ItemType, string context)
        {
            if (ItemType == typeof(Quaretix.InShop.BusinessLayer.Order))
            {
                if (IsEETEnabled)
                    return new EETOrderTab();
                else
                    return null;
            }
            else
                return null;
        }

        internal void DataChanged()
        {
            // Resetting to null makes the next IsEETEnabled read query the providers again.
            _IsEETEnabled = null;
        }

        #endregion
    }
}
