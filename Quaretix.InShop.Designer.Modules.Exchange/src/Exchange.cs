using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The exchange module (the data-exchange centre): its tree items open the exchange's status
    /// page (ModuleControl); the other modules reach its exchanges, wizards and protocol through
    /// InvokeMethod (MethodInvoker). Its state lives in the static InstanceInfo, so at most one
    /// ModuleControl exists at a time.
    /// </summary>
    public class Exchange : IDesignerModule
    {
        #region Public Properties

        public Guid ModuleUniqueID
        {
            // The other modules call this module by this ID (ShowProtocol, ExportData, ImportCatalog).
            get { return new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"); }
        }

        public string ModuleName
        {
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.Singleton; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.Nothing; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before any other member, because they all dereference
        /// InstanceInfo.Infrastructure or InstanceInfo.ModuleInstance.
        /// </summary>
        public void InitInfrastructure(DesignerInfrastructure infrastructure,
                                       IDesignerModule moduleInstance,
                                       InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        public void CreateMenuItems(MenuItems menuItems)
        {
        }

        public void CreateTreeItems(TreeItems treeItems)
        {
            // Root node 990 has parent -1. Child 990100 names 990 as its parent, so the two IDs
            // must change together.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 990, -1, 3500,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1175), string.Empty,
                Properties.Resources.datova_vymena_strom));

            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 990100, 990, 300,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1176), string.Empty,
                Properties.Resources.stav_datove_vymeny_strom));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // Created lazily, so repeated calls reuse the same control.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // Assumes CreatingInstance has already run. A null Instance throws here.
            InstanceInfo.Instance.Dock = System.Windows.Forms.DockStyle.Fill;

            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                // Settings are saved before Dispose. The field is cleared so ClientInstance
                // returns null and CreatingInstance builds a new control.
                lock (InstanceInfo.Instance)
                {
                    InstanceInfo.Instance.SaveSettings();
                    InstanceInfo.Instance.Dispose();
                    InstanceInfo.Instance = null;
                }
            }
            return true;
        }

        /// <summary>
        /// The module's methods run on its control (the running exchange, the protocols), so the
        /// control is created first when no tree item has shown it yet.
        /// </summary>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            CreatingInstance();
            return new MethodInvoker().InvokeMethod(methodName, parameters);
        }
        #endregion
    }
}
