/*
 * Registers the XML feeds module with the designer: it gives a fixed identity, adds one navigation
 * tree entry and creates, shows and disposes a single ModuleControl held in InstanceInfo.
 * InstanceInfo also keeps the infrastructure, invoker and module instance, so InitInfrastructure
 * must run before CreateTreeItems or getText, which read them. CreatingInstance must precede Show,
 * which docks the control without a null check, and DisposingInstance clears the control so that
 * the next CreatingInstance builds a new one. FunctionClasses lists the four function classes the
 * module needs.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.XMLFeedsModule
    {
    /// <summary>
    /// Modul XML nabidek zbozi. Konkretni modul, ktery instancuje podrizena formular
    /// </summary>
    public class TestModule : Quaretix.InShop.Designer.Modules.IRestrictedDesignerModule
        {
        /// <summary>
        /// Funkcni tridy v INShopu, ktere jsou potreba pro zobrazeni tohoto modulu.
        /// </summary>
        public string[] FunctionClasses { get; set; } = new String[] { "MANAGER.MARKETING", "MANAGER.MARKETING.CHANGE",
                                                                        "MANAGER.SETTING", "MANAGER.SETTING.CHANGE"};


        #region IDesignerModule Members

        Guid IDesignerModule.ModuleUniqueID
            {
            // A constant GUID, so the module keeps the same ID across runs; CreateTreeItems reads
            // it back through InstanceInfo.ModuleInstance.
            get { return new Guid("B0A7E392-E5BC-46A8-B9A1-A8498F018D7D"); }
            }

        string IDesignerModule.ModuleName
            {
            // Yields the runtime type name, TestModule for this class.
            get { return this.GetType().Name; }
            }

        DesignerModuleInstanceType IDesignerModule.InstanceType
            {
            get { return DesignerModuleInstanceType.StaticInstance; }
            }

        DesignerModuleLayoutType IDesignerModule.LayoutType
            {
            get { return DesignerModuleLayoutType.Common; }
            }

        UserControl IDesignerModule.ClientInstance
            {
            get
                {
                // Null until CreatingInstance runs and again after DisposingInstance.
                if (InstanceInfo.Instance == null)
                    return null;
                return (UserControl)InstanceInfo.Instance;
                }
            }

        /// <summary>Urcuje jestli modul povoluje uvolneni</summary> 
        bool IDesignerModule.CanDispose
            {
            get { return true; }
            }

        void IDesignerModule.InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
            {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
            }

        void IDesignerModule.CreateMenuItems(MenuItems menuItems)
            {

            }

        void IDesignerModule.CreateTreeItems(TreeItems treeItems)
            {
            string toolTip = getText("TreeMenuItem.ToolTip");
            // The numeric and version arguments are passed as they stand; the texts come from
            // getText, so they are empty when no language is selected.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 1118, 100001, 20, getText("TreeMenuName"), toolTip, null, null, string.Empty, "4.7.12", getText("TreeMenuItem.UpdateRemark")));
            }

        void IDesignerModule.CreateToolBars(ToolBars toolBars)
            {
            }

        bool IDesignerModule.CreatingInstance()
            {
            // Reuses an existing control, so repeated calls create at most one instance.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
            }

        bool IDesignerModule.Show(ScrollableControl clientArea)
            {
            // Only docks the control; clientArea is not used, and Instance must already exist.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            return true;
            }

        bool IDesignerModule.DisposingInstance()
            {
            if (InstanceInfo.Instance != null)
                {
                InstanceInfo.Instance.Dispose();
                }
            // Cleared even when nothing was disposed, leaving the module ready for a fresh
            // CreatingInstance.
            InstanceInfo.Instance = null;
            return true;
            }

        object IDesignerModule.InvokeMethod(string methodName, params object[] parameters)
        {
            // A new MethodInvoker is made for every call and its result is returned unchanged.
            MethodInvoker invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
        #endregion

        #region Zjisteni textu

        /// <summary>Vraci text
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string getText(string key)
            {
            // Dereferences InstanceInfo.Infrastructure without a check, so InitInfrastructure must
            // have run; keys are read from the XMLFeeds group with the XMLFeedsModule. prefix.
            if (InstanceInfo.Infrastructure.LanguageManager != null && InstanceInfo.Infrastructure.LanguageManager.SelectedLanguage != null)
                return InstanceInfo.Infrastructure.LanguageManager.GetString("XMLFeeds", "XMLFeedsModule." + key);
            return string.Empty;

            }

        #endregion
        }
    }
