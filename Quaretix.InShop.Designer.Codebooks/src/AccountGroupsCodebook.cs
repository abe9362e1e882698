/*
 * Account groups codebook screen built on BaseCodebook. PrepareData loads the groups into a sorted
 * collection and then runs the licence count check from the designer partial. PrepareGUI sets
 * read-only mode from access rights, sets the header and row image, and adds a filter toolbar
 * button once. That button opens a popup for editing the active profile's default filters, and its
 * closing handlers either save changed filters or refresh the profile. GetMasterEditFormForEdit
 * brings an already open edit form to the front, or builds a new one that hosts
 * AccountGroupsCodebookEdit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
  public partial class AccountGroupsCodebook: BaseCodebook
  {
    /// <summary>
    /// A new instance of this control type is created through Activator for every edit form that
    /// GetMasterEditFormForEdit builds.
    /// </summary>
    Type CLIENT_USER_CONTROL_TYPE = typeof(AccountGroupsCodebookEdit);

    public AccountGroupsCodebook()
    {
      this.ExportFileName = "ACCOUNTGROUP";
      this.ImportFileName = "ACCOUNTGROUP";

      this.InfoPanelPosition = BaseCodebook.InfoPanelPositionEnum.RIGHT;
    }

    /// <summary>
    /// In this level we just set existance of some metods of the IS3Base class (or none)
    /// </summary>
    protected override void SetSyncStructure()
    {
      base.SetSyncStructure();
      syncStructure.SyncType = "SETTINGS";
      syncStructure.SyncEnabled = false;
      syncStructure.DownloadAll = true;
      syncStructure.DownloadChanges = false;
      // Both upload flags take ReadOnly as it stands when this method runs, so uploads are on only
      // for a codebook that is not read-only.
      syncStructure.UploadChanges = !ReadOnly;
      syncStructure.UploadAll = !ReadOnly;
    }

    public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
    {
      if(editorMode == EditorModes.EDIT)
      {
        // In EDIT mode, a form already open for the same primary key is restored and focused, and
        // null is returned instead of a second form.
        MasterEditForm masterEditForm = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
        if(masterEditForm != null)
        {
          if(masterEditForm.WindowState == FormWindowState.Minimized)
            masterEditForm.WindowState = FormWindowState.Normal;
          masterEditForm.Activate();
          return null;
        }
      }

      MasterEditForm me = new MasterEditForm(this.GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
      me.Codebook = this;
      me.DataCollection = DataCollection;
      // ADD mode leaves Index unset, because no existing row is being edited.
      if(editorMode != EditorModes.ADD)
        me.Index = index;

      me.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);

      return me;
    }

    public override void DeletingItem(BaseBusinessObject obj)
    {
      // The cast assumes obj is an AccountGroup. When a personal discount exists, the group is
      // prepared, the discount is removed and the group is saved.
      AccountGroup accGroup = (AccountGroup)obj;

      // *** delete allways
      if(accGroup.RightsHolder.PersonalDiscount != null)
      {
        accGroup.PrepareForUpdate();
        accGroup.RightsHolder.RemovePersonalDiscount();
        accGroup.Save();
      }
    }

    public override void PrepareGUI()
    {
      // The access check runs before base.PrepareGUI, so ReadOnly is already set while the base
      // prepares the screen.
      this.ReadOnly = !this.Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE|MANAGER.CUSTOMERS.CHANGE");

      base.PrepareGUI();
      this.HeaderText = this.Infrastructure.LanguageManager.GetString(410);


      // PaintCellBitmap gives cells of the name column image index 0.
      this.ImageList.Images.Add(Quaretix.InShop.Designer.Codebooks.Properties.Resources.kostka);

      // The flag keeps repeated PrepareGUI calls from adding a second filter button to the
      // ToolStrip.
      if(!_buttonCreated)
      {
        // prida tlacitko filtru
        ToolStripButton tlacitkoFiltry = new ToolStripButton(this.getText("btnFiltersForAllCustomers"));
        tlacitkoFiltry.CheckOnClick = false;
        tlacitkoFiltry.ToolTipText = this.getText("btnFiltersForAllCustomers.ToolTip");
        tlacitkoFiltry.Click += new EventHandler(btnFiltersForAllCustomers_Click);
        tlacitkoFiltry.Image = Quaretix.InShop.Designer.Codebooks.Properties.Resources.filter;
        this.ToolStrip.Items.Add(tlacitkoFiltry);

        _buttonCreated = true;
      }
    }
    private bool _buttonCreated = false;

    void btnFiltersForAllCustomers_Click(object sender, EventArgs e)
    {
      // nacist si defaultni hodnoty filtru do ovladaciho prvku profilu a profil nastavit
      ToolStripButton tlacitko = sender as ToolStripButton;
      FiltersForRightsHolderControl fc = new FiltersForRightsHolderControl();
      fc.Infrastructure = Infrastructure;

      FilterForRightsHolderCollection filters = this.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultProductFilters") as FilterForRightsHolderCollection;
      fc.Filters = filters;

      fc.Owner = this.Infrastructure.BusinessCore.ActiveProfile.GetValue("DefaultRightsHolder") as RightsHolder;
      
      PKPopup popup = new PKPopup(fc);
      popup.Closing += new ToolStripDropDownClosingEventHandler(PopupDefaultFilters_Closing);
      popup.Closed += new ToolStripDropDownClosedEventHandler(PopupDefaultFilters_Closed);
      // The popup is kept in the button's Tag.
      tlacitko.Tag = popup;
      // The point is the button's lower-left corner, converted from toolstrip coordinates to
      // screen coordinates so the popup opens just below the button.
      Point point = tlacitko.Owner.PointToScreen(new Point(tlacitko.Bounds.Location.X, tlacitko.Bounds.Location.Y + tlacitko.Height));
      popup.Show(point);
    }

    void PopupDefaultFilters_Closing(object sender, ToolStripDropDownClosingEventArgs e)
    {
      PKPopup popup = sender as PKPopup;
      FiltersForRightsHolderControl fc = popup.Content as FiltersForRightsHolderControl;
      // Closing is cancelled while the filter control reports Editing, so an unfinished edit is
      // not cut off.
      if(fc.Editing)
        e.Cancel = true;
    }

    void PopupDefaultFilters_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
      PKPopup popup = sender as PKPopup;
      if(!popup.Cancelled)
      {
        FiltersForRightsHolderControl fc = popup.Content as FiltersForRightsHolderControl;

        // Only a CHANGED total save state marks the active profile for sending and saves it. A
        // cancelled popup refreshes the profile instead, dropping the edits.
        if(fc.Filters.GetTotalSaveState() == EnumSaveState.CHANGED)
        {
          this.Infrastructure.BusinessCore.ActiveProfile.MarkAsSend();
          this.Infrastructure.BusinessCore.ActiveProfile.Save();
        }
      }
      else
      {
        this.Infrastructure.BusinessCore.ActiveProfile.Refresh();
      }
    }

    public override void PrepareData()
    {
      DataCollection = new SortedCollection(this.Infrastructure.BusinessCore.GetAccountGroups());

      // CheckRestrictions runs after DataCollection is assigned, because it reads
      // DataCollection.Count.
      CheckRestrictions();
    }

    public override string ModalWindowCaption
    {
      get
      {
        // Returns an empty caption while Infrastructure is not yet set.
        if(Infrastructure != null)
          return this.Infrastructure.LanguageManager.GetString(411);

        return string.Empty;
      }
    }
  }
}
