/*
 * Shows packing boxes as a codebook grid and opens the editor form for them. PrepareGUI sets the
 * access flags, icons and three default-visible filters. PrepareData loads the boxes into a sorted
 * collection. CellValueNeeded and PaintCellBitmap then fill each cell and colour it from the box's
 * UsageEnabled flag and generic group. GetMasterEditFormForEdit reuses an editor that is already
 * open for a record and otherwise builds a new one around a fresh PackingBoxesCodebookEdit
 * control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Utils;

using Quaretix.InShop.Designer.Codebooks.FilteringControls;
using Quaretix.InShop.Designer.Codebooks.Properties;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
  public class PackingBoxesCodebook : BaseCodebook
  {
    static List<string> _allGroupNames;

    public PackingBoxesCodebook()
    {
      this.HelpTopic = @"objednavky\doprava.html";
      this.GridID = (int)SettingGridID.G300004000_PACKING_BOXES_CODEBOOK;
    }

    /// <summary>
    /// Instantiated through reflection for every new edit form, so each form gets its own editor
    /// control.
    /// </summary>
    readonly System.Type CLIENT_USER_CONTROL_TYPE = typeof(PackingBoxesCodebookEdit);
    public override void InitializeCodebook()
    {
      // Set before base.InitializeCodebook runs, so the flag is already in place during base
      // initialization.
      this.MenuMoveUpDownRecordVisible = true;
      base.InitializeCodebook();
      this.Name = @"PackingBoxesCodebook";
    }

    /// <summary>
    /// In Edit mode, a form already open for the row's primary key is restored if minimized and
    /// activated, and null is returned so no second form appears.
    /// </summary>
    public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
    {
      if (editorMode == EditorModes.Edit)
      {
        MasterEditForm form = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
        if (form != null)
        {
          if (form.WindowState == FormWindowState.Minimized)
            form.WindowState = FormWindowState.Normal;

          form.Activate();
          return null;
        }
      }

      MasterEditForm masterForm =
        new MasterEditForm(GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
      masterForm.Codebook = this;
      masterForm.DataCollection = DataCollection;
      // Insert forms get no Index because they have no existing row.
      if (editorMode != EditorModes.Insert)
        masterForm.Index = index;

      masterForm.ClientUserControl = (UserControl)System.Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);

      return masterForm;
    }

    protected override void SetSyncStructure()
    {
      base.SetSyncStructure();

      syncStructure.SyncType = "SETTINGS"; // jedine v repliku <settings> se provadeji globalni zmeny pres vsechny e-shopy
      syncStructure.SyncEnabled = false;
      syncStructure.DownloadAll = true;
      syncStructure.DownloadChanges = false;
      syncStructure.UploadChanges = true;
      syncStructure.UploadAll = true;
    }


    /// <summary>
    /// Reads all packing boxes and keeps only non-empty Remark values, then sorts them; remarks
    /// "B", "" and "A" give ["A", "B"].
    /// </summary>
    List<string> getAllGroupNames()
    {
      PackingBoxCollection cln = this.Infrastructure.BusinessCore.GetPackingBoxes(false);

      UniqueList result = new UniqueList();
      for (int i = 0; i < cln.Count; i++)
      {
        string remark = cln[i].Remark;
        if (!string.IsNullOrEmpty(remark))
          result.Add(remark);
      }

      result.Sort();
      return result;
    }

    public override void PrepareGUI()
    {
      // Both access checks run before base.PrepareGUI. The list is read-only unless the combined
      // right string is granted, and _settingChangeGranted records the settings right alone.
      this.ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE|MANAGER.ORDERS.CHANGE");
      _settingChangeGranted = Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");

      base.PrepareGUI();
      // the list's title is its own name (as its dialog's caption), not the layout's placeholder
      HeaderText = ModalWindowCaption;

      // Added in this order because PaintCellBitmap uses image index 0 for boxes in use and 1 for
      // the rest.
      ImageList.Images.Add(Resources.kostka);
      ImageList.Images.Add(Resources.kostka_red);

      InfoPanelPosition = InfoPanelPositionEnum.RIGHT;

      // nastaveni filtru
      AddFilterOptions op;
      // Kept in a field so RefreshGrid can check it. The filter works on the IDGenericGroup
      // constraint and shares the codebook tooltip, which is created here if it does not exist
      // yet.
      GenericGroupSelect _groupFilterControl = new GenericGroupSelect();
      _groupFilterControl.GroupType = EnumGenericGroupType.PackingBox;
      this._groupFilterControl = _groupFilterControl;
      op = new AddFilterOptions();
      op.DefaultVisible = true;
      _groupFilterControl.Infrastructure = Infrastructure;
      _groupFilterControl.ConstraintName = "IDGenericGroup";
      if (this.Tip == null)
        this.Tip = new MKToolTip();
      _groupFilterControl.ToolTipControl = this.Tip;
      FilterToolbarControl.AddFilterControl("GroupFilter", _groupFilterControl, op);

      // The size and strength filters are added like the group filter, each visible by default.
      SizeCategoryFilterControl _sizeFilterControl = new SizeCategoryFilterControl();
      _sizeFilterControl.Infrastructure = Infrastructure;
      op = new AddFilterOptions();
      op.DefaultVisible = true;
      FilterToolbarControl.AddFilterControl("SizeFilter", _sizeFilterControl, op);

      StrengthCategoryFilterControl _strengthFilterControl = new StrengthCategoryFilterControl();
      _strengthFilterControl.Infrastructure = Infrastructure;
      op = new AddFilterOptions();
      op.DefaultVisible = true;
      FilterToolbarControl.AddFilterControl("StrengthFilter", _strengthFilterControl, op);
    }

    int langAttrState = 0;

    public override void RefreshGrid()
    {
      base.RefreshGrid();
      if (this._groupFilterControl != null)
      {
      }
    }

    ToolStripItem _labelGroupFilter;
    private GenericGroupSelect _groupFilterControl;
    private bool _settingChangeGranted = true;

    /// <summary>
    /// Copies the sender's fore colour onto the group filter label.
    /// </summary>
    private void GroupFilter_ForeColorChanged(object sender, System.EventArgs e)
    {
      ToolStripItem item = sender as ToolStripItem;
      this._labelGroupFilter.ForeColor = item.ForeColor;
    }

    public override void PrepareData()
    {
      // Rows are cleared before the collection is replaced, so no row points at the old data.
      this.DataGrid.Rows.Clear();
      DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetPackingBoxes(false));
    }

    protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
    {
      base.PaintCellBitmap(sender, e);

      // The row index maps to a box through GetItemFromCollection.
      PackingBox obj = (PackingBox)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);
      if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
      {
        if (obj.UsageEnabled)
          e.ImageIndex = 0;
        else
          e.ImageIndex = 1;
      }

      // A box that is not in use, or whose group is disabled including through its parents, gets a
      // pale red background in every cell of its row.
      if (!obj.UsageEnabled || (obj.GenericGroup != null && !obj.GenericGroup.IsEnabledWithParents))
        e.GridViewCellPaintingEventArgs.CellStyle.BackColor = System.Drawing.Color.FromArgb(255, 220, 220);

      // Only the groupname column also turns its text red, and only for the disabled-group case.
      if (DataGrid.Columns[e.GridViewCellPaintingEventArgs.ColumnIndex].Name.ToLower() == "groupname" && 
          (obj.GenericGroup != null && !obj.GenericGroup.IsEnabledWithParents)
        )
      {
        e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = System.Drawing.Color.Red;
      }

    }

    /// <summary>
    /// Matches column names without regard to case. Unmatched columns, and any exception while
    /// reading a value, fall back to the base handler.
    /// </summary>
    protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
    {
      try
      {
        if (this.DataGrid.Columns[e.ColumnIndex].Name.ToLower() == "textid")
        {
          e.Value = ((PackingBox)GetItemFromCollection(e.RowIndex)).TextID;
        }
        else
          if (this.DataGrid.Columns[e.ColumnIndex].Name.ToLower() == "ordering")
        {
          e.Value = ((PackingBox)GetItemFromCollection(e.RowIndex)).Ordering;
        }
        else
          if (this.DataGrid.Columns[e.ColumnIndex].Name.ToLower() == "strengthcategory")
        {
          EnumBoxStrengthCategory strengthCategory = ((PackingBox)GetItemFromCollection(e.RowIndex)).StrengthCategory;
          e.Value = getText(@"EnumBoxStrengthCategory." + strengthCategory.ToString());
        }
        else
          if (this.DataGrid.Columns[e.ColumnIndex].Name.ToLower() == "groupname")
        {
          long groupId = ((PackingBox)GetItemFromCollection(e.RowIndex)).IDGenericGroup;
          // int.MinValue marks a box with no group, so the cell stays empty; otherwise the group's
          // TextID is shown.
          if (groupId == int.MinValue)
            e.Value = string.Empty;
          else
          {
            GenericGroup grp = Infrastructure.BusinessCore.GetGenericGroup(groupId, true);
            e.Value = grp.TextID;
          }
        }
        else
          base.CellValueNeeded(sender, e);
      }
      catch (System.Exception)
      {
        base.CellValueNeeded(sender, e);
      }

      // Column 0 text is prefixed with spaces so it sits clear of the icon painted in that column.
      if (e.ColumnIndex == 0)
        e.Value = @"       " + e.Value;
    }

    /// <summary>
    /// Adds no rule of its own to the base check.
    /// </summary>
    public override bool CanDeleteItem(BaseBusinessObject obj)
    {
      return base.CanDeleteItem(obj);
    }

    /// <summary>
    /// PrepareGUI also uses this as HeaderText. It is empty while Infrastructure is null.
    /// </summary>
    public override string ModalWindowCaption
    {
      get
      {
        if (Infrastructure != null)
          return Infrastructure.LanguageManager.GetString(591);
        return string.Empty;
      }
    }
  }
}
