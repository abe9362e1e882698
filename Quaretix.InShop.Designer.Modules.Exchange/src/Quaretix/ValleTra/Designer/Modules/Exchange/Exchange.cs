/*
 * Plugs the data-exchange feature into the designer host: it adds a menu command that runs an
 * import dialog, adds two tree entries, and manages one shared ModuleControl. The host's objects
 * go into InstanceInfo in InitInfrastructure, so that call must come before any method that reads
 * them. CreatingInstance creates the control, Show lays it out, and DisposingInstance saves its
 * settings and frees it. The import handler clears the cache and, when the control exists,
 * broadcasts refresh requests so other modules reload data.
 */
using System;
using System.Windows.Forms;

using Quaretix.ValleTra.Designer;
using Quaretix.ValleTra.Designer.Modules.Exchange.cz.valletra.www;
using Quaretix.ValleTra.Designer.Codebooks;
using Quaretix.ValleTra.Designer.GUI.Dialogs;

using Quaretix.ValleTra.Designer.Modules.Menu;

using Quaretix.ValleTra.Designer.GUI.Components;
using Quaretix.ValleTra.Designer.GUI.ExchangeProtocol;

namespace Quaretix.ValleTra.Designer.Modules.Exchange
{
    public class Exchange : Quaretix.ValleTra.Designer.IDesignerModule
    {
        #region Public Properties

        public Guid ModuleUniqueID
        {
            // A fixed value builds the same GUID on every call, so the ID stays stable across runs
            // and instances.
            get { return new Guid("{7A95AC5A-FF04-47c9-87EE-EC47F435BBCF}"); }
        }

        public string ModuleName
        {
            // GetType uses the runtime type, so this yields "Exchange" here and a derived class
            // would report its own name.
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
            get
            {
                // This stays null until CreatingInstance runs and becomes null again after
                // DisposingInstance.
                if (InstanceInfo.Instance == null)
                    return null;
                else
                    return (UserControl)InstanceInfo.Instance;
            }
        }

        public bool CanDispose
        {
            get { return true; }
        }

        #endregion

        #region Public Methods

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
            // The menu text comes from the language manager by numeric key, so the caption follows
            // the current UI language.
            ToolStripMenuItem tmItem1 = new ToolStripMenuItem();

            tmItem1.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2413);
            tmItem1.Image = global::Quaretix.ValleTra.Designer.Modules.Exchange.Properties.Resources.import_dat_z_valletra3;
            tmItem1.Click += new System.EventHandler(this.ImportFrom3_Click);

            // The owner ID is read from the module instance the host passed in, not from this
            // object.
            MenuItemInfo item = new MenuItemInfo(
                InstanceInfo.ModuleInstance.ModuleUniqueID,
                1000,
                100,
                1,
                tmItem1,
                MenuItemVisibility.Main
            );
            
            menuItems.Items.Add(item);
        }

        public void ImportFrom3_Click(object sender, EventArgs e)
        {

                // The dialog gets a command word followed by key=value arguments; with warehouse
                // index 2 the second argument is "StoreRoom=2".
                ValleTra.DataExchange.frmMain f = new ValleTra.DataExchange.frmMain(new string[] { "ImportFromValletra3", string.Format( "StoreRoom={0}", InstanceInfo.Infrastructure.WarehouseIndex), String.Format("SessionID={0}", InstanceInfo.Infrastructure.BusinessCore.UserSession.IDSession) });
                // ShowDialog is modal, so the cache clear and the refresh below run only after the
                // user closes the import window.
                f.ShowDialog(Application.OpenForms[0]);
                // Clearing the cache means later reads go back to the source and pick up the
                // imported data.
                InstanceInfo.Infrastructure.CacheManager.ClearCache();

                if (InstanceInfo.Instance != null)
                {
                    // Both broadcasts are sent only while the module's control exists.
                    InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "RefreshData");
                    InstanceInfo.Infrastructure.ModuleManager.InvokeModuleMethod("__$$ModuleBroadcast$_", "Refresh");
                }
        }


        public void CreateTreeItems(TreeItems treeItems)
        {
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 990, -1, 3500,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1175), string.Empty,
                Quaretix.ValleTra.Designer.Modules.Exchange.Properties.Resources.datova_vymena_strom));

            // This entry gives 990, the first entry's ID, as its third argument, and the first
            // entry gives -1 there.
            treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 990100, 990, 300,
                InstanceInfo.Infrastructure.LanguageManager.GetString(1176), string.Empty,
                global::Quaretix.ValleTra.Designer.Modules.Exchange.Properties.Resources.stav_datove_vymeny_strom));
        }

        public void CreateToolBars(ToolBars toolBars)
        {
        }

        public bool CreatingInstance()
        {
            // Later calls reuse the existing control, so only one ModuleControl exists at a time.
            if (InstanceInfo.Instance == null)
                InstanceInfo.Instance = new ModuleControl();
            return true;
        }

        public bool Show(ScrollableControl clientArea)
        {
            // This assumes CreatingInstance has already run, because Instance is dereferenced
            // without a null check.
            InstanceInfo.Instance.Dock = System.Windows.Forms.DockStyle.Fill;

            InstanceInfo.Instance.LoadSettings();
            return true;
        }

        public bool DisposingInstance()
        {
            if (InstanceInfo.Instance != null)
            {
                lock (InstanceInfo.Instance)
                {
                    // Settings are saved before Dispose, while the control can still be used, and
                    // the field is then cleared so the next CreatingInstance builds a new control.
                    InstanceInfo.Instance.SaveSettings();
                    InstanceInfo.Instance.Dispose();
                    InstanceInfo.Instance = null;
                }
            }
            return true;
        }

        public object InvokeMethod(string methodName, params object[] parameters)
        {
            // A new invoker is made on each call and resolves the method by name.
            MethodInvoker invoker = new MethodInvoker();
            return invoker.InvokeMethod(methodName, parameters);
        }
        #endregion
    }
}
