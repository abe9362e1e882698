/*
 * Runs the wizard page that decides which records go into the export. LoadConfig reads the shared
 * ExportData, sets the radio buttons and fills the filter list from a FilterManager. It holds an
 * event-lock counter while doing so, so these programmatic changes do not raise StateChanged.
 * After loading, a change of filter selection raises StateChanged so the wizard re-reads
 * CanContinue. FillData writes the choice back into ExportData.ExportFilter, and it runs from
 * ValidateForm and from both profile buttons. The add and edit buttons open filter dialogs, reload
 * the list and reselect the affected filter by ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Quaretix.InShop.UserFilters;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.PanelUserFilters;
using Quaretix.InShop.DataExchange;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
  /// <summary>
  /// Wizard page choosing what to export: all records, records matching a saved filter, or only the
  /// marked IDs. FillData writes the choice into ExportData.ExportFilter, which is null for all
  /// records. The current choice can also be saved as an export profile.
  /// </summary>
  public class UserExportFilters : System.Windows.Forms.UserControl, IWizzardItem
  {
    private RadioButton rbWithoutFilters;
    private RadioButton rbWithFilters;
    private GroupBox gbFilter;
    private Button btnAddFilter;
    private Button btnEditFilter;
    private ComboBox cbfilters;
    private ToolTip toolTip1;
    private RadioButton rbExportSelected;
    private TextBox eFilterValue;
    private Label lblFilterValue;
    private GroupBox groupBox1;
    private Button btnSaveProfile;
    private Button btnSaveProfileAs;
    private Panel panelFiltering;
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Set only in LoadConfig, and FillData, the filter buttons and the profile buttons all
    /// dereference it, so LoadConfig has to run before any of them.
    /// </summary>
    private ExportData _data = null;
    /// <summary>
    /// Nesting counter: LoadConfig locks and then calls LoadFilters, which locks again.
    /// StateChanged is suppressed while the counter is above zero, so programmatic changes during
    /// loading don't notify the wizard.
    /// </summary>
    private int _eventsLock = 0;

    public UserExportFilters()
    {
      InitializeComponent();
    }

    #region IWizzardItem Members

    /// <summary>
    /// Raised only through RaiseStateChanged, which is called only from the filter list's selection
    /// handler; toggling the radio buttons does not raise it.
    /// </summary>
    public event EventHandler StateChanged;

    public WizardPagesList Pages { get; set; }

    /// <summary>
    /// Never blocks the wizard; the data is written only when the selection is complete.
    /// </summary>
    bool IWizzardItem.ValidateForm()
    {
      // With the filter option chosen but no filter picked, FillData is skipped and ExportData
      // keeps whatever filter it already had.
      if (CanContinue)
        ((IWizzardItem)this).FillData();
      return true;
    }

    public bool CanContinue
    {
      get
      {
        bool canContinue = true;
        if (this.rbWithFilters.Checked)
        {
          // The filter option needs a filter picked in the list; the other options are always
          // complete.
          canContinue = this.cbfilters.SelectedIndex > -1;
        }

        return canContinue;
      }
    }

    void IWizzardItem.LoadConfig(IExchangeData ExchangeData)
    {
      // Locked before the try so the unlock in finally always pairs with it, even when the cast
      // below throws InvalidCastException.
      this.lockEvents();

      try
      {
        this._data = (ExportData)ExchangeData;
        this.UpdateTexts();

        // Filtering is offered only when the schema is not bound and does not put several
        // collections in one file; otherwise all records are forced.
        bool bound = !this.IsBind() && !_data.MoreCollectionsInOneFile;
        if (bound)
        {
          this.rbWithFilters.Enabled = true;
          // These radio buttons share one panel, so each Checked = true unchecks the others and
          // the last true assignment wins. A filter carrying SelectedIDs therefore ends on
          // "without filters" here, and on "export selected" below if that option is shown.
          this.rbWithFilters.Checked = this._data.ExportFilter != null;
          this.rbWithoutFilters.Checked = this._data.ExportFilter == null || this._data.ExportFilter.SelectedIDs != null;
          // The marked-records option appears only when ExportData carries a list of marked IDs.
          this.rbExportSelected.Visible = this._data.SelectedIDs != null;

          // Raises the counter from 1 to 2 and back to 1, so the list's selection events during
          // loading stay silent.
          this.LoadFilters();
        }
        else
        {
          // Both other options end up unchecked or hidden here, so FillData will later write a
          // null filter, meaning all records.
          rbWithFilters.Enabled = false;
          rbWithoutFilters.Checked = true;
          rbExportSelected.Visible = false;
        }

        if (rbExportSelected.Visible)
        {
          // The localized label receives the number of marked IDs, replacing the plain text set by
          // UpdateTexts.
          rbExportSelected.Text = InstanceInfo.Infrastructure.LanguageManager.FormatCountString(
            InstanceInfo.Infrastructure.LanguageManager.GetString(this, @"rbExportSelectedWithCount"), _data.SelectedIDs.Count);
          // When true, this wins over the assignments above because it comes last.
          rbExportSelected.Checked = _data.ExportFilter != null && _data.ExportFilter.SelectedIDs != null;
        }

        // Saving changes needs an existing profile. Saving under a new name is always available.
        btnSaveProfile.Enabled = _data.SelectedProfile != null;
      }
      finally
      {
        this.unlockEvents();
      }
    }

    private bool IsBind()
    {
      // The first child of the root element names the exchange component; with no child the schema
      // counts as not bound.
      XmlNode node = _data.ExportXmlSchema.SelectSingleNode("/*/*");
      if (node != null)
      {
        string exchComponentName = node.Name;
        Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfig exchConfig =
          new Quaretix.InShop.BusinessLayer.DataExchangeConfig.ExchConfig(_data.ExportXmlSchema, exchComponentName);

        return exchConfig.Bind;
      }
      else
        return false;
    }

    /// <summary>
    /// Rebuilds the list from the module's filters, clears the typed value, then reselects the
    /// filter whose ID matches ExportData.ExportFilter and restores its external value. Any value
    /// typed before a reload is lost unless it was already written into ExportData.
    /// </summary>
    private void LoadFilters()
    {
      lockEvents();
      try
      {
        // Paired with EndUpdate in the finally below, so the combo box resumes painting even if
        // loading throws.
        this.cbfilters.BeginUpdate();

        try
        {
          this.cbfilters.Items.Clear();
          // The list items come from this fresh manager. getSelectedFilter maps them by ID to the
          // shared manager's instances.
          FilterManager fmgr = new FilterManager(InstanceInfo.Infrastructure);
          this.eFilterValue.Text = string.Empty;
          // ModuleGuid must be a valid GUID string, otherwise the Guid constructor throws
          // FormatException.
          List<Filter> flist = fmgr.GetAllFilters(new Guid(_data.ModuleGuid));
          this.cbfilters.Items.AddRange(flist.ToArray());

          // selectneme filtr, ktery se nachazi v ExportData, pokud tam je
          this.cbfilters.SelectedIndex = -1;
          if (this._data.ExportFilter != null)
          {
            // The first ID match wins. With no match the index stays -1, so CanContinue is false
            // while the filter option is checked.
            for (int i = 0; i < this.cbfilters.Items.Count; i++)
            {
              if ((this.cbfilters.Items[i] as Filter).ID == this._data.ExportFilter.ID)
              {
                this.cbfilters.SelectedIndex = i;
                break;
              }
            }

            Filter filter = getSelectedFilter();
            if (filter != null && filter.NeedValue)
            {
              // The text box is filled only when a value was stored; otherwise it stays empty.
              if (this._data.ExportFilter.ExternalValue != null)
                this.eFilterValue.Text = this._data.ExportFilter.ExternalValue.ToString();
            }
          }
        }
        finally
        {
          this.cbfilters.EndUpdate();
        }
      }
      finally
      {
        unlockEvents();
      }
    }

    private void lockEvents()
    {
      this._eventsLock++;
    }

    private void unlockEvents()
    {
      // Extra unlocks cannot drive the counter below zero.
      if (this._eventsLock > 0) this._eventsLock--;
    }

    private bool isEventsLocked()
    {
      return this._eventsLock > 0;
    }

    private void RaiseStateChanged()
    {
      // Checked first, so while LoadConfig or LoadFilters is running, listeners are not notified
      // at all.
      if (isEventsLocked()) return;
      if (StateChanged != null)
        StateChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Returns the filter as held by the shared FilterManager, looked up by the list item's ID, or
    /// null with no selection.
    /// </summary>
    private Filter getSelectedFilter()
    {
      if (this.cbfilters.SelectedIndex == -1) return null;

      // The shared manager held by the infrastructure, not the one LoadFilters created; lookup is
      // by the list item's ID.
      FilterManager fmgr = (FilterManager)InstanceInfo.Infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
      return fmgr.GetFilter((this.cbfilters.SelectedItem as Filter).ID);
    }

    void IWizzardItem.FillData()
    {
      // Checking SelectedItem as well means the filter option with nothing picked writes null, the
      // same as all records.
      if (this.rbWithFilters.Checked && this.cbfilters.SelectedItem != null)
      {
        Filter filter = getSelectedFilter();
        if (filter.NeedValue)
        {
          // The typed value goes into a copy, so the filter object held by the manager keeps its
          // conditions unchanged.
          Filter clone = new Filter();
          filter.CopyTo(clone);

          #region Naplneni externi hodnoty do filtru

          // Receives the text box content as typed, including an empty string.
          clone.SetValueInConditions(this.eFilterValue.Text, true);

          #endregion

          _data.ExportFilter = clone;
        }
        else
          _data.ExportFilter = filter;
      }
      else
        _data.ExportFilter = null;

      // The marked-records option overrides any filter choice above with a filter holding only the
      // IDs, copied into an array.
      bool addSelectedFilter = rbExportSelected.Checked && rbExportSelected.Visible && _data.SelectedIDs != null;
      if (addSelectedFilter)
      {
        Filter selectedFilter = new Filter();
        selectedFilter.SelectedIDs = _data.SelectedIDs.ToArray();
        _data.ExportFilter = selectedFilter;
      }
    }

    /// <summary>
    /// Nothing runs on this page, so the wizard is always allowed to cancel.
    /// </summary>
    bool IWizzardItem.CancelAction()
    {
      return true;
    }

    #endregion

    private void btnEditFilter_Click(object sender, System.EventArgs e)
    {
      Filter f = this.cbfilters.SelectedItem as Filter;
      FilterManager fmgr = (FilterManager)InstanceInfo.Infrastructure.GetObjectFromHashtable(DesignerInfrastructure.ObjectIdentifier.FilterManager);
      // Re-read from the shared manager, so the dialog edits and SaveFilter persists that instance
      // rather than the list item.
      f = fmgr.GetFilter(f.ID);

      // Saving and reloading happen only when the dialog reports a confirmed edit.
      if (FilterEditHelper.EditFilter(InstanceInfo.Infrastructure, new Guid(_data.ModuleGuid), f))
      {
        Cursor.Current = Cursors.WaitCursor;
        try
        {
          // The wait cursor is reset in finally even if saving throws.
          fmgr.SaveFilter(f);
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }

        // Reloading replaces all items, so the edited filter is reselected by ID.
        LoadFilters();
        foreach (Filter flt in this.cbfilters.Items)
        {
          if (flt.ID == f.ID)
          {
            this.cbfilters.SelectedItem = flt;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Runs on both check and uncheck. The value label and box sit inside gbFilter, so disabling
    /// the group also disables them whatever needValue is.
    /// </summary>
    private void rbWithFilters_CheckedChanged(object sender, EventArgs e)
    {
      gbFilter.Enabled = rbWithFilters.Checked;
      Filter f = getSelectedFilter();
      bool needValue = false;
      if (f != null)
      {
        needValue = f.NeedValue;
      }

      this.lblFilterValue.Enabled = needValue;
      this.eFilterValue.Enabled = needValue;
    }

    private void UpdateTexts()
    {
      // Called from LoadConfig before the option states are set. The marked-records label may be
      // overwritten afterwards with its count version.
      this.gbFilter.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2673);
      this.rbWithFilters.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2672);
      this.rbWithoutFilters.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(2671);
      this.rbExportSelected.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, @"rbExportSelected");
      this.toolTip1.SetToolTip(this.btnAddFilter, InstanceInfo.Infrastructure.LanguageManager.GetString(2675));
      this.toolTip1.SetToolTip(this.btnEditFilter, InstanceInfo.Infrastructure.LanguageManager.GetString(2674));
      this.toolTip1.SetToolTip(this.rbExportSelected, InstanceInfo.Infrastructure.LanguageManager.GetString(this, @"rbExportSelected.ToolTip"));

      this.lblFilterValue.Text = InstanceInfo.Infrastructure.LanguageManager.GetString(this, @"lblFilterValue");
    }

    private void cbfilters_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Keeps the edit handler from running without a selection, since it dereferences the
      // selected item.
      this.btnEditFilter.Enabled = this.cbfilters.SelectedIndex > -1;

      bool needValue = false;
      Filter f = getSelectedFilter();
      if (f != null)
      {
        needValue = f.NeedValue;
        // The tooltip is replaced only for filters that need a value; otherwise the previous
        // tooltip text stays.
        if (needValue) toolTip1.SetToolTip(this.eFilterValue, f.ToolTip);
      }

      this.lblFilterValue.Enabled = needValue;
      this.eFilterValue.Enabled = needValue;

      // Lets the wizard re-read CanContinue; suppressed while the list is being loaded.
      RaiseStateChanged();
    }

    private void btnAddFilter_Click(object sender, EventArgs e)
    {
      // The list is reloaded first so the new filter index is computed from the current set of
      // filters.
      LoadFilters();

      List<Filter> lf = new List<Filter>();

      foreach (Filter filter in this.cbfilters.Items)
      {
        lf.Add(filter);
      }

      int newIndex = FilterManager.GetIndexOfNewFilter(lf, InstanceInfo.Infrastructure);

      // A null result means the dialog was cancelled, and the page is then left as reloaded above.
      Filter f = FilterEditHelper.CreateFilter(InstanceInfo.Infrastructure, new Guid(_data.ModuleGuid), newIndex);

      if (f != null)
      {
        Cursor.Current = Cursors.WaitCursor;

        // The reselect by ID happens outside any lock, so it raises SelectedIndexChanged and
        // therefore StateChanged.
        LoadFilters();
        foreach (Filter filter in this.cbfilters.Items)
        {
          if (filter.ID == f.ID)
          {
            this.cbfilters.SelectedItem = filter;
            break;
          }
        }
        Cursor.Current = Cursors.Default;
      }
    }

    private void cbfilters_Format(object sender, ListControlConvertEventArgs e)
    {
      // Shows each filter's Name in the list instead of the object's ToString text.
      e.Value = (e.ListItem as Filter).Name;
    }

    /// <summary>
    /// FillData runs first so the profile captures the page's current choices. The prompt repeats
    /// until a name is saved or the dialog is cancelled. Declining to overwrite reprompts with that
    /// name as the default.
    /// </summary>
    private void btnSaveProfileAs_Click(object sender, EventArgs e)
    {
      ((IWizzardItem)this).FillData();

      string caption = this.getText("captionQueryProfileName");
      string prompt = this.getText("insertNewProfileName");
      string value = string.Empty;
      // Defaults to the current profile's name. Without a profile, or with an empty name, the
      // localized new-profile name is used.
      if (_data.SelectedProfile != null) value = _data.SelectedProfile.ProfileName;
      if (String.IsNullOrEmpty(value)) value = this.getText("newProfileName");

      string outputName;
      // InputQuery returning false, i.e. the dialog was cancelled, ends the loop without saving.
      while (InputQuery.Show(caption, caption, string.Empty, prompt, value, InstanceInfo.Infrastructure, out outputName))
      {
        bool saveProfile = true;
        // Existence is checked per export name, so the same profile name can exist under different
        // exports.
        bool exportProfileExists = ProfileHelper.CheckExportProfileExists(outputName, _data.ExportName);
        if (exportProfileExists)
        {
          DialogResult overwriteResult = StandardHTMLDialog.Show(
            this.getText("duplicityProfileName"),
            string.Format(getText("askForOverwriteProfile"), outputName),
            MessageBoxButtons.YesNo, MessageBoxIcon.Hand);

          saveProfile = overwriteResult == DialogResult.Yes;

          if (!saveProfile) value = outputName;
        }

        if (saveProfile)
        {
          // Built from ExportData after FillData, so it includes the filter just written.
          ExportProfile profile = new ExportProfile(this._data);
          profile.ProfileName = outputName;

          ProfileHelper.SaveExportProfile(profile, this._data.ExportName);

          // Makes this the profile that "Save profile" overwrites later.
          this._data.SelectedProfile = profile;
          break;
        }
      }
    }

    private string getText(string key)
    {
      // Texts come from the "Exchanges" section for this control.
      return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "Exchanges", key);
    }

    private void btnSaveProfile_Click(object sender, EventArgs e)
    {
      // Overwrites the selected profile under its existing name. Does nothing without one, and the
      // button is disabled in that case.
      if (_data.SelectedProfile != null)
      {
        ((IWizzardItem)this).FillData();

        ExportProfile profile = new ExportProfile(this._data);
        // Keeps the existing name, so SaveExportProfile replaces the stored profile rather than
        // adding one.
        profile.ProfileName = this._data.SelectedProfile.ProfileName;

        ProfileHelper.SaveExportProfile(profile, this._data.ExportName);
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.rbWithoutFilters = new System.Windows.Forms.RadioButton();
      this.rbWithFilters = new System.Windows.Forms.RadioButton();
      this.gbFilter = new System.Windows.Forms.GroupBox();
      this.eFilterValue = new System.Windows.Forms.TextBox();
      this.lblFilterValue = new System.Windows.Forms.Label();
      this.btnAddFilter = new System.Windows.Forms.Button();
      this.btnEditFilter = new System.Windows.Forms.Button();
      this.cbfilters = new System.Windows.Forms.ComboBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.rbExportSelected = new System.Windows.Forms.RadioButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btnSaveProfile = new System.Windows.Forms.Button();
      this.btnSaveProfileAs = new System.Windows.Forms.Button();
      this.panelFiltering = new System.Windows.Forms.Panel();
      this.gbFilter.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.panelFiltering.SuspendLayout();
      this.SuspendLayout();
      // 
      // rbWithoutFilters
      // 
      this.rbWithoutFilters.AutoSize = true;
      this.rbWithoutFilters.Location = new System.Drawing.Point(26, 45);
      this.rbWithoutFilters.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.rbWithoutFilters.Name = "rbWithoutFilters";
      this.rbWithoutFilters.Size = new System.Drawing.Size(238, 24);
      this.rbWithoutFilters.TabIndex = 0;
      this.rbWithoutFilters.TabStop = true;
      this.rbWithoutFilters.Text = "Exportovat všechny záznamy";
      this.rbWithoutFilters.UseVisualStyleBackColor = true;
      // 
      // rbWithFilters
      // 
      this.rbWithFilters.AutoSize = true;
      this.rbWithFilters.Location = new System.Drawing.Point(26, 80);
      this.rbWithFilters.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.rbWithFilters.Name = "rbWithFilters";
      this.rbWithFilters.Size = new System.Drawing.Size(254, 24);
      this.rbWithFilters.TabIndex = 1;
      this.rbWithFilters.TabStop = true;
      this.rbWithFilters.Text = "Exportovat záznamy podle filtru";
      this.rbWithFilters.UseVisualStyleBackColor = true;
      this.rbWithFilters.CheckedChanged += new System.EventHandler(this.rbWithFilters_CheckedChanged);
      // 
      // gbFilter
      // 
      this.gbFilter.Controls.Add(this.eFilterValue);
      this.gbFilter.Controls.Add(this.lblFilterValue);
      this.gbFilter.Controls.Add(this.btnAddFilter);
      this.gbFilter.Controls.Add(this.btnEditFilter);
      this.gbFilter.Controls.Add(this.cbfilters);
      this.gbFilter.Enabled = false;
      this.gbFilter.Location = new System.Drawing.Point(26, 115);
      this.gbFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gbFilter.Name = "gbFilter";
      this.gbFilter.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.gbFilter.Size = new System.Drawing.Size(424, 109);
      this.gbFilter.TabIndex = 2;
      this.gbFilter.TabStop = false;
      this.gbFilter.Text = "Výběr filtru";
      // 
      // eFilterValue
      // 
      this.eFilterValue.Location = new System.Drawing.Point(138, 72);
      this.eFilterValue.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.eFilterValue.Name = "eFilterValue";
      this.eFilterValue.Size = new System.Drawing.Size(148, 26);
      this.eFilterValue.TabIndex = 11;
      // 
      // lblFilterValue
      // 
      this.lblFilterValue.AutoSize = true;
      this.lblFilterValue.Location = new System.Drawing.Point(15, 80);
      this.lblFilterValue.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lblFilterValue.Name = "lblFilterValue";
      this.lblFilterValue.Size = new System.Drawing.Size(109, 20);
      this.lblFilterValue.TabIndex = 10;
      this.lblFilterValue.Text = "Hodnota filtru:";
      // 
      // btnAddFilter
      // 
      this.btnAddFilter.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.AddFilter;
      this.btnAddFilter.Location = new System.Drawing.Point(344, 29);
      this.btnAddFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnAddFilter.Name = "btnAddFilter";
      this.btnAddFilter.Size = new System.Drawing.Size(33, 34);
      this.btnAddFilter.TabIndex = 9;
      this.btnAddFilter.UseVisualStyleBackColor = true;
      this.btnAddFilter.Click += new System.EventHandler(this.btnAddFilter_Click);
      // 
      // btnEditFilter
      // 
      this.btnEditFilter.Enabled = false;
      this.btnEditFilter.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.EditFilter;
      this.btnEditFilter.Location = new System.Drawing.Point(302, 29);
      this.btnEditFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnEditFilter.Name = "btnEditFilter";
      this.btnEditFilter.Size = new System.Drawing.Size(33, 34);
      this.btnEditFilter.TabIndex = 8;
      this.btnEditFilter.UseVisualStyleBackColor = true;
      this.btnEditFilter.Click += new System.EventHandler(this.btnEditFilter_Click);
      // 
      // cbfilters
      // 
      this.cbfilters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbfilters.FormattingEnabled = true;
      this.cbfilters.Location = new System.Drawing.Point(9, 29);
      this.cbfilters.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.cbfilters.Name = "cbfilters";
      this.cbfilters.Size = new System.Drawing.Size(282, 28);
      this.cbfilters.TabIndex = 7;
      this.cbfilters.SelectedIndexChanged += new System.EventHandler(this.cbfilters_SelectedIndexChanged);
      this.cbfilters.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbfilters_Format);
      // 
      // rbExportSelected
      // 
      this.rbExportSelected.AutoSize = true;
      this.rbExportSelected.Location = new System.Drawing.Point(26, 234);
      this.rbExportSelected.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.rbExportSelected.Name = "rbExportSelected";
      this.rbExportSelected.Size = new System.Drawing.Size(184, 24);
      this.rbExportSelected.TabIndex = 3;
      this.rbExportSelected.TabStop = true;
      this.rbExportSelected.Text = "Exportovat označené";
      this.rbExportSelected.UseVisualStyleBackColor = true;
      this.rbExportSelected.Visible = false;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.btnSaveProfile);
      this.groupBox1.Controls.Add(this.btnSaveProfileAs);
      this.groupBox1.Location = new System.Drawing.Point(28, 305);
      this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.groupBox1.Size = new System.Drawing.Size(507, 140);
      this.groupBox1.TabIndex = 4;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Uložit nastavení";
      // 
      // btnSaveProfile
      // 
      this.btnSaveProfile.Location = new System.Drawing.Point(39, 63);
      this.btnSaveProfile.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnSaveProfile.Name = "btnSaveProfile";
      this.btnSaveProfile.Size = new System.Drawing.Size(202, 35);
      this.btnSaveProfile.TabIndex = 0;
      this.btnSaveProfile.Text = "Uložit změny profilu";
      this.btnSaveProfile.UseVisualStyleBackColor = true;
      this.btnSaveProfile.Click += new System.EventHandler(this.btnSaveProfile_Click);
      // 
      // btnSaveProfileAs
      // 
      this.btnSaveProfileAs.Location = new System.Drawing.Point(255, 63);
      this.btnSaveProfileAs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.btnSaveProfileAs.Name = "btnSaveProfileAs";
      this.btnSaveProfileAs.Size = new System.Drawing.Size(202, 35);
      this.btnSaveProfileAs.TabIndex = 0;
      this.btnSaveProfileAs.Text = "Uložit profil jako...";
      this.btnSaveProfileAs.UseVisualStyleBackColor = true;
      this.btnSaveProfileAs.Click += new System.EventHandler(this.btnSaveProfileAs_Click);
      // 
      // panelFiltering
      // 
      this.panelFiltering.Controls.Add(this.rbExportSelected);
      this.panelFiltering.Controls.Add(this.gbFilter);
      this.panelFiltering.Controls.Add(this.rbWithFilters);
      this.panelFiltering.Controls.Add(this.rbWithoutFilters);
      this.panelFiltering.Location = new System.Drawing.Point(0, 0);
      this.panelFiltering.Name = "panelFiltering";
      this.panelFiltering.Size = new System.Drawing.Size(583, 289);
      this.panelFiltering.TabIndex = 5;
      // 
      // UserExportFilters
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelFiltering);
      this.Controls.Add(this.groupBox1);
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.Name = "UserExportFilters";
      this.Size = new System.Drawing.Size(586, 509);
      this.gbFilter.ResumeLayout(false);
      this.gbFilter.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.panelFiltering.ResumeLayout(false);
      this.panelFiltering.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
