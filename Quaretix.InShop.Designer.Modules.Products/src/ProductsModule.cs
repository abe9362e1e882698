/*
 * Plugs a products and categories screen into the designer host. InitInfrastructure stores the
 * host services in static fields of InstanceInfo, which every other member then reads.
 * CreateTreeItems adds two navigation entries. CreatingInstance or Show lazily builds one shared
 * ModuleControl, and DisposingInstance saves its settings and clears it so that a later call
 * builds a new one. InitInfrastructure must run before CreateTreeItems or
 * GetSQLConfigModuleSectionName, because both dereference the stored fields. Calls from other
 * modules go through InvokeMethod to a new MethodInvoker.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules.Products;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Static state shared by every ProductsModule object, so at most one ModuleControl is held at
    /// a time.
    /// </summary>
    class InstanceInfo
    {        
        public static Products.ModuleControl Instance;
        public static InterModuleMethodInvoker Invoker;        
        public static DesignerInfrastructure Infrastructure;
        public static IDesignerModule ModuleInstance;
        /// <summary>
        /// Tree id of the goods entry, also passed as the parent id of the categories entry.
        /// </summary>
        public const int GoodsItemID = 111003;

        /// <summary>
        /// Gives "Modules." followed by ModuleName, for example "Modules.ProductsModule"; throws if
        /// InitInfrastructure has not set ModuleInstance.
        /// </summary>
        public static string GetSQLConfigModuleSectionName()
        {
            return String.Format("Modules.{0}", ModuleInstance.ModuleName);
        }
    }

    public class ProductsModule : IDesignerModuleEx2, IDesignerModule, IRestrictedDesignerModule
    {
        public bool RefreshCategory { get; set; }

        #region IDesignerModuleEx2 Members

        public Guid ModuleUniqueID
        {
            // A new Guid with the same fixed value on every read, used as the module id in both
            // tree entries.
            get { return new Guid("{1D518F87-CD77-405d-97EE-C0621487B75A}"); }
        }

        public string ModuleName
        {
            // The runtime type name, so a subclass would report its own name here and in the SQL
            // config section name.
            get { return GetType().Name; }
        }

        public DesignerModuleInstanceType InstanceType
        {
            get { return DesignerModuleInstanceType.MasterInstance; }
        }

        public DesignerModuleLayoutType LayoutType
        {
            get { return DesignerModuleLayoutType.NORMAL; }
        }

        public UserControl ClientInstance
        {
            get { return InstanceInfo.Instance; }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
        {
            InstanceInfo.Infrastructure = infrastructure;
            InstanceInfo.Invoker = invoker;
            // Show later casts this to ProductsModule to read RefreshCategory, so on that path it
            // must be a ProductsModule.
            InstanceInfo.ModuleInstance = (IDesignerModule)moduleInstance;
        }

        public void CreateMenuItems(Menu.MenuItems menuItems)
        {
        }

        public void CreateTreeItems(Menu.TreeItems treeItems)
        {
            String productsItemToolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsModule.AgendTreeItem1.ToolTip");
            String categoriesItemToolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("ProductsModule.AgendTreeItem2.ToolTip");
            // The goods entry passes -1 where the categories entry below passes GoodsItemID as its
            // parent.
            treeItems.Items.Add(new Quaretix.InShop.Designer.Modules.Menu.TreeItemInfo(((IDesignerModule)InstanceInfo.ModuleInstance).ModuleUniqueID, InstanceInfo.GoodsItemID, -1, 100, 
                InstanceInfo.Infrastructure.LanguageManager.GetString(LangID.PRODUCTS_MODULE_TREEITEMS_PRODUCTSITEM_LABEL),
                productsItemToolTip, Properties.Resources.im));

            // The categories entry uses GoodsItemID as its parent, placing it under the goods
            // entry added above.
            treeItems.Items.Add(new Quaretix.InShop.Designer.Modules.Menu.TreeItemInfo(((IDesignerModule)InstanceInfo.ModuleInstance).ModuleUniqueID, 111004, InstanceInfo.GoodsItemID, 1101, 
                InstanceInfo.Infrastructure.LanguageManager.GetString(LangID.PRODUCTS_MODULE_TREEITEMS_CATEGORIESITEM_LABEL),
                categoriesItemToolTip, Properties.Resources.kostka));
        }

        public void CreateToolBars(Menu.ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            return CreatingInstance(true);
        }

        /// <summary>
        /// Builds the control only when none exists, so dataNeeded affects only the first
        /// construction; later calls ignore it and still return true.
        /// </summary>
        public bool CreatingInstance(bool dataNeeded)
        {
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new Products.ModuleControl(dataNeeded);

            return true;
        }

        /// <summary>
        /// Does nothing until a control has been created.
        /// </summary>
        public void EnsureData()
        {
            if (InstanceInfo.Instance != null)
                InstanceInfo.Instance.EnsureData();
        }

        /// <summary>
        /// Creates the control with the parameterless constructor if none exists. Otherwise, when
        /// RefreshCategory is set, it runs "Refresh" and clears the flag, so one request gives one
        /// refresh. On the creation path the flag stays set until a later Show.
        /// </summary>
        public bool Show(System.Windows.Forms.ScrollableControl clientArea)
        {
            if (InstanceInfo.Instance == null)
            {
                InstanceInfo.Instance = new Products.ModuleControl();
            }
            else if ((InstanceInfo.ModuleInstance != null) && ((ProductsModule)InstanceInfo.ModuleInstance).RefreshCategory)
            {
                InvokeMethod("Refresh");
                ((ProductsModule)InstanceInfo.ModuleInstance).RefreshCategory = false;
            }

            // Docking and LoadSettings run on every Show, not just after creation.
            InstanceInfo.Instance.Dock = DockStyle.Fill;
            InstanceInfo.Instance.LoadSettings();

            return true;
        }

        public bool DisposingInstance()
        { 
            // Open codebook forms are closed before settings are saved and the control is
            // disposed.
            if ((InstanceInfo.Instance != null) && (InstanceInfo.Instance.ProductsCodebook != null))
                InstanceInfo.Instance.ProductsCodebook.CloseOpenedForms();

            if (InstanceInfo.Instance != null)
            {
                InstanceInfo.Instance.SaveSettings();
                InstanceInfo.Instance.Dispose();
                // Clearing the field lets the next CreatingInstance or Show build a fresh control.
                InstanceInfo.Instance = null;
            }

            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker per call; its result is returned unchanged to the caller.
            Products.MethodInvoker invoker = new Products.MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }

        public System.Collections.Generic.List<System.Windows.Forms.ToolStripButton> CreateUnDockedButtons()
        {
            // Null means this module supplies no undocked buttons.
            return null;
        }

        public event EventHandler<DesignerModuleEventArgs> UnDockedButtonsChanged;

        #endregion

        #region IRestrictedDesignerModule Members

        public string[] GetKeywords()
        {
            return null;
        }

        /// <summary>
        /// Rights needed to show this module
        /// </summary>
        public string[] FunctionClasses { get; set; } = new string[] { "MANAGER.CATALOGUE", "MANAGER.CATALOGUE.CHANGE" };

        #endregion
    }
}
