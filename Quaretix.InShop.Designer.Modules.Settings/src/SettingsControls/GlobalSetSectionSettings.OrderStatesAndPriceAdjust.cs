/*
 * Part of a settings user control: it edits custom order states in a grid, reacts to VAT,
 * price-recalculation, exchange-rate and reservation options, and manages per-currency
 * price-adjust settings in a popup checked list. Order-state rows carry their OrderStateInfo in
 * the row Tag, and additions and removals go through _orderStates and then raise the change flags.
 * Price-adjust settings live in _priceAdjustSettingForCurrency, keyed by currency code; it is
 * filled by LoadPriceAdjustSettingForCurrencies, then read by the list, the PriceAdjustForm
 * dialogs and the summary label. The enableEvents flag gates all change reporting, and it is
 * cleared around programmatic check changes so they do not re-enter the handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI;
using Quaretix.InShop.Modules.PriceModule;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.GUI.Dialogs;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls {
    public partial class GlobalSetSectionSettings : UserControl, ISettingsInterface, IReportsChanges {
        /// <summary>
        /// Persists the mail and shop texts of every order state in the grid. It walks the rows and
        /// reads each OrderStateInfo from its Tag, so texts created in addNewOrderState are stored
        /// here and not when the state is added. A read-only control writes nothing.
        /// </summary>
        private void SaveOrderStatesTexts() {
            if (ReadOnly)
                return;

            // Rows whose Tag is not an OrderStateInfo are skipped, and so is any text that is
            // null. Each text is prepared before it is saved.
            for (int i = 0; i < dgOrderStates.Rows.Count; i++) {
                if (dgOrderStates.Rows[i].Tag is OrderStateInfo) {
                    OrderStateInfo oInfo = dgOrderStates.Rows[i].Tag as OrderStateInfo;

                    if (oInfo.TextInMail != null) {
                        oInfo.TextInMail.PrepareForUpdate();
                        oInfo.TextInMail.Save();
                    }
                    if (oInfo.TextInShop != null) {
                        oInfo.TextInShop.PrepareForUpdate();
                        oInfo.TextInShop.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Enables deletion only for a current row that holds a non-built-in state. With no current
        /// row, or a Tag that is not an OrderStateInfo, the button is disabled.
        /// </summary>
        private void dgOrderStates_CurrentCellChanged(object sender, EventArgs e) {
            bool enableButtons = false;
            if (dgOrderStates.CurrentRow != null) {
                OrderStateInfo oInfo = dgOrderStates.CurrentRow.Tag as OrderStateInfo;
                if (oInfo != null) {
                    enableButtons = !oInfo.IsBuiltIn;
                }
            }
            tsBtnDeleteOrderState.Enabled = enableButtons;
        }

        private void tsBtnAddOrderState_Click(object sender, EventArgs e) {
            addNewOrderState();
        }

        /// <summary>
        /// Returns null when no row is current or the current row's Tag is not an OrderStateInfo.
        /// </summary>
        private OrderStateInfo getCurrentOrderState() {
            if (dgOrderStates.CurrentRow != null) {
                return dgOrderStates.CurrentRow.Tag as OrderStateInfo;
            }
            return null;
        }

        /// <summary>
        /// Builds a new state, lets the user edit it in FormEditOrderState, and registers it only
        /// on OK. Cancelling leaves _orderStates and the grid untouched.
        /// </summary>
        private void addNewOrderState() {
            OrderStateInfo current = getCurrentOrderState();

            OrderStateInfo newOne = new OrderStateInfo();
            // The state number comes from _orderStates. Both texts get identifiers derived from
            // that number, so they stay tied to this state.
            newOne.state = _orderStates.getNewState();
            newOne.TextInMail      = new Quaretix.InShop.LayoutModule.UserText(InstanceInfo.Infrastructure.BusinessCore);
            newOne.TextInMail.UserTextIdentifier = OrderStateInfo.getOrderStateMailTextIdentifier(newOne.state);
            newOne.TextInShop      = new Quaretix.InShop.LayoutModule.UserText(InstanceInfo.Infrastructure.BusinessCore);
            newOne.TextInShop.UserTextIdentifier = OrderStateInfo.getOrderStateTextIdentifier(newOne.state);

            // The current row supplies defaults. A built-in row passes its own state as the base
            // state. A custom row passes on its own base, so a new state always refers back to a
            // built-in one. The current row's mail setting and name are also copied.
            if (current != null) {
                if (current.IsBuiltIn)
                    newOne.builtInState = (EnumOrderState)current.state;
                else
                    newOne.builtInState = current.builtInState;
                newOne.SendMailInfo = current.SendMailInfo;
                newOne.CustomName = current.CustomName;
            }

            FormEditOrderState fe = new FormEditOrderState();
            fe.LayoutModule = layoutModule;

            fe.Mode = EditorModes.Create;
            fe.StateInfo = newOne;

            if (fe.ShowDialog() == DialogResult.OK) {
                // The edited info is copied into a fresh object before being added to
                // _orderStates. The base state is stored as a short, and the grid is then rebuilt
                // with the new state selected.
                OrderStateInfo oInfo = new OrderStateInfo();
                fe.StateInfo.CopyTo(oInfo);

                _orderStates.Add(oInfo.state, (short)oInfo.builtInState);
                _orderStates.SetStateName(oInfo.state, oInfo.CustomName);
                setSendMailInfo(oInfo.state, oInfo.SendMailInfo);

                showOrderStates(oInfo.state);
                RaiseOrderStatesChanged();
            }
        }

        /// <summary>
        /// Sets _orderStatesChanged even when enableEvents is false; only the general data-changed
        /// flag and event depend on enableEvents.
        /// </summary>
        private void RaiseOrderStatesChanged() {
            _orderStatesChanged = true;
            RaiseDataChanged();
        }
        /// <summary>
        /// While enableEvents is false, nothing is marked and no listener is notified.
        /// </summary>
        private void RaiseDataChanged() {
            if (enableEvents) {
                dataChanged = true;

                if (DataChangedEvent != null) DataChangedEvent(this);
            }
        }
        /// <summary>
        /// Clears the business core's order-state mappings first, then asks the module with the
        /// fixed GUID and the SMS sender module to run CustomOrderStatesChanged.
        /// </summary>
        static private void NotifyOtherModulesOrderStatesChanged() {
            InstanceInfo.Infrastructure.BusinessCore.ResetOrderStateMappings();
            InstanceInfo.Invoker.InvokeModuleMethod(new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"), false, "CustomOrderStatesChanged");

            // notifikace SMS modulu
            InstanceInfo.Invoker.InvokeModuleMethod("SMSSenderModule", false, "CustomOrderStatesChanged");
        }

        private void tsBtnDeleteOrderState_Click(object sender, EventArgs e) {
            // The query text is a format string whose {0} receives the current state's custom
            // name.
            string queryText = getText("queryDeleteOrderState");
            string captionText = getText("captionDeleteOrderState");

            OrderStateInfo oInfo = getCurrentOrderState();
            string stateName = oInfo.CustomName;

            queryText = string.Format(queryText, stateName);

            if (StandardHTMLDialog.Show(captionText, queryText, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                deleteOrderState();
            }
        }

        /// <summary>
        /// Re-checks that the current state is not built in, then removes it from _orderStates and
        /// deletes its grid row by the index captured beforehand.
        /// </summary>
        private void deleteOrderState() {
            OrderStateInfo oInfo = getCurrentOrderState();
            if (oInfo != null && !oInfo.IsBuiltIn) {
                int rowIndex = dgOrderStates.CurrentRow.Index;
                _orderStates.Remove(oInfo.state);

                dgOrderStates.Rows.RemoveAt(rowIndex);
                RaiseOrderStatesChanged();
            }
        }

        private string getText(string key) {
            return getText(key, string.Empty);
        }

        /// <summary>
        /// Looks up a localized string under the control's Name plus "." plus key. A missing or
        /// empty result yields defValue; the one-argument overload defaults it to an empty string.
        /// </summary>
        private string getText(string key, string defValue) {
            string val = InstanceInfo.Infrastructure.LanguageManager.GetString(this.Name + "." + key);
            if (string.IsNullOrEmpty(val))
                return defValue;
            else
                return val;
        }

        /// <summary>
        /// Unlike ReportDataChanged, this raises DataChangedEvent without setting dataChanged.
        /// Index 0 enables the three EU VAT options and shows chkIAmTaxPayerInEU; any other index
        /// disables them and hides it.
        /// </summary>
        private void cbInternationalVATMode_SelectedIndexChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);

            bool enable = cbInternationalVATMode.SelectedIndex == 0;
            chkNoVATOutsideEU.Enabled = enable;
            chkAllowNoVatToRegisteredInEU.Enabled = enable;
            chkNoOnlinePaymentWithoutVATInEU.Enabled = enable;
            chkIAmTaxPayerInEU.Visible = enable;
        }

        private void chkNoVATOutsideEU_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        private void chkAllowNoVatToRegistered_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        private void cbVATRegistrationVerificationLevel_SelectedIndexChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        private void chkUseDefCountryVATForPrice_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
            // The recalculation mode combo is usable only when the default-country VAT is used for
            // prices, and the remark text is refreshed to match.
            cbRecalcPriceWithDefCountry.Enabled = chkUseDefCountryVATForPrice.Checked;
            updateRecalcPricesRemark();
        }

        private void cbRecalcPriceWithDefCountry_SelectedIndexChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
            updateRecalcPricesRemark();
        }

        /// <summary>
        /// Selects the remark text key: unchecked gives NORECALC, index 0 gives WITHOUTVAT, and any
        /// other index gives WITHVAT. For example, checked with index 1 reads
        /// "lblRecalcPricesRemark.WITHVAT", prefixed by getText with the control's Name.
        /// </summary>
        private void updateRecalcPricesRemark() {
            string remLabelKey = string.Empty;
            if (chkUseDefCountryVATForPrice.Checked) {
                int selIndex = cbRecalcPriceWithDefCountry.SelectedIndex;
                if (selIndex == 0)
                    remLabelKey = "WITHOUTVAT";
                else
                    remLabelKey = "WITHVAT";
            } else
                remLabelKey = "NORECALC";

            lblRecalcPricesRemark.Text = getText("lblRecalcPricesRemark." + remLabelKey);
        }

        private void chkNoOnlinePaymentWithoutVATInEU_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        private void chkNoOnlinePaymentWithoutVATLocal_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        /// <summary>
        /// The international panel is enabled only for a tax payer when the control is not
        /// read-only. The recalculation-after-multiplication controls are shown only for a tax
        /// payer.
        /// </summary>
        private void chkAIamTaxPayer_CheckedChanged(object sender, EventArgs e) {
            pnlInternational.Enabled = chkIAmTaxPayer.Checked && !ReadOnly;
            chkPriceRecalcAfterMultiplicationEnabled.Visible = chkIAmTaxPayer.Checked;
            cbPriceRecalcAfterMultiplicationMode.Visible = chkIAmTaxPayer.Checked;

            if (enableEvents && DataChangedEvent != null) DataChangedEvent(sender);
        }

        /// <summary>
        /// Opens the currency list in a resizable popup under the summary label. If the popup was
        /// open when the mouse went down, this click only closed it, so nothing is reopened. The
        /// flag is reset in either case.
        /// </summary>
        private void btnShowPriceAdjustCurrencies_Click(object sender, EventArgs e) {
            if (!_isPriceAdjustPopupWhenMouseDown) {
                PKPopup popup = new PKPopup(pnlAdjustPriceCurrencies);
                _isPriceAdjustPopup = true;
                popup.Resizable = true;
                popup.Closed += new ToolStripDropDownClosedEventHandler(popup_Closed);
                popup.Opened += new EventHandler(popup_Opened);

                popup.FocusOnOpen = true;

                // Preselects the first currency so the list has a selected row, and with it the
                // drawn edit button.
                if (cblAdjustPriceCurrencies.Items.Count > 0 && cblAdjustPriceCurrencies.SelectedIndex == -1)
                    cblAdjustPriceCurrencies.SelectedIndex = 0;

                // Check boxes toggle only when their glyph is clicked. Clicking the row text just
                // selects it, and a double-click opens the editor.
                cblAdjustPriceCurrencies.CheckOnClick = false;
                cblAdjustPriceCurrencies.CheckOnDoubleClick = false;
                cblAdjustPriceCurrencies.CheckOnCheckBoxOnly = true;
                popup.Show(lblPriceAdjustSetting);
            }
            _isPriceAdjustPopupWhenMouseDown = false;
        }

        private void popup_Opened(object sender, EventArgs e) {
            cblAdjustPriceCurrencies.Focus();
        }

        /// <summary>
        /// Refreshes the summary, then clears _isPriceAdjustPopup only after a 50 ms timer tick. A
        /// MouseDown on the label or button arriving right after the close therefore still sees the
        /// popup as open, and the following Click does not reopen it.
        /// </summary>
        private void popup_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            PKPopup popup = sender as PKPopup;

            showPriceAdjustSettingSummary();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += new EventHandler(popupClosedTimer_Tick);
            timer.Start();
        }

        /// <summary>
        /// The timer stops itself on its first tick, so the flag is cleared once per close.
        /// </summary>
        private void popupClosedTimer_Tick(object sender, EventArgs e) {
            (sender as Timer).Stop();
            _isPriceAdjustPopup = false;
        }

        /// <summary>
        /// Reads every subsection whose code starts with the 23-character prefix
        /// "PRICEADJUSTFORCURRENCY." and takes the rest as the currency code. For example,
        /// "PRICEADJUSTFORCURRENCY.EUR" yields "EUR". A code already in the map keeps its first
        /// loaded setting.
        /// </summary>
        private void LoadPriceAdjustSettingForCurrencies() {
            for (int i = 0; i < priceAdjustSection.GlobalSettSubSectionCollection.Count; i++) {
                GlobalSettSubSection subSection = priceAdjustSection.GlobalSettSubSectionCollection[i];

                if (subSection.SubSectionCode.StartsWith("PRICEADJUSTFORCURRENCY.")) {
                    string curCode = subSection.SubSectionCode.Substring(23);
                    PriceAdjustSetting setting = new PriceAdjustSetting();

                    if (!_priceAdjustSettingForCurrency.ContainsKey(curCode)) {
                        setting.Load(priceAdjustSection, subSection, curCode);
                        _priceAdjustSettingForCurrency.Add(curCode, setting);
                    }
                }
            }
        }

        /// <summary>
        /// Refills the list with all currencies from the business core. A currency is checked only
        /// when it has a stored setting with AdjustEnabled; currencies without an entry are
        /// unchecked. SetItemChecked raises ItemCheck, whose handler acts only while enableEvents
        /// is set.
        /// </summary>
        private void showPriceAdjustSetting() {
            cblAdjustPriceCurrencies.Items.Clear();
            CurrencyCollection currencies = InstanceInfo.Infrastructure.BusinessCore.GetCurrencies();
            BaseBusinessObjectList objList = currencies.GetItems();
            cblAdjustPriceCurrencies.Items.AddRange(objList.ToArray());

            for (int i = 0; i < cblAdjustPriceCurrencies.Items.Count; i++) {
                Currency cur = cblAdjustPriceCurrencies.Items[i] as Currency;
                if (cur != null) {
                    if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code)) {
                        PriceAdjustSetting setting = _priceAdjustSettingForCurrency[cur.Code];
                        cblAdjustPriceCurrencies.SetItemChecked(i, setting.AdjustEnabled);
                    } else
                        cblAdjustPriceCurrencies.SetItemChecked(i, false);
                }
            }

            showPriceAdjustSettingSummary();
        }

        /// <summary>
        /// Counts the enabled settings and picks a label text by that count: none, one code, two to
        /// five codes joined by commas, or more than five. For example, seven enabled codes show
        /// the first five followed by ",..." and the total 7.
        /// </summary>
        private void showPriceAdjustSettingSummary() {
            int adjustSettingCount = 0;
            List<string> adjustCurrencyCodes = new List<string>();
            foreach (string curCode in _priceAdjustSettingForCurrency.Keys) {
                PriceAdjustSetting setting = _priceAdjustSettingForCurrency[curCode];
                if (setting.AdjustEnabled) {
                    adjustSettingCount++;
                    adjustCurrencyCodes.Add(curCode);
                }
            }

            if (adjustSettingCount == 0)
                lblPriceAdjustSetting.Text = getText("NoPriceAdjustSetting");
            else if (adjustSettingCount == 1)
                lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingFor1Currency"), adjustCurrencyCodes[0]);
            else if (adjustSettingCount <= 5)
                lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingFor5Currencies"), string.Join(", ", adjustCurrencyCodes));
            else {
                string[] first5 = new string[5];
                adjustCurrencyCodes.CopyTo(0, first5, 0, 5);
                string first5Str = string.Join(", ", first5) + ",...";
                lblPriceAdjustSetting.Text = string.Format(getText("PriceAdjustSettingForMoreCurrencies"), first5Str, adjustSettingCount);
            }
        }

        private void cblAdjustPriceCurrencies_DoubleClick(object sender, EventArgs e) {
        }

        /// <summary>
        /// Double-clicking an item edits its setting. A point outside any item gives index -1 and
        /// is ignored. A currency without a stored entry starts from a new setting with EnsureBand
        /// applied.
        /// </summary>
        private void cblAdjustPriceCurrencies_MouseDoubleClick(object sender, MouseEventArgs e) {
            int index = cblAdjustPriceCurrencies.IndexFromPoint(e.Location);
            if (index == -1)
                return;
            Currency cur = cblAdjustPriceCurrencies.Items[index] as Currency;
            PriceAdjustSetting setting = null;
            if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                setting = _priceAdjustSettingForCurrency[cur.Code];
            else {
                setting = new PriceAdjustSetting();
                setting.EnsureBand();
            }

            PriceAdjustForm dlg = new PriceAdjustForm();
            dlg.ForCurrency = cur;
            dlg.Setting = setting;
            DialogResult result = dlg.ShowDialog();
            // On OK, the dialog's setting replaces or adds the map entry, and the check box is
            // synced with events off so ItemCheck does not open the dialog again. The summary is
            // refreshed even after Cancel.
            if (result == DialogResult.OK) {
                setting = dlg.Setting;
                if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                    _priceAdjustSettingForCurrency[cur.Code] = setting;
                else
                    _priceAdjustSettingForCurrency.Add(cur.Code, setting);

                enableEvents = false;
                try {
                    cblAdjustPriceCurrencies.SetItemChecked(index, setting.AdjustEnabled);
                } finally {
                    enableEvents = true;
                }

                savePriceAdjustSetting(cur, setting);
            }

            showPriceAdjustSettingSummary();
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so the real work is posted with
        /// BeginInvoke and runs after this event has been applied.
        /// </summary>
        private void cblAdjustPriceCurrencies_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (enableEvents)
                this.BeginInvoke(new Action<object, ItemCheckEventArgs>(this.cblAdjustPriceCurrencies_ItemChecked), sender, e);
        }

        /// <summary>
        /// enableEvents is tested again because it may have been cleared between posting and
        /// running. Unchecking only disables and saves an existing setting. Checking opens the
        /// editor, with a new enabled setting when none exists.
        /// </summary>
        private void cblAdjustPriceCurrencies_ItemChecked(object sender, ItemCheckEventArgs e) {
            if (!enableEvents)
                return;

            bool newChecked = e.NewValue == CheckState.Checked;
            Currency cur = cblAdjustPriceCurrencies.Items[e.Index] as Currency;
            PriceAdjustSetting setting = null;
            if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                setting = _priceAdjustSettingForCurrency[cur.Code];

            if (!newChecked) {
                if (setting != null) {
                    setting.AdjustEnabled = false;
                    savePriceAdjustSetting(cur, setting);
                }
            } else {
                if (setting == null) {
                    setting = new PriceAdjustSetting();
                    setting.AdjustEnabled = true;
                    setting.EnsureBand();
                }

                setting.AdjustEnabled = true;

                PriceAdjustForm dlg = new PriceAdjustForm();
                dlg.ForCurrency = cur;
                dlg.Setting = setting;
                DialogResult result = dlg.ShowDialog();
                if (result == DialogResult.OK) {
                    setting = dlg.Setting;
                    if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                        _priceAdjustSettingForCurrency[cur.Code] = setting;
                    else
                        _priceAdjustSettingForCurrency.Add(cur.Code, setting);

                    enableEvents = false;
                    try {
                        cblAdjustPriceCurrencies.SetItemChecked(e.Index, setting.AdjustEnabled);
                    } finally {
                        enableEvents = true;
                    }

                    savePriceAdjustSetting(cur, setting);
                } else {
                    enableEvents = false;
                    try {
                        cblAdjustPriceCurrencies.SetItemChecked(e.Index, _priceAdjustSettingForCurrency.ContainsKey(cur.Code) && setting.AdjustEnabled);
                    } finally {
                        enableEvents = true;
                    }
                }
            }

            showPriceAdjustSettingSummary();
        }

        private void cblAdjustPriceCurrencies_Format(object sender, ListControlConvertEventArgs e) {
            if (e.Value is Currency) {
                e.Value = ((Currency)e.Value).Name;
            }
        }

        /// <summary>
        /// Moves the edit button to the right end of the selected item in the parent's coordinates,
        /// but keeps it hidden either way. Editing from the list goes through the button drawn in
        /// CustomDrawItem and hit-tested in MouseClick.
        /// </summary>
        private void cblAdjustPriceCurrencies_SelectedIndexChanged(object sender, EventArgs e) {
            if (cblAdjustPriceCurrencies.SelectedIndex != -1) {
                Rectangle rect = cblAdjustPriceCurrencies.GetItemRectangle(cblAdjustPriceCurrencies.SelectedIndex);
                btnEditPriceAdjustSetting.Location = new Point(rect.Right - btnEditPriceAdjustSetting.Width + cblAdjustPriceCurrencies.Left,
                    rect.Top + cblAdjustPriceCurrencies.Top);
                btnEditPriceAdjustSetting.Visible = false;
            } else
                btnEditPriceAdjustSetting.Visible = false;
        }

        /// <summary>
        /// A setting created here starts with AdjustEnabled equal to the item's current check
        /// state. On OK it is stored and saved, then the check box is synced with events off and
        /// the summary is refreshed.
        /// </summary>
        private void btnEditPriceAdjustSetting_Click(object sender, EventArgs e) {
            Currency cur = cblAdjustPriceCurrencies.SelectedItem as Currency;
            if (cur == null)
                return;

            bool isChecked = cblAdjustPriceCurrencies.GetItemChecked(cblAdjustPriceCurrencies.SelectedIndex);
            PriceAdjustSetting setting = null;

            if (_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                setting = _priceAdjustSettingForCurrency[cur.Code];
            else {
                setting = new PriceAdjustSetting();
                setting.AdjustEnabled = isChecked;
                setting.EnsureBand();
            }

            PriceAdjustForm dlg = new PriceAdjustForm();
            dlg.ForCurrency = cur;
            dlg.Setting = setting;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK) {
                setting = dlg.Setting;
                if (!_priceAdjustSettingForCurrency.ContainsKey(cur.Code))
                    _priceAdjustSettingForCurrency.Add(cur.Code, setting);
                else
                    _priceAdjustSettingForCurrency[cur.Code] = setting;

                savePriceAdjustSetting(cur, setting);

                enableEvents = false;
                try {
                    cblAdjustPriceCurrencies.SetItemChecked(cblAdjustPriceCurrencies.SelectedIndex, setting.AdjustEnabled);
                } finally {
                    enableEvents = true;
                }
                showPriceAdjustSettingSummary();
            }
        }

        /// <summary>
        /// The setting is written to priceAdjustSection only while enableEvents is set, but
        /// OptionsChanged is raised in every case.
        /// </summary>
        private void savePriceAdjustSetting(Currency currency, PriceAdjustSetting setting) {
            if (enableEvents)
                setting.Save(currency.Code, priceAdjustSection);
            OptionsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// After the standard drawing, the selected item gets a "…" button square at its right
        /// edge, drawn pressed while the left mouse button is held over it. For bounds 16 high, the
        /// square starts 18 pixels left of the right edge and is 18 wide.
        /// </summary>
        private void cblAdjustPriceCurrencies_CustomDrawItem(object sender, DrawItemEventArgs e) {
            this.cblAdjustPriceCurrencies.StandardDrawItem(e);

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) {
                Rectangle rcButton = new Rectangle(e.Bounds.Right - e.Bounds.Height - 2, e.Bounds.Y - 1, e.Bounds.Height + 2, e.Bounds.Height + 2);
                PushButtonState state = PushButtonState.Default;
                if (Control.MouseButtons == MouseButtons.Left && rcButton.Contains(cblAdjustPriceCurrencies.PointToClient(MousePosition)))
                    state = PushButtonState.Pressed;

                ButtonRenderer.DrawButton(e.Graphics, rcButton, "…", this.Font, false, state);
            }
        }

        /// <summary>
        /// A click hits the button only on the already selected item, inside a square as wide as
        /// the item is high at its right end, matching the drawn "…" button closely.
        /// </summary>
        private void cblAdjustPriceCurrencies_MouseClick(object sender, MouseEventArgs e) {
            int index = cblAdjustPriceCurrencies.IndexFromPoint(e.Location);
            if (index != -1 && index == cblAdjustPriceCurrencies.SelectedIndex) {
                Rectangle rect = cblAdjustPriceCurrencies.GetItemRectangle(index);
                Rectangle rcButton = new Rectangle(rect.Right - rect.Height, rect.Y, rect.Height, rect.Height);

                if (rcButton.Contains(e.Location)) {
                    btnEditPriceAdjustSetting_Click(sender, e);
                }
            }
        }

        private void lblPriceAdjustSetting_Click(object sender, EventArgs e) {
            btnShowPriceAdjustCurrencies_Click(sender, e);
            _isPriceAdjustPopupWhenMouseDown = false;
        }

        /// <summary>
        /// Records whether the popup was open at mouse-down, before the click that follows. The
        /// handler below does the same for the button.
        /// </summary>
        private void lblPriceAdjustSetting_MouseDown(object sender, MouseEventArgs e) {
            _isPriceAdjustPopupWhenMouseDown = _isPriceAdjustPopup;
        }

        private void btnShowPriceAdjustCurrencies_MouseDown(object sender, MouseEventArgs e) {
            _isPriceAdjustPopupWhenMouseDown = _isPriceAdjustPopup;
        }

        private void rbActionPriceRecalcEnabled_CheckedChanged(object sender, EventArgs e) {
            ReportDataChanged(sender);
        }

        private void chkActionPriceRecalcOnlyWithoutActionDiscount_CheckedChanged(object sender, EventArgs e) {
            ReportDataChanged(sender);
        }

        private void rbActionPriceRecalcDisabled_CheckedChanged(object sender, EventArgs e) {
            ReportDataChanged(sender);
        }

        private void chkUseActionDiscountLimitOnActionPrice_CheckedChanged(object sender, EventArgs e) {
            ReportDataChanged(sender);
        }

        /// <summary>
        /// The warning picture shows only for a tax payer when the mode combo is at index 2.
        /// </summary>
        private void cbPriceRecalcAfterMultiplicationMode_SelectedIndexChanged(object sender, EventArgs e) {
            pbRecalcWarning.Visible = chkIAmTaxPayer.Checked && cbPriceRecalcAfterMultiplicationMode.SelectedIndex == 2;
            ReportDataChanged(sender);
        }

        private void chkPriceRecalcAfterMultiplicationEnabled_CheckedChanged(object sender, EventArgs e) {
            cbPriceRecalcAfterMultiplicationMode.Enabled = chkPriceRecalcAfterMultiplicationEnabled.Checked;
            ReportDataChanged(sender);
        }

        /// <summary>
        /// Column 2 shows the state's colour: its background is set from the row's OrderStateInfo
        /// on every paint.
        /// </summary>
        private void dgOrderStates_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            if (e.RowIndex >= 0 && e.ColumnIndex == 2) {
                OrderStateInfo oInfo = dgOrderStates.Rows[e.RowIndex].Tag as OrderStateInfo;
                e.CellStyle.BackColor = oInfo.Color;
            }
        }

        /// <summary>
        /// A click on the colour cell opens a colour picker preset from the stored HTML colour
        /// name. A changed colour is saved at once through FormPlacementManager under "ColorName_"
        /// plus the state number. The cell is then repainted and the module with the fixed GUID is
        /// told, without marking the settings as changed.
        /// </summary>
        private void dgOrderStates_CellClick(object sender, DataGridViewCellEventArgs e) {
            if (e.ColumnIndex == 2 && e.RowIndex >= 0) {
                if (dgOrderStates.Rows[e.RowIndex].Tag is OrderStateInfo) {
                    OrderStateInfo oInfo = dgOrderStates.Rows[e.RowIndex].Tag as OrderStateInfo;

                    ColorDialog colorDialog = new ColorDialog();
                    if (!string.IsNullOrEmpty(oInfo.ColorName)) {
                        colorDialog.Color = System.Drawing.ColorTranslator.FromHtml(oInfo.ColorName);
                    }

                    if (colorDialog.ShowDialog() == DialogResult.OK) {
                        string colorName = System.Drawing.ColorTranslator.ToHtml(colorDialog.Color);
                        if (oInfo.ColorName != colorName) {
                            oInfo.ColorName = colorName;
                            oInfo.Color = colorDialog.Color;

                            InstanceInfo.Infrastructure.FormPlacementManager.saveProperty(null, "OrderStateColors", "ColorName_" + oInfo.state, oInfo.ColorName);

                            dgOrderStates.InvalidateCell(e.ColumnIndex, e.RowIndex);
                            InstanceInfo.Invoker.InvokeModuleMethod(new Guid("{BD1E444F-3E8F-4637-88DF-8ACCA26E8DE9}"), false, "OrderStateColorChanged");
                        }
                    }
                }
            }
        }

        private void cbAutoExchangeRatesFrom_SelectedIndexChanged(object sender, EventArgs e) {
            ReportDataChanged(sender);
        }

        /// <summary>
        /// Shared change report: it does nothing while enableEvents is false, otherwise it sets
        /// dataChanged and passes the sender to DataChangedEvent.
        /// </summary>
        private void ReportDataChanged(object sender) {
            if (enableEvents) {
                dataChanged = true;

                if (DataChangedEvent != null) DataChangedEvent(sender);
            }
        }

        /// <summary>
        /// Shows the two rate-source codes CNB and ECB as full bank names; other values are shown
        /// unchanged.
        /// </summary>
        private void cbAutoExchangeRatesFrom_Format(object sender, ListControlConvertEventArgs e) {
            if (e.Value is string && e.Value.ToString() == "CNB")
                e.Value = "Česká národní banka";
            else if (e.Value is string && e.Value.ToString() == "ECB")
                e.Value = "Evropská centrální banka";
        }

        /// <summary>
        /// The source and period combos are usable only when automatic exchange-rate updates are
        /// checked.
        /// </summary>
        private void chkAutoUpdateExchangeRates_CheckedChanged(object sender, EventArgs e) {
            cbAutoExchangeRatesFrom.Enabled = chkAutoUpdateExchangeRates.Checked;
            cbAutoUpdatePeriod.Enabled = chkAutoUpdateExchangeRates.Checked;
            ReportDataChanged(sender);
        }

        /// <summary>
        /// Shows each repeat period as the localized text under "RepeatPeriod." plus the enum name.
        /// </summary>
        private void cbAutoUpdatePeriod_Format(object sender, ListControlConvertEventArgs e) {
            if (e.Value is PriceModule.EnumRepeatPeriod) {
                PriceModule.EnumRepeatPeriod repPeriod = (PriceModule.EnumRepeatPeriod)e.Value;
                e.Value = getText("RepeatPeriod." + repPeriod.ToString());
            }
        }

        /// <summary>
        /// Makes all six price panels the tab width minus twice the left offset of
        /// pDefaultDPHCountry, keeping equal margins. For example, a 600-wide tab with offset 8
        /// gives 584.
        /// </summary>
        private void tPriceSettings_Resize(object sender, EventArgs e) {
            List<Panel> panels = new List<Panel>();
            panels.Add(pDefaultDPHCountry);
            panels.Add(pMargins);
            panels.Add(pRounding);
            panels.Add(pAmountPrices);
            panels.Add(pActionPrices);
            panels.Add(pnlInternational);

            int width = tPriceSettings.Width - 2 * pDefaultDPHCountry.Left;

            foreach (Panel panel in panels)
                panel.Width = width;
        }

        /// <summary>
        /// The reservations grid follows the check box at all times. The business core's
        /// reservation settings are changed, and the data flagged as changed, only while
        /// enableEvents is set.
        /// </summary>
        private void chkReservationsEnabled_CheckedChanged(object sender, EventArgs e) {
            dgProductReservations.Enabled = chkReservationsEnabled.Checked;
            BusinessLayer.TempProductReservations.TempProductReservationsSettings settings = InstanceInfo.Infrastructure.BusinessCore.TempProductReservationsSettings;
            if (enableEvents) {
                settings.Enabled = chkReservationsEnabled.Checked;
                RaiseDataChanged();
            }
        }
        /// <summary>
        /// Same as ReportDataChanged, written inline.
        /// </summary>
        private void chkAlwaysUseBetterAmountPrice_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents) {
                dataChanged = true;

                if (DataChangedEvent != null) DataChangedEvent(sender);
            }
        }
        private void chbAutoContentUnitOnlyMain_CheckedChanged(object sender, EventArgs e) {
            if (enableEvents) {
                dataChanged = true;

                if (DataChangedEvent != null) DataChangedEvent(sender);
            }
        }
    }
}
