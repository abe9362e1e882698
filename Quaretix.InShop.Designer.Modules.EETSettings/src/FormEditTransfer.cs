/*
 * A dialog for editing a reported transfer. The caller assigns TransferData, which fills the
 * form's own CustomTransferData and redraws the controls. The user then enters a new amount and a
 * reason and, when the VAT panel is shown, picks proportional or manual VAT bases. OK writes the
 * control values back into that same object, which the caller reads through TransferData. A
 * counter lock stops the paid-amount handler from recalculating while showData sets controls
 * itself.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    public partial class FormEditTransfer : Form
    {
        /// <summary>
        /// Marks an amount as not entered; stored amounts equal to it are skipped when scaling.
        /// </summary>
        private const double EmptyAmount = Quaretix.InShop.Designer.GUI.Components.CurrencyEdit.EmptyValue;

        /// <summary>
        /// The form keeps this one instance. The setter assigns into it, so the getter returns the
        /// object that acceptData fills.
        /// </summary>
        private CustomTransferData _transferData = new CustomTransferData();
        /// <summary>
        /// Nesting counter: above zero means programmatic updates are running.
        /// </summary>
        private int _eventsLock = 0;

        public FormEditTransfer()
        {
            InitializeComponent();

            fillReasons();

            if (InstanceInfo.Infrastructure != null)
                InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
        }

        public CustomTransferData TransferData
        {
            get
            {
                return _transferData;
            }
            set
            {
                // Null resets to a fresh object; otherwise values go through Assign into the
                // existing instance.
                if (value == null)
                    _transferData = new CustomTransferData();
                else
                    _transferData.Assign(value);

                showData();
            }
        }
        /// <summary>
        /// Načte do dropdownu seznam důvodů změny tržby
        /// </summary>
        private void fillReasons()
        {
            cbReason.BeginUpdate();
            cbReason.Items.Clear();
            // UNDEFINED is left out of the list; acceptData falls back to it when nothing is
            // selected.
            foreach (EnumEetTransferReason value in Enum.GetValues(typeof(EnumEetTransferReason)))
            {
                if (value != EnumEetTransferReason.UNDEFINED)
                    cbReason.Items.Add(value);
            }
            cbReason.EndUpdate();
        }

        private void lockEvents()
        {
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // Never drops below zero, so an extra unlock does no harm.
            if (_eventsLock > 0)
                _eventsLock--;
        }

        private bool isEventsLocked()
        {
            return (_eventsLock > 0);
        }

        private void showData()
        {
            // Setting lePaidAmount in showOriginalAmount would otherwise trigger the proportional
            // recalculation.
            lockEvents();
            try
            {
                showOriginalAmount();
                pnlTaxPayer.Visible = _transferData.UseVATData;
                bool autoVatEnabled = _transferData.AutoVatEnabled;
                if (autoVatEnabled)
                    rbVATAuto.Checked = true;
                else
                    rbVATManual.Checked = true;
                // When automatic VAT is not allowed, manual stays checked and the user cannot
                // switch.
                rbVATManual.Enabled = autoVatEnabled;
                rbVATAuto.Enabled = autoVatEnabled;
                // Called directly because CheckedChanged does not fire if the checked state ends
                // up unchanged, and pnlVATDetail.Enabled must still match.
                rbVATAuto_CheckedChanged(null, EventArgs.Empty);
            }
            finally
            {
                unlockEvents();
            }
        }

        private void acceptData()
        {
            _transferData.NewPaidAmount = lePaidAmount.Value;
            if(cbReason.SelectedItem != null)
                _transferData.Reason = (EnumEetTransferReason)cbReason.SelectedItem;
            else
                _transferData.Reason = EnumEetTransferReason.UNDEFINED;
            // VAT amounts are copied only in manual mode; in auto mode UseVATData becomes false
            // and the stored amounts stay as they were.
            if (pnlTaxPayer.Visible)
            {
                _transferData.UseVATData = rbVATManual.Checked;
                if (_transferData.UseVATData)
                {
                    _transferData.AmountVAT1 = leAmountVAT1.Value;
                    _transferData.AmountVAT2 = leAmountVAT2.Value;
                    _transferData.AmountVAT3 = leAmountVAT3.Value;
                    _transferData.AmountNoVAT = leAmountNoVAT.Value;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            acceptData();
        }


        private void showOriginalAmount()
        {
            leOriginalAmount.Value = _transferData.OriginalAmount;
            // Each display resets the new amount and all VAT boxes to empty.
            lePaidAmount.Value = EmptyAmount;
            rbVATAuto.Checked = true;
            clearVATData();
        }

        private void clearVATData()
        {
            leAmountVAT1.Value = EmptyAmount;
            leAmountVAT2.Value = EmptyAmount;
            leAmountVAT3.Value = EmptyAmount;
            leAmountNoVAT.Value = EmptyAmount;
        }

        private void rbVATAuto_CheckedChanged(object sender, EventArgs e)
        {
            pnlVATDetail.Enabled = !rbVATAuto.Checked;
        }

        private void rbVATManual_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share one handler, so either change updates the detail panel.
            rbVATAuto_CheckedChanged(sender, e);
        }

        private void lePaidAmount_OnValueChanged(object sender, EventArgs e)
        {
            if (isEventsLocked())
                return;
            if (!pnlTaxPayer.Visible)
                return;
            if (rbVATAuto.Checked)
            {
                // A zero or empty original amount would make the ratio undefined, so the boxes are
                // left as they are.
                if (_transferData.OriginalAmount == 0
                    || _transferData.OriginalAmount == EmptyAmount)
                    return;

                // Example: original 1000, new 800 gives a ratio of 0.8, so a stored VAT1 of 500
                // shows 400. Stored amounts are never changed, so each edit scales from the
                // original values.
                double ratio;
                ratio = lePaidAmount.Value / _transferData.OriginalAmount;
                if (_transferData.AmountVAT1 != EmptyAmount)
                    leAmountVAT1.Value = _transferData.AmountVAT1 * ratio;
                if (_transferData.AmountVAT2 != EmptyAmount)
                    leAmountVAT2.Value = _transferData.AmountVAT2 * ratio;
                if (_transferData.AmountVAT3 != EmptyAmount)
                    leAmountVAT3.Value = _transferData.AmountVAT3 * ratio;
                if (_transferData.AmountNoVAT != EmptyAmount)
                    leAmountNoVAT.Value = _transferData.AmountNoVAT * ratio;
            }
        }
        /// <summary>
        /// Automaticky formátuje hodnotu z výčtu na texty v dropdownu důvodů změny tržby.
        /// </summary>
        private void cbReason_Format(object sender, ListControlConvertEventArgs e)
        {
            // Items stay enum values, so acceptData can cast SelectedItem back; only the shown
            // text becomes the localized "TransferReason.<name>" entry.
            if (e.Value is EnumEetTransferReason)
            {
                EnumEetTransferReason er = (EnumEetTransferReason)e.Value;
                e.Value = getText("TransferReason." + er.ToString());
            }
        }

        /// <summary>
        /// Najde lokalizovaný text pro daný lokalizační klíč
        /// </summary>
        private string getText(string key)
        {
            return InstanceInfo.Infrastructure.LanguageManager.GetString(this, key);
        }
    }
}
