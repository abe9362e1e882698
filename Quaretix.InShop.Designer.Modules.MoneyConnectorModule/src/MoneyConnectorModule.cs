using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Modules.Menu;


namespace Quaretix.InShop.Designer.Modules.MoneyConnectorModule
{  
    /// <summary>
    /// Designer module of the Money S3 connection: its tree item shows the connection's page
    /// (ModuleControl).
    /// </summary>
    public class MoneyConnectorModule : IDesignerModule
    {
        #region IDesignerModule Members

        /// <summary>
        /// Unique identificator of an instance.
        /// </summary>
        public Guid ModuleUniqueID
        {
            get
            {
                // Fixed GUID, so the host sees the same module identity on every start; the tree
                // item below refers to this ID.
                return (new Guid("5C0D7A52-3E8B-4F0C-9A41-2B6E8D1F3A07"));
            }
        }

        /// <summary>
        /// Name of module.
        /// </summary>
        public string ModuleName
        {
            get
            {
                // The name follows the class name, so renaming the class changes the ModuleName
                // prefix of the language key used for the tree tooltip.
                return (GetType().Name);
            }
        }

        /// <summary>
        /// Determines type of instance.
        /// </summary>
        public DesignerModuleInstanceType InstanceType
        {
            get
            {
                return (DesignerModuleInstanceType.WorkArea);
            }
        }

        /// <summary>
        /// Layout settings.
        /// </summary>
        public DesignerModuleLayoutType LayoutType
        {
            get
            {
                return (DesignerModuleLayoutType.Fill);
            }
        }

        /// <summary>
        /// Instance.
        /// </summary>
        public UserControl ClientInstance
        {
            get
            {
                // Null until CreatingInstance has run and again after DisposingInstance.
                return (InstanceInfo.Instance);
            }
        }

        /// <summary>
        /// Determines whether the module can be disposed.
        /// </summary>
        public bool CanDispose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Init infrastructure.
        /// </summary>
        /// <param name="infrastructure">Infrastructure.</param>
        /// <param name="moduleInstance">Module instance.</param>
        /// <param name="invoker">Provides methods for calling between modules.</param>
        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            // The tree, show and error paths below all read these static fields, so this must run
            // before any of them.
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            InstanceInfo.ModuleInstance = moduleInstance;
        }

        /// <summary>
        /// Creates submenu items for menu.
        /// </summary>
        /// <param name="menuItems"></param>
        public void CreateMenuItems(MenuItems menuItems)
        {

        }


        /// <summary>
        /// Creates submenu items for treeview.
        /// </summary>
        /// <param name="treeItems"></param>
        public void CreateTreeItems(TreeItems treeItems)
        {
            // The tooltip is looked up by a key built from the module name, while the label uses a
            // numeric resource ID.
            string strToolTip = InstanceInfo.Infrastructure.LanguageManager.GetString(ModuleName + ".AgendTreeItem1.ToolTip");
            treeItems.Items.Add(new TreeItemInfo(
                                    InstanceInfo.ModuleInstance.ModuleUniqueID, 100511, 100501, 9,
                                    InstanceInfo.Infrastructure.LanguageManager.GetString(3700),
                                    strToolTip, (Image)null));
        }

        /// <summary>
        /// Creates submenu items for toolbar.
        /// </summary>
        /// <param name="toolBars"></param>
        public void CreateToolBars(ToolBars toolBars)
        {

        }

        /// <summary>
        /// Creates a desktop of the module.
        /// </summary>
        public bool CreatingInstance()
        {
            // Reuses an existing control, so repeated calls create only one instance until it is
            // disposed.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        /// <summary>
        /// Shows module.
        /// </summary>
        /// <param name="clientArea"></param>
        public bool Show(ScrollableControl clientArea)
        {
            // Assumes CreatingInstance has already run; otherwise Instance is null here.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.BackColor = Color.FromName("Control");

            // Settings are reloaded on every show, so a shown page reflects what is stored.
            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        /// <summary>
        /// Destroys a desktop of module.
        /// </summary>
        public bool DisposingInstance()
        {

            if (InstanceInfo.Instance != null)
            {
                // Settings are saved before Dispose, while the control's fields are still
                // readable.
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
            }

            //Uvolnime info
            InstanceInfo.Instance = null;

            return true;
        }

        /// <summary>
        /// Invokes a method.
        /// </summary>
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            try
            {
                MethodInvoker invoker = new MethodInvoker();

                return invoker.InvokeMethod(methodName, parameters);
            }
            catch (Exception ex)
            {
                // Any failure of the invoked method is logged and reported to the caller as null,
                // so null cannot be told apart from a method that really returned null.
                ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
                return null;
            }
        }
        #endregion
    }
}
