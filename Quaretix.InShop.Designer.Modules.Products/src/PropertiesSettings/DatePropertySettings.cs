/*
 * Edits the default date of a date product property held by the codebook editor, either inheriting
 * the parameter's default or storing its own date in DB_DefaultDate, where DateTime.MinValue means
 * inherit. Setting CodebookEdit localizes the control and applies read-only state. ShowData fills
 * the controls and snapshots the stored property for the reset button. The picker and radio
 * handlers call AcceptData, which writes the date and raises OnDataChanged. eventsDisabled keeps
 * the control updates made by showData from writing back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;

using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    /// <summary>
    /// Nastavení vlastností Date properties
    /// </summary>
    public partial class DatePropertySettings : System.Windows.Forms.UserControl, IProductPropertyInterface
    {
        /// <summary>
        /// Originální kopie dat
        /// </summary>
        private ProductPropertyRefinement originalObject;

        /// <summary>
        /// Editor supplying ActualObjectProperty. UpdateGUI, ShowData and showData dereference it
        /// without a null check, so it must be set before ShowData.
        /// </summary>
        private ProductsCodebookEdit codebookEdit;

        /// <summary>
        /// Set during showData so that handlers fired by its assignments return without writing.
        /// </summary>
        private bool eventsDisabled = false;

        /// <summary>
        /// Data změněna
        /// </summary>
        public event EventHandler OnDataChanged;

        public DatePropertySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Update localization
        /// </summary>
        private void UpdateGUI()
        {
            lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cDataAssignedWhenFieldEmpty);
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyInheritParentValue);

            codebookEdit.Infrastructure.LanguageManager.LocalizeControl((Control)this);
            // Read-only hides reset and locks the radios; showData disables the picker separately.
            if (ReadOnly)
            {
                btnReset.Visible = false;
                cbUseDefault.Enabled = false;
                rbUseDefault.Enabled = false;
                rbUseOwn.Enabled = false;
            }
        }

        /// <summary>
        /// Vrátí a nastaví odkaz na editor číselníku
        /// </summary>
        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            set
            {
                // The setter localizes at once, which dereferences the value.
                codebookEdit = value;
                UpdateGUI();
            }
        }

        /// <summary>
        /// pouze pro čtení
        /// </summary>
        private bool ReadOnly
        {
            get
            {
                // Without an editor, the control counts as read-only.
                if (codebookEdit != null)
                    return codebookEdit.ReadOnly;
                else
                    return true;
            }
        }

        /// <summary>
        /// Type of the object setting
        /// </summary>
        public EnumPropertyType PropertyType
        {
            get
            {
                return EnumPropertyType.Date;
            }
        }

        #region IObjectEditCtrl Members

        /// <summary>
        /// Zobrazit data
        /// </summary>
        public void ShowData()
        {
            showData();
            // A snapshot is reloaded by primary key only for a present, non-New property;
            // otherwise reset has nothing to restore.
            if ((codebookEdit.ActualObjectProperty != null) && (codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.New))
            {
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            }
            else
                originalObject = null;
            // Reset starts enabled only for a Modified property in an editable view.
            btnReset.Enabled = ((codebookEdit.ActualObjectProperty != null) && (codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Modified) && (!ReadOnly));
        }


        /// <summary>
        /// Vrátí data na původní hodnoty
        /// </summary>
        private void ResetData()
        {
            // Does nothing without a snapshot. The stored values are restored and shown before the
            // button state is recomputed.
            if (originalObject != null)
            {
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = ((codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Modified) && (!ReadOnly));
                if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
            }
        }

        public void Focus()
        {
            dtpDate.Focus();
        }

        private string getDefaultValue()
        {
            if (codebookEdit.ActualObjectProperty != null)
            {
                // The parameter's DefaultValue is shown as text; the dash appears when no property
                // is selected.
                return codebookEdit.ActualObjectProperty.Property.DefaultValue.ToString();
            }
            return "—";
        }

        /// <summary>
        /// Naplní control
        /// </summary>
        private void showData()
        {
            eventsDisabled = true;
            try
            {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cDataDateSettings);

                lblDefValue.Text = getDefaultValue();
                if (codebookEdit.ActualObjectProperty != null)
                {
                    // MinValue in DB_DefaultDate means the property inherits the default.
                    if (codebookEdit.ActualObjectProperty.DB_DefaultDate == DateTime.MinValue)
                    {
                        cbUseDefault.Checked = true;
                        rbUseDefault.Checked = true;
                        lblValue.Enabled = dtpDate.Enabled = !ReadOnly;
                        // In default mode the picker shows DefaultDate, not the stored
                        // DB_DefaultDate; today when the parameter has no default date either.
                        dtpDate.Value = codebookEdit.ActualObjectProperty.DefaultDate == DateTime.MinValue ? DateTime.Today : codebookEdit.ActualObjectProperty.DefaultDate;
                    }
                    else
                    {
                        cbUseDefault.Checked = false;
                        rbUseOwn.Checked = true;
                        // The picker stays editable in both modes unless read-only. Editing it
                        // switches to an own value through dtpDate_ValueChanged.
                        lblValue.Enabled = dtpDate.Enabled = !ReadOnly;
                        dtpDate.Value = codebookEdit.ActualObjectProperty.DB_DefaultDate;
                    }
                }
            }
            finally
            {
                // Handlers are re-enabled even if filling throws.
                eventsDisabled = false;
            }
        }

        /// <summary>
        /// Shared by the checkbox and both radios. It writes the current choice and then
        /// redisplays, so the picker shows either the inherited or the own date.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            AcceptData();
            showData();
        }

        private void AcceptData()
        {
            // In read-only mode nothing is written and OnDataChanged is not raised.
            if (ReadOnly) return;
            if ((codebookEdit == null) || (codebookEdit.ActualObjectProperty == null)) return;

            // In own mode the picker value is stored as it is, with no range check.
            if (rbUseDefault.Checked)
                codebookEdit.ActualObjectProperty.DB_DefaultDate = DateTime.MinValue;
            else
                codebookEdit.ActualObjectProperty.DB_DefaultDate = dtpDate.Value;

            // After any edit, reset is offered whenever a snapshot exists, without comparing the
            // data against it.
            btnReset.Enabled = ((originalObject != null) && !ReadOnly);
            if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            // Shows the grey icon while the button is disabled.
            if (btnReset.Enabled)
                btnReset.Image = Properties.Resources.Undo_16x16;
            else
                btnReset.Image = Properties.Resources.Undo_grey_16x16;

        }
        /// <summary>
        /// Selects own mode before AcceptData so that the picker value, not MinValue, is stored.
        /// </summary>
        void dtpDate_ValueChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            rbUseOwn.Checked = true;
            AcceptData();
        }
 #endregion
    }
}
