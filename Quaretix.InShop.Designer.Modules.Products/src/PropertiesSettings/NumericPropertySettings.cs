/*
 * A settings panel that edits one number, DB_DefaultNumber, of the property in
 * codebookEdit.ActualObjectProperty, where int.MinValue marks "use the default" and any other
 * value is the property's own number, shown in ceValue. Setting CodebookEdit localizes the
 * controls and applies read-only state; ShowData then copies the model into the controls and
 * prepares originalObject for reset. User changes go through AcceptData, which writes back to the
 * model and raises OnDataChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;

using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings {
  public partial class NumericPropertySettings: UserControl, IProductPropertyInterface {
    private ProductPropertyRefinement originalObject;
    private ProductsCodebookEdit codebookEdit;
    /// <summary>
    /// True only while showData writes to the controls, so the change handlers ignore those writes
    /// instead of writing them back.
    /// </summary>
    private bool eventsDisabled = false;

    public NumericPropertySettings() {
      InitializeComponent();
    }

    public event EventHandler OnDataChanged;

    private void UpdateGUI() {
      lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(776);
      cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);
      codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);

      if (ReadOnly) {
        btnReset.Visible = false;
        cbUseDefault.Enabled = false;
        rbUseDefault.Enabled = false;
        rbUseOwn.Enabled = false;
        ceValue.Enabled = false;
      }
    }

    public ProductsCodebookEdit CodebookEdit {
      get {
        return codebookEdit;
      }
      // The value must not be null, because UpdateGUI reads its Infrastructure straight away.
      set {
        codebookEdit = value;
        UpdateGUI();
      }
    }

    /// <summary>
    /// With no codebookEdit, the panel counts as read-only.
    /// </summary>
    private bool ReadOnly {
      get {
        if (codebookEdit != null) return codebookEdit.ReadOnly;
        else return true;
      }
    }
    public EnumPropertyType PropertyType {
      get {
        return EnumPropertyType.Numeric;
      }
    }
    /// <summary>
    /// Text for lblDefValue: the property definition's DefaultValue, or a dash when no property is
    /// selected.
    /// </summary>
    private string getDefaultValue() {
      if (codebookEdit.ActualObjectProperty != null) {
        return codebookEdit.ActualObjectProperty.Property.DefaultValue.ToString();
      } else return "—";
    }
    public void ShowData() {
      showData();

      // Only a property that is not New gets a reset source, built from its primary key; a new
      // property has nothing to go back to.
      if(codebookEdit != null && codebookEdit.ActualObjectProperty != null && codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.New)
        originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
      else originalObject = null;

      // Reset is offered only for editable properties whose save state is Updated.
      btnReset.Enabled = !ReadOnly && codebookEdit != null && codebookEdit.ActualObjectProperty != null && codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Updated;
      if (ceValue.CanFocus) {
        ceValue.SelectAll();
      }
    }

    /// <summary>
    /// Does nothing without an original; otherwise restores it, redisplays and notifies listeners.
    /// </summary>
    private void ResetData() {
      if (originalObject != null) {
        originalObject.CopyTo(codebookEdit.ActualObjectProperty);
        showData();
        btnReset.Enabled = !ReadOnly && codebookEdit.ActualObjectProperty.GetTotalSaveState()==EnumSaveState.Updated;
        if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
      }
    }

    private void showData() {
      eventsDisabled = true;
      try {
        ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(809);
        lblDefValue.Text = getDefaultValue();
        if (codebookEdit.ActualObjectProperty != null) {
          // The int.MinValue marker selects the default choice and shows DefaultNumber; any other
          // value, e.g. 5, selects rbUseOwn and shows 5.
          if (codebookEdit.ActualObjectProperty.DB_DefaultNumber == int.MinValue) {
            cbUseDefault.Checked = true;
            rbUseDefault.Checked = true;
            lblValue.Enabled = ceValue.Enabled = !ReadOnly;
            ceValue.Value = codebookEdit.ActualObjectProperty.DefaultNumber;
          }
          else {
            cbUseDefault.Checked = false;
            rbUseOwn.Checked = true;
            lblValue.Enabled = ceValue.Enabled = !ReadOnly;
            ceValue.Value = codebookEdit.ActualObjectProperty.DB_DefaultNumber;
          }
        }
      }
      finally {
        eventsDisabled = false;
      }
    }

    /// <summary>
    /// Shared by cbUseDefault and both radios: stores the chosen mode, then redisplays so ceValue
    /// shows the matching number.
    /// </summary>
    private void cbUseDefault_CheckedChanged(object sender, EventArgs e) {
      if (eventsDisabled) return;
      AcceptData();
      showData();
    }
    /// <summary>
    /// Declared with new, so it runs only when called through this type.
    /// </summary>
    public new void Focus() {
      ceValue.Focus();
      ceValue.SelectAll();
    }
    private void AcceptData() {
      if (ReadOnly) return;
      if (codebookEdit == null || codebookEdit.ActualObjectProperty == null) return;
      // Choosing the default stores the int.MinValue marker instead of the edited value.
      if (rbUseDefault.Checked) codebookEdit.ActualObjectProperty.DB_DefaultNumber = int.MinValue;
      else codebookEdit.ActualObjectProperty.DB_DefaultNumber = ceValue.Value;

      // Unlike ShowData, this does not check the save state.
      btnReset.Enabled = originalObject!=null && !ReadOnly;
      if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// If rbUseOwn was not yet checked, setting it runs cbUseDefault_CheckedChanged, which calls
    /// AcceptData and showData before the call below.
    /// </summary>
    private void ceValue_OnValueChanged(object sender, EventArgs e) {
      if (eventsDisabled) return;
      rbUseOwn.Checked = true;
      AcceptData();
    }

    private void NumericPropertySettings_VisibleChanged(object sender, EventArgs e) {
      if (this.Visible) {
        if (ceValue.CanFocus) {
          ceValue.SelectAll();
        }
      }
    }

    /// <summary>
    /// Keeps the icon in step with the enabled state: normal undo image when enabled, grey when
    /// disabled.
    /// </summary>
    private void btnReset_EnabledChanged(object sender, EventArgs e) {
      if (btnReset.Enabled) btnReset.Image = Properties.Resources.Undo_16x16;
      else btnReset.Image = Properties.Resources.Undo_grey_16x16;
    }

    private void btnReset_Click(object sender, EventArgs e) {
      ResetData();
    }
  }
}
