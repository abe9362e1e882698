/*
 * Implements the designer-module contract for the codebook container: its identity and layout
 * properties, its setup, the entries it adds to the agenda tree, and the lifetime of its single
 * user control. InitInfrastructure stores the host services in InstanceInfo, and every later
 * member reads from there, so it has to be called first. CreatingInstance puts a new ModuleControl
 * into InstanceInfo.Instance and Show docks that control. DisposingInstance saves the control's
 * settings, disposes it and clears the reference. CreateTreeItems checks five pairs of rights once
 * and adds tree entries only for the groups of codebooks those rights allow.
 */
using System;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules
{
  public partial class CodebookContainer : IRestrictedDesignerModule
  {
    #region IDesignerModule Members

    /// <summary>
    /// A new Guid is parsed from the same literal on every read, so the values returned by
    /// different calls compare equal.
    /// </summary>
    public System.Guid ModuleUniqueID { get { return new System.Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}"); } }

    /// <summary>
    /// Uses the runtime type, so a derived class would report its own name rather than
    /// CodebookContainer.
    /// </summary>
    public string ModuleName { get { return this.GetType().Name; } }

    public DesignerModuleInstanceType InstanceType { get { return DesignerModuleInstanceType.ActivableObject; } }

    public DesignerModuleLayoutType LayoutType { get { return DesignerModuleLayoutType.MDIChild; } }

    /// <summary>
    /// Both branches return InstanceInfo.Instance. The result is the live ModuleControl after
    /// CreatingInstance and null once DisposingInstance has cleared it.
    /// </summary>
    public System.Windows.Forms.UserControl ClientInstance { get { if (InstanceInfo.Instance == null) return null; else return InstanceInfo.Instance; } }

    public bool CanDispose { get { return true; } }

    /// <summary>
    /// CreateTreeItems reads Infrastructure and ModuleInstance from InstanceInfo, so this method
    /// has to run before it. The tree items take their owner id from the moduleInstance passed in
    /// here, not from this object.
    /// </summary>
    public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
    {
      InstanceInfo.Infrastructure = infrastructure;
      InstanceInfo.Invoker = invoker;
      InstanceInfo.ModuleInstance = moduleInstance;
    }

    /// <summary>
    /// Adds no menu entries, and CreateToolBars below adds no toolbars, so this module contributes
    /// only tree entries.
    /// </summary>
    public void CreateMenuItems(MenuItems menuItems)
    {
    }

    /// <summary>
    /// Each call to IsAccessGranted passes two right names joined by a pipe, and IsAccessGranted
    /// decides how they combine. Titles come either from a numeric ID or from a string key passed
    /// to LanguageManager.GetString, while tooltips always come from a string key. Some items pass
    /// another item's first number as their third argument, for example 111005 or 888000000. Within
    /// each block, the item that is referenced is added before the items that refer to it.
    /// </summary>
    public void CreateTreeItems(TreeItems treeItems)
    {
      // Each access check runs once here. The blocks below combine the flags, so one entry can
      // depend on several rights, for example the settings or the orders right.
      bool settingsGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.SETTING|MANAGER.SETTING.CHANGE");
      bool customersGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.CUSTOMERS|MANAGER.CUSTOMERS.CHANGE");
      bool userRightsGranted = InstanceInfo.Infrastructure.IsAccessGranted("SETUSERRIGHTS|READUSERRIGHTS");
      bool catalogueGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.CATALOGUE|MANAGER.CATALOGUE.CHANGE");
      bool ordersGranted = InstanceInfo.Infrastructure.IsAccessGranted("MANAGER.ORDERS|MANAGER.ORDERS.CHANGE");
      string[] keywordList;

      // Settings-only block with nine codebooks. Each one takes its title from a numeric ID held
      // in titleID, which is reassigned before every Add.
      if (settingsGranted)
      {
        int titleID = 350;
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Manufacturers.ToolTip");//'V?robci'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2005, 111003, 1102, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.house_2_small));

        titleID = 291;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Languages.ToolTip");//'Jazyky'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2001, 10002, 2001, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.languages));

        titleID = 275;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Countries.ToolTip");//Zem?'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2002, 10002, 2002, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.countries));

        titleID = 300;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Currencies.ToolTip");//'M?ny'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2003, 10002, 2003, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.currencies2));

        titleID = 893;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PriceLists.ToolTip");//'Ceny'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 500000100, 111003, 1110, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources._filter));

        titleID = 390;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.VatRates.ToolTip");//'Sazby DPH'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2007, 10002, 2007, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.sazbydph));

        titleID = 410;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.AccountGroups.ToolTip");
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 2008, 10002, 2008, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.skupiny_zakazniku_strom));

        titleID = 961;

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Payments.ToolTip");
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600000100, 10002, 2004, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.platebni_metody));

        titleID = 590;
        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Deliveries.ToolTip");
        // Its first argument, 600000200, is the third argument of the packing-box item in the next
        // block.
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600000200, 10002, 2005, InstanceInfo.Infrastructure.LanguageManager.GetString(titleID), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.dorucovaci_metody));
      }

      // The non-short-circuit | is applied to two bools that are already computed, so it gives the
      // same result as ||. Unlike the block above, this entry takes its title from a string key
      // rather than a numeric ID.
      if (settingsGranted | ordersGranted)
      {
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PackingBoxes.ToolTip");
        string name = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PackingBoxes");
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 600000210, 600000200,10, name, toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.dorucovaci_metody));
      }

      // Runs when either the settings right or the catalogue right is granted. It adds suppliers,
      // component groups, properties and property groups. The property-groups item passes 111005,
      // the properties item's first number, as its third argument.
      if (settingsGranted | catalogueGranted)
      {
        string toolTip =  InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Suppliers.ToolTip");
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                                             2004,
                                             111003,
                                             1103,
                                             InstanceInfo.Infrastructure.LanguageManager.GetString(330),
                                             toolTip,
                                             Quaretix.InShop.Designer.Modules.Properties.Resources.house_2_small));

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.ComponentGroups.ToolTip");//'Komponty'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 200001, 111003, 2000, InstanceInfo.Infrastructure.LanguageManager.GetString(877), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.komponenta_sestavy));

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");//'Vlastnosti'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005, 111003, 1111, InstanceInfo.Infrastructure.LanguageManager.GetString(785), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.dockpanel));

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PropertyGroups.ToolTip");//'Skupiny vlastnost?'
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005100, 111005, 1, InstanceInfo.Infrastructure.LanguageManager.GetString(786), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources._filter_root));
      }

      // The catalogue right makes the block above run as well, so the item whose first argument
      // is 111005 has always been added just before this one.
      if (catalogueGranted)
      {
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");//'Vlastnosti'
        // Reuses the Properties tooltip key, but its title comes from ID 787, so only the title
        // tells it apart from the properties item.
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111005200, 111005, 2, InstanceInfo.Infrastructure.LanguageManager.GetString(787), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources._filter_condition));
      }

      //GDPR
      if (settingsGranted)
      {
        // The two items after the GDPR item pass 888000000 as their third argument. Their fourth
        // arguments are 20 and 10, the reverse of the order in which they are added.
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ToolTip");

        //GDPR Main tree item
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000000, 2000, 50005, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.Title"), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.users_paragraph));

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.ToolTip");
        //GDPR_LegalTitle
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000100, 888000000, 20, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.Title"), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.Paragraf_16x16));

        toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.ToolTip");
        //GDPR_ProcessingReasonKind
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 888000200, 888000000, 10, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.Title"), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.users_checks));
      }

      // A second settings-or-catalogue block, placed after the GDPR entries so that the storerooms
      // item is added after them.
      if (settingsGranted | catalogueGranted)
      {
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.ToolTip");
        string keywords = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.Keywords");
        // A null from GetString becomes an empty string so that Split cannot throw. An empty
        // string then splits into one empty entry, while "a;b" would give two entries.
        if (keywords == null) keywords = string.Empty;
        keywordList = keywords.Split(';');
        // This is the only item built with the longer constructor. It also takes the keyword
        // array, the string "5.0.3" and two null arguments after the image.
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111006, 111003, 1122, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.Title"), toolTip, keywordList, Quaretix.InShop.Designer.Modules.Properties.Resources.paleta_16x16, "5.0.3", null, null));
      }

      // Depends only on the rights checks, not on the settings right.
      if (userRightsGranted)
      {
        string toolTip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.UsersWithAccess.ToolTip");
        // Its third and fourth arguments, 2000 and 50005, are the same as those of the GDPR item
        // added earlier.
        treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID, 111007, 2000, 50005, InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.UsersWithAccess.Title"), toolTip, Quaretix.InShop.Designer.Modules.Properties.Resources.users_checks));
      }
    }

    public void CreateToolBars(ToolBars toolBars)
    {
    }

    #endregion IDesignerModule Members

    #region Event Handlers

    /// <summary>
    /// Each of the three handlers forwards to the active codebook and does nothing when no codebook
    /// is active. They differ only in the call they make: AddItem, EditItem or DeleteItem.
    /// </summary>
    private void AddItemClick(object sender, EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.AddItem();
    }

    private void EditItemClick(object sender, EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.EditItem();
    }

    private void DeleteItemClick(object sender, EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.DeleteItem();
    }

    #endregion Event Handlers

    #region IDesignerModule Members

    /// <summary>
    /// Creates the control that ClientInstance returns and that Show and DisposingInstance then act
    /// on. Always reports success.
    /// </summary>
    public bool CreatingInstance()
    {
      InstanceInfo.Instance = new ModuleControl();
      return true;
    }

    /// <summary>
    /// Docking to Fill makes the control take up its parent's whole client area. This method reads
    /// InstanceInfo.Instance, so CreatingInstance must have run before it. Always returns true.
    /// </summary>
    public bool Show(System.Windows.Forms.ScrollableControl clientArea)
    {
      InstanceInfo.Instance.Dock = DockStyle.Fill;
      return true;
    }

    /// <summary>
    /// Settings are saved before Dispose, so the control is still alive while they are written.
    /// Clearing the reference afterwards makes ClientInstance return null and makes a later call
    /// skip the block. Returns true whether or not there was anything to dispose.
    /// </summary>
    public bool DisposingInstance()
    {
      if (InstanceInfo.Instance != null)
        lock (InstanceInfo.Instance)
        {
          InstanceInfo.Instance.SaveSettings();
          InstanceInfo.Instance.Dispose();
          InstanceInfo.Instance = null;
        }
      return true;
    }

    /// <summary>
    /// A new MethodInvoker is created for each call and is not kept afterwards. Its result is
    /// returned unchanged.
    /// </summary>
    public object InvokeMethod(string methodName, params object[] parameters)
    {
      return new MethodInvoker().InvokeMethod(methodName, parameters);
    }

    #endregion IDesignerModule Members
  }
}
