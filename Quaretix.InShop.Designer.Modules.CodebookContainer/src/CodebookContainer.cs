/*
 * Registers the codebook editors as a designer module: it reports a fixed identity and layout,
 * keeps the host's infrastructure, invoker and module object in the static InstanceInfo, and adds
 * one navigation tree item per codebook. Other classes here read those static fields instead of
 * receiving them as arguments. InitInfrastructure must therefore run before CreateTreeItems, which
 * reads InstanceInfo.Infrastructure and ModuleInstance. CreatingInstance must run before Show or
 * the click handlers, which dereference InstanceInfo.Instance. DisposingInstance saves grid
 * layouts and then clears the shared control, so a later CreatingInstance starts again from an
 * empty cache. Named calls from other modules go through a new MethodInvoker on each call.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing.Drawing2D;

using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.Components;
using Quaretix.InShop.Designer.Data;
using Quaretix.InShop.Designer.Language;
using Quaretix.InShop.Designer.Modules.Menu;

namespace Quaretix.InShop.Designer.Modules {
	public class CodebookContainer: IDesignerModule
  {
    #region IDesignerModule Members

    /// <summary>
    /// A constant literal is parsed on every read, so each call yields an equal Guid.
    /// </summary>
    public Guid ModuleUniqueID
    {
      get
      {
        return new Guid("{FDFE6679-F551-4773-96A9-3E84B009E92F}");
      }
    }

    /// <summary>
    /// The name comes from the runtime type, not a literal.
    /// InstanceInfo.GetSQLConfigModuleSectionName turns it into "Modules.CodebookContainer".
    /// </summary>
    public string ModuleName
    {
      get
      {
        return GetType().Name;
      }
    }

    /// <summary>
    /// Single-instance, matching the one static InstanceInfo.Instance slot that all code here
    /// shares.
    /// </summary>
    public DesignerModuleInstanceType InstanceType
    {
      get
      {
        return DesignerModuleInstanceType.SingleInstanceModule;
      }
    }

    public DesignerModuleLayoutType LayoutType
    {
      get
      {
        return DesignerModuleLayoutType.OnlyClientArea;
      }
    }


    /// <summary>
    /// Returns the control made by CreatingInstance. It is null before that call and after
    /// DisposingInstance.
    /// </summary>
    public UserControl ClientInstance
    {
      get
      {
        if (InstanceInfo.Instance == null)
          return null;
        return InstanceInfo.Instance;
      }
    }

    /// <summary>
    /// Disposal is never refused, so the host may call DisposingInstance at any point.
    /// </summary>
    public bool CanDispose
    {
      get
      {
        // je na nas jak se rozhodneme zda je mozne dany modul zrusit
        return true;
      }
    }

    /// <summary>
    /// Stores the host objects in static fields that every class in the module reads. ModuleControl
    /// passes Infrastructure and Invoker to CodebookHelper whenever it creates a codebook, so this
    /// must run first. A second call replaces all three for every reader.
    /// </summary>
    public void InitInfrastructure(DesignerInfrastructure infrastructure, IDesignerModule moduleInstance, InterModuleMethodInvoker invoker)
    {
      InstanceInfo.Infrastructure = infrastructure;
      InstanceInfo.Invoker = invoker;
      InstanceInfo.ModuleInstance = moduleInstance;
    }

    /// <summary>
    /// Contributes no menu entries.
    /// </summary>
    public void CreateMenuItems(MenuItems menuItems)
    {
    }

    /// <summary>
    /// Builds one TreeItemInfo per codebook, each stamped with this module's ID and a
    /// DesignerModuleAgend value of its own. Each item pairs a localized title with a tooltip
    /// looked up by key. The third argument is usually a category value, either scCatalogsCategoy
    /// or scGeneralCategory. For general-category items the fourth argument repeats the item's own
    /// enum value. Elsewhere it is a literal number.
    /// </summary>
    public void CreateTreeItems(TreeItems treeItems)
    {
      // One variable is reused for every tooltip. Each lookup overwrites it just before its item
      // is built, so a lookup must stay directly above its own constructor when blocks are moved.
      string tooltip = "";
      // Tooltips are looked up by dotted keys. Most titles below use the numeric GetString
      // overload instead.
      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Manufacturers.ToolTip");
      TreeItemInfo tick3 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                              (int)DesignerModuleAgend.catManufacturers,
                              (int)DesignerModuleAgend.scCatalogsCategoy,
                              1102,
                              InstanceInfo.Infrastructure.LanguageManager.GetString(350), // producenti
                              tooltip,
                              Properties.Resources.house_2_small);

      treeItems.Items.Add(tick3);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Suppliers.ToolTip");
      TreeItemInfo tick4 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                              (int)DesignerModuleAgend.catSuppliers,
                              (int)DesignerModuleAgend.scCatalogsCategoy,
                              1103,
                              InstanceInfo.Infrastructure.LanguageManager.GetString(330), // dodavatele
                              tooltip,
                              Properties.Resources.house_2_small);
      treeItems.Items.Add(tick4);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.ComponentGroups.ToolTip");
      TreeItemInfo tick5 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                              (int)DesignerModuleAgend.catComponentGroups,
                              (int)DesignerModuleAgend.scCatalogsCategoy,
                              2000,
                              InstanceInfo.Infrastructure.LanguageManager.GetString(877), // skupiny komponent
                              tooltip,
                              Properties.Resources.komponenta_sestavy);
      treeItems.Items.Add(tick5);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Languages.ToolTip");
      TreeItemInfo tick = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
                              (int)DesignerModuleAgend.catLanguages,
                              (int)DesignerModuleAgend.scGeneralCategory,
                              (int)DesignerModuleAgend.catLanguages,
                              InstanceInfo.Infrastructure.LanguageManager.GetString(291), // jazyky
                              tooltip,
                              Properties.Resources.languages);
      treeItems.Items.Add(tick);
      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Countries.ToolTip");
      TreeItemInfo tick2 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catCountries,
        (int)DesignerModuleAgend.scGeneralCategory,
        (int)DesignerModuleAgend.catCountries,
        InstanceInfo.Infrastructure.LanguageManager.GetString(275), // zeme
        tooltip, 
        Properties.Resources.countries);
      treeItems.Items.Add(tick2);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Currencies.ToolTip");
      TreeItemInfo tick6 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catCurrencies,
        (int)DesignerModuleAgend.scGeneralCategory,
        (int)DesignerModuleAgend.catCurrencies,
        InstanceInfo.Infrastructure.LanguageManager.GetString(300), // meny
        tooltip,
        Properties.Resources.currencies2);

      treeItems.Items.Add(tick6);
      
      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PriceLists.ToolTip");
      TreeItemInfo tick7 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catPriceLists,
        (int)DesignerModuleAgend.scCatalogsCategoy,
        1110,
        InstanceInfo.Infrastructure.LanguageManager.GetString(893), // cenove hladiny
        tooltip,
        Properties.Resources._filter);

      treeItems.Items.Add(tick7);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.VatRates.ToolTip");
      TreeItemInfo tick8 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catVATRates,
        (int)DesignerModuleAgend.scGeneralCategory,
        (int)DesignerModuleAgend.catVATRates,
        InstanceInfo.Infrastructure.LanguageManager.GetString(390), // sazby DPH
        tooltip,
        Properties.Resources.sazbydph);

      treeItems.Items.Add(tick8);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.AccountGroups.ToolTip");
      TreeItemInfo tick9 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catAccountGroups,
        (int)DesignerModuleAgend.scGeneralCategory,
        (int)DesignerModuleAgend.catAccountGroups,
        InstanceInfo.Infrastructure.LanguageManager.GetString(410), // skupiny zakazniku
        tooltip,
        Properties.Resources.skupiny_zakazniku_strom);

      treeItems.Items.Add(tick9);
      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Payments.ToolTip");
      TreeItemInfo tick111 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catPayments,
        (int)DesignerModuleAgend.scGeneralCategory,
        2004,
        InstanceInfo.Infrastructure.LanguageManager.GetString(961), // Platebni metody
        tooltip,
        Properties.Resources.platebni_metody

        );
      treeItems.Items.Add(tick111);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Deliveries.ToolTip");
      TreeItemInfo tick112 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catDeliveryMethods,
        (int)DesignerModuleAgend.scGeneralCategory,
        2005,
        InstanceInfo.Infrastructure.LanguageManager.GetString(590), // doruci metody
        tooltip,
        Properties.Resources.dorucovaci_metody
        );
      treeItems.Items.Add(tick112);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");
      TreeItemInfo tick1111 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catShopProperties,
        (int)DesignerModuleAgend.scCatalogsCategoy,
        1111,
        InstanceInfo.Infrastructure.LanguageManager.GetString(785), // vlastnosti eshopu
        tooltip,
        Properties.Resources.dockpanel);
      treeItems.Items.Add(tick1111);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.PropertyGroups.ToolTip");
      // Property groups and properties pass catShopProperties as the third argument instead of a
      // category value. catShopProperties is itself the item added just above.
      TreeItemInfo tick11111 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catPropertyGroups,
        (int)DesignerModuleAgend.catShopProperties,
        1,
        InstanceInfo.Infrastructure.LanguageManager.GetString(786), // skupiny vlastnosti
        tooltip,
        Properties.Resources._filter_root);
      treeItems.Items.Add(tick11111);

      // Uses the same tooltip key as the shop properties item above, so both items show the same
      // tooltip text.
      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Properties.ToolTip");
      TreeItemInfo tick111111 = new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catProperties,
        (int)DesignerModuleAgend.catShopProperties,
        2,
        InstanceInfo.Infrastructure.LanguageManager.GetString(787), // vlastnosti
        tooltip,
        Properties.Resources._filter_condition);
      treeItems.Items.Add(tick111111);

      tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ToolTip");
			// The GDPR entry is added inline, without a local variable. Both its title and its
			// tooltip come from dotted keys, and its third argument is the literal 2000 rather
			// than an enum value.
			treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
				(int)DesignerModuleAgend.catGDPR,
				2000,
				50005,
				InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.Title"),
				tooltip,
				Properties.Resources.users_paragraph
				));

			tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.ToolTip");
			// Both GDPR sub-items pass catGDPR, the item added just above, as their third
			// argument.
			treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
				(int)DesignerModuleAgend.catGDPRLegalTitles,
				(int)DesignerModuleAgend.catGDPR,
				20,
				InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.LegalTitles.Title"),
				tooltip,
				Properties.Resources.Paragraf_16x16
				));

			tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.ToolTip");
			treeItems.Items.Add(new TreeItemInfo(InstanceInfo.ModuleInstance.ModuleUniqueID,
				(int)DesignerModuleAgend.catGDPRProcessingReasonKind,
				(int)DesignerModuleAgend.catGDPR,
				10,
				InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.GDPR.ProcessingReasonKinds.Title"),
				tooltip,
				Properties.Resources.users_checks
				));

			tooltip = InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.ToolTip");
			// A missing keyword string is replaced by string.Empty so Split never runs on null. A
			// value such as "a;b;c" gives three keywords.
			string[] keywords = (InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.Keywords") ?? string.Empty).Split(';');
      // Storerooms uses a longer TreeItemInfo overload. It also takes the keyword array and three
      // trailing arguments after the image.
      treeItems.Items.Add(new TreeItemInfo(
				InstanceInfo.ModuleInstance.ModuleUniqueID,
        (int)DesignerModuleAgend.catStorerooms,
        (int)DesignerModuleAgend.scCatalogsCategoy,
        1122,
				InstanceInfo.Infrastructure.LanguageManager.GetString("CodebookContainer.AgendTreeItem.Storerooms.Title"),
				tooltip,
				keywords,
				Properties.Resources.paleta_16x16, "5.0.3", null, null));
    }

    /// <summary>
    /// Contributes no toolbars.
    /// </summary>
    public void CreateToolBars(ToolBars toolBars)
    {
    }

    /// <summary>
    /// Forwards to the active codebook. It does nothing until some Show* call has activated one,
    /// but it needs CreatingInstance to have run.
    /// </summary>
    private void AddItemClick(object sender, System.EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.AddItem();
    }

    /// <summary>
    /// Same guard as AddItemClick, forwarding to EditItem.
    /// </summary>
    private void EditItemClick(object sender, System.EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.EditItem();
    }

    /// <summary>
    /// Same guard as AddItemClick, forwarding to DeleteItem.
    /// </summary>
    private void DeleteItemClick(object sender, System.EventArgs e)
    {
      if (InstanceInfo.Instance.ActiveCodebook != null)
        InstanceInfo.Instance.ActiveCodebook.DeleteItem();
    }

    /// <summary>
    /// Puts a new control into the shared slot that ClientInstance and the click handlers read. It
    /// always reports success.
    /// </summary>
    public bool CreatingInstance()
    {
      InstanceInfo.Instance = new ModuleControl();

      return true;
    }

    /// <summary>
    /// Only sets Fill docking, so the control stretches over whatever parent holds it. It throws if
    /// CreatingInstance has not run.
    /// </summary>
    public bool Show(ScrollableControl clientArea)
    {
      InstanceInfo.Instance.Dock = DockStyle.Fill;
      return true;
    }

    /// <summary>
    /// SaveSettings runs before Dispose so each codebook's grid definition is written while the
    /// codebooks still exist. The slot is then cleared so ClientInstance returns null. The method
    /// returns true even when there was nothing to dispose.
    /// </summary>
    public bool DisposingInstance()
    {
      if (InstanceInfo.Instance != null)
      {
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
    /// Each call builds its own MethodInvoker, so nothing carries over between calls. Its result is
    /// returned unchanged.
    /// </summary>
    public object InvokeMethod(string methodName, params object[] parameters)
    {
      MethodInvoker invoker = new MethodInvoker();
      return invoker.InvokeMethod(methodName, parameters);
    }

    #endregion

  }
}
