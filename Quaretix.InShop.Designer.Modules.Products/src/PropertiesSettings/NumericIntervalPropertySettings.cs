/*
 * Edits a product's numeric interval refinement in a WinForms user control: the user either keeps
 * the parameter's default bounds or types an own minimum and maximum. Assigning CodebookEdit
 * localizes the control and applies read-only rights; ShowData then fills the edits from
 * ActualObjectProperty and snapshots the stored record for the reset button. User edits flow
 * through AcceptData into DB_NumberFrom and DB_NumberTo, with int.MinValue marking the default
 * choice, and raise OnDataChanged. The disableEvents flag keeps showData's own control updates
 * from being written back as edits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Properties;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings {
    public partial class NumericIntervalPropertySettings : UserControl,IProductPropertyInterface {
        /// <summary>
        /// Set only while showData fills the controls; the change handlers check it so that
        /// programmatic Value and Checked assignments are not stored back into the object.
        /// </summary>
        private bool disableEvents = false;
        /// <summary>
        /// Copy of the record as loaded from the business core, used by ResetData; null for a new
        /// record, in which case reset does nothing.
        /// </summary>
        private ProductPropertyRefinement originalObject=null;
        private ProductsCodebookEdit codebookEdit = null;

        public NumericIntervalPropertySettings() {
            InitializeComponent();
        }

        public event EventHandler OnDataChanged;
       
        #region UpdateGUI
        /// <summary>
        /// Reads codebookEdit.Infrastructure directly, so it runs only once a codebookEdit has been
        /// assigned through the CodebookEdit setter.
        /// </summary>
        private void UpdateGUI() {
            //
            // update language
            //
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);
            leMinValue.LabelText = codebookEdit.Infrastructure.LanguageManager.GetString(834);
            leMaxValue.LabelText = codebookEdit.Infrastructure.LanguageManager.GetString(835);
            leMinValue.NullString = string.Empty;
            leMaxValue.NullString = string.Empty;

            leDefMinValue.LabelText = codebookEdit.Infrastructure.LanguageManager.GetString(834);
            leDefMaxValue.LabelText = codebookEdit.Infrastructure.LanguageManager.GetString(835);
            leDefMinValue.NullString = string.Empty;
            leDefMaxValue.NullString = string.Empty;

            codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);

            //
            // test privilegies
            //
            if (ReadOnly) {
                btnReset.Visible = false;
                cbUseDefault.Enabled = false;
                leMinValue.Enabled= false;
                leMaxValue.Enabled = false;
                leDefMinValue.Enabled = false;
                leDefMaxValue.Enabled = false;
                rbUseDefault.Enabled = false;
                rbUseOwn.Enabled = false;
            }
        }
        #endregion
        #region ProductsCodebookEdit CodebookEdit
        public ProductsCodebookEdit CodebookEdit {
            get {
                return codebookEdit;
            }
            set {
                codebookEdit = value;
                UpdateGUI();            
            }
        }
        #endregion
        #region bool ReadOnly
        /// <summary>
        /// Without a codebookEdit the control counts as read-only, so no editing rights exist
        /// before one is assigned.
        /// </summary>
        private bool ReadOnly {
            get {
                if (codebookEdit != null) {
                    return codebookEdit.ReadOnly;
                }
                else return true;
            }
        }
        #endregion
        #region EnumPropertyType PropertyType
        public EnumPropertyType PropertyType {
            get {
                return EnumPropertyType.enInterval; ;
            }
        }
        #endregion
        #region ShowData
        /// <summary>
        /// Order matters: showData runs first, then the snapshot is reloaded by primary key so
        /// ResetData has the stored state. The reset button is enabled only for a changed, existing
        /// record in an editable view.
        /// </summary>
        public void ShowData() {
            showData();
            if (codebookEdit.ActualObjectProperty.GetTotalSaveState()!= EnumSaveState.enNewRecord)
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            else originalObject=null;
            btnReset.Enabled=(codebookEdit.ActualObjectProperty.GetTotalSaveState()== EnumSaveState.enChanged  && !ReadOnly)?true:false;
        }
        #endregion
        #region ResetData
        /// <summary>
        /// Copies the snapshot over the edited property, redisplays it and re-evaluates the reset
        /// button from the new save state before notifying listeners.
        /// </summary>
        private void ResetData() {
            if (originalObject!=null) {
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = (codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.enChanged && !ReadOnly) ? true : false;
                if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region showData
        private void showData() {
            if (codebookEdit == null) return;

            // The try/finally clears the flag even if filling a control throws; otherwise every
            // later user edit would be ignored.
            disableEvents=true;
            try {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(810);
                //default interval
                leDefMinValue.Value = codebookEdit.ActualObjectProperty.Property.NumberFrom;
                leDefMaxValue.Value = codebookEdit.ActualObjectProperty.Property.NumberTo;
                //own interval
                if (codebookEdit.ActualObjectProperty != null) {
                    // int.MinValue in either stored bound means the product uses the
                    // parameter's default interval. The edits then show the effective
                    // NumberFrom/NumberTo, not the marker.
                    if (codebookEdit.ActualObjectProperty.DB_NumberFrom == int.MinValue || codebookEdit.ActualObjectProperty.DB_NumberTo == int.MinValue) {
                        cbUseDefault.Checked = true;
                        rbUseDefault.Checked = true;
                        leMinValue.Enabled = leMaxValue.Enabled = !ReadOnly;
                        leMaxValue.Value = codebookEdit.ActualObjectProperty.NumberTo;
                        leMinValue.Value = codebookEdit.ActualObjectProperty.NumberFrom;
                    } else {
                        cbUseDefault.Checked = false;
                        rbUseOwn.Checked = true;
                        leMinValue.Enabled = leMaxValue.Enabled = !ReadOnly;
                        // In own mode the edits show the stored bounds themselves, e.g.
                        // DB_NumberFrom 5 and DB_NumberTo 20 appear as 5 and 20.
                        leMaxValue.Value = codebookEdit.ActualObjectProperty.DB_NumberTo;
                        leMinValue.Value = codebookEdit.ActualObjectProperty.DB_NumberFrom;
                    }
                }
            } finally {
                disableEvents = false;
            }
        }
        #endregion
        #region cbUseDefault_CheckedChanged
        /// <summary>
        /// Shared by the check box and both radio buttons. The new choice is written to the object
        /// first, then showData redisplays so the edits show either the effective default or the
        /// own bounds.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e) {
            if (!disableEvents) {
                AcceptData();
                showData();
            }
        }
        #endregion
        #region Focus
        /// <summary>
        /// Places the caret in the minimum edit and selects its text so that typing replaces the
        /// shown value.
        /// </summary>
        public void Focus() {
            leMinValue.Focus();
            leMinValue.SelectAll();
        }
        #endregion

        #region AcceptData
        /// <summary>
        /// Default mode writes int.MinValue into both bounds as the marker showData tests; own mode
        /// copies the edit values. OnDataChanged is raised in both cases.
        /// </summary>
        private void AcceptData() {
            if (codebookEdit == null || codebookEdit.ActualObjectProperty == null) return;

            if (rbUseDefault.Checked) {
                codebookEdit.ActualObjectProperty.DB_NumberTo = int.MinValue;
                codebookEdit.ActualObjectProperty.DB_NumberFrom = int.MinValue;
            }
            else {
                codebookEdit.ActualObjectProperty.DB_NumberTo = leMaxValue.Value;
                codebookEdit.ActualObjectProperty.DB_NumberFrom = leMinValue.Value;
            }
            if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
        }
        #endregion

        #region leMinValue_TextChanged
        private void leMinValue_TextChanged(object sender, EventArgs e) {
        }
        #endregion
        #region leMaxValue_OnValueChanged
        /// <summary>
        /// Shared by both value edits. Typing a value switches to the own interval: when rbUseOwn
        /// was not yet selected, setting it raises CheckedChanged, which stores both edit values
        /// and redisplays, and AcceptData then stores them again. For example, entering 10 as
        /// minimum in default mode stores DB_NumberFrom 10 and DB_NumberTo as the maximum currently
        /// shown.
        /// </summary>
        private void leMaxValue_OnValueChanged(object sender, EventArgs e) {
            if (disableEvents) return;
            rbUseOwn.Checked = true;
            AcceptData();

        }
        #endregion
        #region btnReset_Click
        private void btnReset_Click(object sender, EventArgs e) {
            ResetData();
        }
        #endregion
        #region btnReset_EnabledChanged
        /// <summary>
        /// Swaps to the grey icon when disabled so the flat, borderless button looks inactive.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e) {
            if (btnReset.Enabled)
                btnReset.Image = Resources.Undo_16x16;
            else btnReset.Image = Resources.Undo_grey_16x16;
        }
        #endregion
    }
}
