/*
 * Edits the date interval of the product property held by the codebook editor: the property either
 * inherits the parameter's interval or stores its own From/To pair. Setting CodebookEdit localizes
 * the control and applies read-only state; ShowData then fills the pickers and takes a snapshot
 * for the reset button. User edits go through the picker and radio handlers into AcceptData, which
 * writes DB_DateFrom and DB_DateTo and raises OnDataChanged. While showData fills the controls,
 * eventsDisabled stops those handlers, so filling never writes back.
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
    /// Nastavení vlastností intervalu Date properties
    /// </summary>
    public partial class DateIntervalPropertySettings : System.Windows.Forms.UserControl, IProductPropertyInterface
    {
        /// <summary>
        /// Originální kopie dat
        /// </summary>
        private ProductPropertyRefinement originalObject;

        /// <summary>
        /// Editor whose ActualObjectProperty is read and written. UpdateGUI, ShowData and showData
        /// dereference it without a null check, so it must be set before ShowData.
        /// </summary>
        private ProductsCodebookEdit codebookEdit;

        /// <summary>
        /// Set while showData fills the controls, so that the ValueChanged and CheckedChanged
        /// events raised by its assignments return early instead of calling AcceptData.
        /// </summary>
        private bool eventsDisabled = false;

        /// <summary>
        /// Data změněna
        /// </summary>
        public event EventHandler OnDataChanged;

        public DateIntervalPropertySettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Update localization
        /// </summary>
        private void UpdateGUI()
        {
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyInheritParentValue);
            lblDateFrom.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyMinDateTime);
            lblDateTo.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyMaxDateTime);
            lblDefDateFrom.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyMinDateTime);
            lblDefDateTo.Text = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cProductPropertyMaxDateTime);

            // All four pickers get the same localized long date-time pattern, replacing the one
            // set in the designer.
            this.dtpDateFrom.CustomFormat = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cFormatlongDateTime);
            this.dtpDateTo.CustomFormat = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cFormatlongDateTime);
            this.dtpDefDateFrom.CustomFormat = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cFormatlongDateTime);
            this.dtpDefDateTo.CustomFormat = codebookEdit.Infrastructure.LanguageManager.GetString(CodebookConstants.cFormatlongDateTime);

            codebookEdit.Infrastructure.LanguageManager.LocalizeControl((Control)this);
            // Read-only locks every input and hides the reset button. showData later sets Enabled
            // on the own pickers again, from the same ReadOnly value.
            if (ReadOnly)
            {
                rbUseDefault.Enabled = false;
                rbUseOwn.Enabled = false;
                cbUseDefault.Enabled = false;

                dtpDateFrom.Enabled = false;
                dtpDateTo.Enabled = false;

                dtpDefDateFrom.Enabled = false;
                dtpDefDateTo.Enabled = false;

                btnReset.Visible = false;
            }
        }

        /// <summary>
        /// Vrátí a nastaví odkaz na editor číselníku
        /// </summary>
        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            // The setter localizes at once, which dereferences the value.
            set
            {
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
                return EnumPropertyType.DateInterval;
            }
        }

        #region IObjectEditCtrl Members

        /// <summary>
        /// Zobrazit data
        /// </summary>
        public void ShowData()
        {
            showData();
            // A New property has no stored record to reload, so no snapshot is taken. Otherwise a
            // fresh copy is loaded by primary key, after showData has already filled the controls.
            if (codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.New)
            {
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            }
            else
                originalObject = null;
            // Reset starts enabled only for a Modified property in an editable view; AcceptData
            // enables it after any later edit.
            btnReset.Enabled = ((codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Modified) && (!ReadOnly));
        }

 
        /// <summary>
        /// Vrátí data na původní hodnoty
        /// </summary>
        private void ResetData()
        {
            if (originalObject != null)
            {
                // Does nothing without a snapshot. The stored values overwrite the edited property
                // and are shown before the button state is recomputed, so that state reflects the
                // restored data.
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = ((codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Modified) && (!ReadOnly));
                if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shared by cbUseDefault and both radio buttons. A radio switch can raise it for the
        /// button being checked and for the one being cleared; each run writes the current radio
        /// choice and then redisplays.
        /// </summary>
        void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            AcceptData();
            showData();
        }

        public void Focus()
        {
            dtpDateFrom.Focus();
        }

        private void AcceptData()
        {
            if ((codebookEdit == null) || (codebookEdit.ActualObjectProperty == null)) return;
            // MinValue in both fields marks the property as inheriting the parameter's interval;
            // showData treats MinValue in either field as that mode.
            if (rbUseDefault.Checked)
            {
                codebookEdit.ActualObjectProperty.DB_DateFrom = DateTime.MinValue;
                codebookEdit.ActualObjectProperty.DB_DateTo = DateTime.MinValue;
            }
            else
            {
                // Keeps To strictly after From. With From at 10:00 and To at 10:00 or earlier, To
                // becomes 10:01. That assignment raises ValueChanged, which re-enters AcceptData;
                // the nested pass sees To after From, writes both fields and raises OnDataChanged
                // before this pass continues.
                if (dtpDateTo.Value <= dtpDateFrom.Value)
                    dtpDateTo.Value = dtpDateFrom.Value.AddMinutes(1);

                codebookEdit.ActualObjectProperty.DB_DateFrom = dtpDateFrom.Value;
                codebookEdit.ActualObjectProperty.DB_DateTo = dtpDateTo.Value;
            }

            // After any edit, reset is offered whenever a snapshot exists, without comparing the
            // data against it.
            btnReset.Enabled = ((originalObject != null) && !ReadOnly);
            if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Naplní control
        /// </summary>
        public void showData()
        {
            eventsDisabled = true;
            try
            {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(807);

                // The disabled default pickers show the interval of the underlying parameter,
                // taken from Property.
                this.dtpDefDateFrom.Value= codebookEdit.ActualObjectProperty.Property.DateFrom;
                this.dtpDefDateTo.Value= codebookEdit.ActualObjectProperty.Property.DateTo;
                
                if (codebookEdit.ActualObjectProperty != null)
                {
                    // If either stored bound is MinValue, the property is shown as inheriting, and
                    // the own pickers show its DateFrom/DateTo rather than the DB_ fields. In both
                    // modes the own pickers stay editable unless read-only, and changing one
                    // switches to own values.
                    if (
                        (codebookEdit.ActualObjectProperty.DB_DateFrom== DateTime.MinValue) ||
                        (codebookEdit.ActualObjectProperty.DB_DateTo == DateTime.MinValue))
                    {
                        cbUseDefault.Checked = true;
                        rbUseDefault.Checked = true;
                        dtpDateTo.Enabled = dtpDateFrom.Enabled = !ReadOnly;

                        dtpDateFrom.Value = codebookEdit.ActualObjectProperty.DateFrom;
                        dtpDateTo.Value = codebookEdit.ActualObjectProperty.DateTo;
                    }
                    else
                    {
                        cbUseDefault.Checked = false;
                        rbUseOwn.Checked = true;
                        dtpDateTo.Enabled = dtpDateFrom.Enabled = !ReadOnly;

                        dtpDateFrom.Value = codebookEdit.ActualObjectProperty.DB_DateFrom;
                        dtpDateTo.Value = codebookEdit.ActualObjectProperty.DB_DateTo;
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
        /// Handles both the From and To pickers. Checking rbUseOwn first makes AcceptData store the
        /// picker values instead of MinValue. If that check changes the radios,
        /// cbUseDefault_CheckedChanged has already written the data and redisplayed.
        /// </summary>
        private void dtpDateTo_ValueChanged(object sender, EventArgs e)
        {
            if (eventsDisabled) return;
            rbUseOwn.Checked = true;
            AcceptData();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        /// <summary>
        /// Shows the grey icon while the button is disabled.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            if (btnReset.Enabled)
                btnReset.Image = Properties.Resources.Undo_16x16;
            else
                btnReset.Image = Properties.Resources.Undo_grey_16x16;
        }
  #endregion
    }
}
