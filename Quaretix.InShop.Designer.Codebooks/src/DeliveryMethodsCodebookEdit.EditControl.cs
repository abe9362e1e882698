/*
 * Shows one DeliveryMethod in the edit form's controls and writes pending edits back when the form
 * saves. Setting ActualItem, or a change of index or language, calls UpdateGUI, which fills every
 * control while the eventsLocked counter is raised, so the change handlers do not take that
 * filling for user edits. A user edit calls DataChanged, which sets dataChanged and tells the
 * master form. UpdateObject first calls the Leave handlers that copy box values into the item,
 * then checks the name and calls Save. Infrastructure has to be set before an item is shown or
 * created: UpdateGUI shows nothing without it, and CreateNewItem dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a delivery method in the list's edit form: its name and description by
    /// language, whether it is offered and to whom (end customers, companies, dealers), its type,
    /// product kinds and maximum weight; the postage (a lump price, or intervals by the
    /// EnumDeliveryInterval value with their prices) and the packing (the same), the countries it
    /// delivers to, the payment methods it takes and its merchant attributes. The pieces in
    /// DeliveryMethodsCodebookEdit.cs and .EditHandlers.cs change the item as the user edits; this piece
    /// shows the item and saves it.
    /// </summary>
    public partial class DeliveryMethodsCodebookEdit
    {
        /// <summary>
        /// Gives the language manager, business core and default currency; getText and
        /// CurrencySymbol cope with null here, while ShowCountries and CreateNewItem need it set.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        private BaseBusinessObject actualItem;
        /// <summary>
        /// Set only by a successful UpdateObject in Insert mode, so it stays null while nothing new
        /// has been saved.
        /// </summary>
        private BaseBusinessObject createdItem;
        private IMasterEditForm masterEditForm;
        /// <summary>
        /// Insert mode changes the window caption to the "NewItem" text and makes a successful save
        /// record createdItem.
        /// </summary>
        private EditorModes editorMode = EditorModes.Edit;
        /// <summary>
        /// Cleared at the end of UpdateGUI and after a successful save; a failed save leaves it
        /// set.
        /// </summary>
        private bool dataChanged;
        /// <summary>
        /// A counter rather than a flag, so nested locks hold: UpdateGUI locks (1), UpdateGUIData
        /// locks again (2), and its unlock leaves 1, still locked.
        /// </summary>
        private int eventsLocked;

        public DeliveryMethodsCodebookEdit()
        {
            InitializeComponent();
            // The set mark is image 0 and the empty mark is image 1, so this order gives the
            // indexes used for them.
            ilImages.Images.Add(MarkImage(true));
            ilImages.Images.Add(MarkImage(false));
            // the combos' item order is the stored value (PostageIntervalsBy, PackingIntervalsBy)
            cbPostageIntervalsBy.Items.AddRange(new object[] { "LumpPrice", "Intervals" });
            cbPackingPriceType.Items.AddRange(new object[] { "LumpPrice", "Intervals" });
            // (by the members' names: the enum's aliases share their values)
            string[] intervalsBy = { "PIECES", "WEIGHT", "PRICE", "PRICEWITHVAT", "MAXSIZE", "SUMOFSIZES" };
            for (int i = 0; i < intervalsBy.Length; i++)
            {
                cbPostageIntervalsType.Items.Add(intervalsBy[i]);
                // The packing combo only gets names whose position is not above the numeric value
                // of PRICEWITHVAT; the postage combo gets all six.
                if (i <= (int)EnumDeliveryInterval.PRICEWITHVAT)
                    cbPackageIntervalsBy.Items.Add(intervalsBy[i]);
            }
            // These combos hold the enum values themselves, so SelectItem can match them through
            // Convert.ToInt32.
            foreach (EnumDeliveryType value in new[] { EnumDeliveryType.DELIVERYTOADDRESS, EnumDeliveryType.PERSONALPICKUP })
                cbDeliveryType.Items.Add(value);
            foreach (EnumUsageWithProductKinds value in new[] { EnumUsageWithProductKinds.FORALLKINDS, EnumUsageWithProductKinds.FOROTHERKINDS_ENABLEDWITHELECTRONICGOODS,
                EnumUsageWithProductKinds.FOROTHERKINDS_DISABLEDFORELECTRONICGOODS, EnumUsageWithProductKinds.FORELECTRONICGOODSONLY, EnumUsageWithProductKinds.SPECIALSETTING })
                cbUsageWithProductKinds.Items.Add(value);
        }

        /// <summary>The marks of the interval grids' last column: set (filled) and not set.</summary>
        private static Image MarkImage(bool set)
        {
            // The bitmap is handed to the image list and is not disposed here; only the Graphics
            // is.
            Bitmap image = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(image))
            {
                if (set)
                    g.FillEllipse(Brushes.SeaGreen, 3, 3, 10, 10);
                else
                    g.DrawEllipse(Pens.Gray, 3, 3, 10, 10);
            }
            return image;
        }

        private DeliveryMethod ActualItemObject
        {
            get { return actualItem as DeliveryMethod; }
        }

        /// <summary>While locked, showing values does not count as the user's change.</summary>
        private void LockEvents()
        {
            eventsLocked++;
        }

        private void UnlockEvents()
        {
            // Extra unlocks never take the counter below zero.
            if (eventsLocked > 0)
                eventsLocked--;
        }

        private bool IsEventsLocked()
        {
            return eventsLocked > 0;
        }

        /// <summary>The editor's text of the key; the key itself when there is none.</summary>
        private string getText(string key)
        {
            if (infrastructure == null || infrastructure.LanguageManager == null)
                return key;
            // A missing or empty translation falls back to the key itself.
            string text = infrastructure.LanguageManager.GetString(this, "Normal", key);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>The caption of a merchant attribute (its name when it has none).</summary>
        private string getLocalizedAttrName(string name)
        {
            return getText("Attr." + name);
        }

        private string CurrencySymbol(Currency currency)
        {
            // With no currency of its own, the default currency is used; with neither, the symbol
            // is an empty string.
            if (currency == null && infrastructure != null)
                currency = infrastructure.BusinessCore.PriceModule.DefaultCurrency;
            return currency == null ? string.Empty : currency.Symbol;
        }

        /// <summary>The symbol of the postage's currency (the default currency when it has none).</summary>
        public string PostageCurrencySymbol
        {
            get { return CurrencySymbol(ActualItemObject == null ? null : ActualItemObject.PostageCurrency); }
        }

        /// <summary>The symbol of the packing's currency (the default currency when it has none).</summary>
        public string PackingCurrencySymbol
        {
            get { return CurrencySymbol(ActualItemObject == null ? null : ActualItemObject.PackingCurrency); }
        }

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // Only marks the item as changed; the text is not copied into the item here.
            if (!IsEventsLocked() && actualItem != null)
                DataChanged();
        }

        private void chkPostageByParcels2_CheckedChanged(object sender, EventArgs e)
        {
            // Nothing is written while controls are being filled or when no item is shown.
            if (IsEventsLocked() || ActualItemObject == null)
                return;
            ActualItemObject.PostageByParcels = chkPostageByParcels2.Checked;
            DataChanged();
        }

        private void tbLangAttrs_OnLanguageChanged(object sender, EventArgs e)
        {
            UpdateGUIData();
        }

        /// <summary>Adds texts in a language chosen from the languages' list.</summary>
        private void tbLangAttrs_OnAddLanguageClicked(object sender, EventArgs e)
        {
            try
            {
                List<BaseBusinessObject> selected = CodebookHelper.ShowCodebookForSelection(false, new LanguagesCodebook(), infrastructure);
                // Only a selection of exactly one language is used; cancelling or picking several
                // does nothing.
                if (selected != null && selected.Count == 1)
                {
                    AddLangAttrs((Language)selected[0]);
                    DataChanged();
                }
            }
            catch (Exception exc)
            {
                // Failures are logged and not shown to the user.
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
        }

        /// <summary>Shows the texts of the language selected in the language strip.</summary>
        private void UpdateGUIData()
        {
            LockEvents();
            try
            {
                // Null when no item is shown or it has no texts for the selected language; the
                // boxes are then empty and disabled, so nothing can be typed without a language
                // record.
                LanguageAttrs langAttrs = ActualItemObject == null ? null
                    : tbLangAttrs.GetLanguageAttribute(ActualItemObject.LanguageAttrs, tbLangAttrs.GetSelectedLanguageID()) as LanguageAttrs;
                leName.Text = langAttrs == null ? string.Empty : langAttrs.Name ?? string.Empty;
                tbDescription.Text = langAttrs == null ? string.Empty : langAttrs.Description ?? string.Empty;
                leName.Enabled = tbDescription.Enabled = langAttrs != null;
            }
            finally
            {
                UnlockEvents();
            }
        }

        private static void SelectItem(ComboBox combo, int value)
        {
            // Starting from -1 means no match leaves nothing selected, e.g. value 0 with no item
            // worth 0; if several items match, the last one wins.
            combo.SelectedIndex = -1;
            for (int i = 0; i < combo.Items.Count; i++)
                if (Convert.ToInt32(combo.Items[i]) == value)
                    combo.SelectedIndex = i;
        }

        private void ShowCountries()
        {
            lbCountries.BeginUpdate();
            try
            {
                lbCountries.Items.Clear();
                CountryCollection countries = infrastructure.BusinessCore.GetCountries();
                for (int i = 0; i < countries.Count; i++)
                {
                    // A country is checked unless a forbidden-delivery record names it, so an
                    // empty forbidden list checks every country.
                    bool forbidden = false;
                    for (int j = 0; j < ActualItemObject.CountryForbiddenDeliveryMethods.Count; j++)
                        if (ActualItemObject.CountryForbiddenDeliveryMethods[j].IDCountry == countries[i].IDCountry)
                            forbidden = true;
                    lbCountries.Items.Add(countries[i], !forbidden);
                }
            }
            finally
            {
                lbCountries.EndUpdate();
            }
        }

        private void ShowAttrs()
        {
            // Rows only carry their attribute in Tag; this method sets no cell values.
            dgAttrs.Rows.Clear();
            DeliveryMethodMerchantAttrsCollection attrs = ActualItemObject.DeliveryMethodMerchantAttrs;
            dgAttrs.RowCount = attrs.Count;
            for (int i = 0; i < attrs.Count; i++)
                dgAttrs.Rows[i].Tag = attrs[i];
            // With no attributes, the info label replaces the grid's top panel.
            infoAttrs.Visible = attrs.Count == 0;
            pnlAttrsTop.Visible = !infoAttrs.Visible;
        }

        #region IMasterEditControl

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            set
            {
                infrastructure = value;
                tbLangAttrs.Infrastructure = value;
            }
        }

        public BaseBusinessObject ActualItem
        {
            get { return actualItem; }
            set
            {
                // Every assignment redraws the editor, even with the same item.
                actualItem = value;
                UpdateGUI();
            }
        }

        public BaseBusinessObject CreatedItem
        {
            get { return createdItem; }
        }

        public UserControl ClientUserControl
        {
            get { return this; }
        }

        public EditorModes EditorMode
        {
            // Write-only: the mode is read only by CurrentWindowText and UpdateObject.
            set { editorMode = value; }
        }

        public IMasterEditForm MasterEditForm
        {
            get { return masterEditForm; }
            set { masterEditForm = value; }
        }

        public bool IsDataChanged
        {
            get { return dataChanged; }
        }

        public string CurrentWindowText
        {
            get
            {
                if (ActualItemObject == null)
                    return null;
                if (editorMode == EditorModes.Insert)
                    return getText("NewItem");
                return ActualItemObject.Name;
            }
        }

        public void IndexChanged()
        {
            UpdateGUI();
        }

        public void ActiveLanguageChanged()
        {
            UpdateGUI();
        }

        public void DefaultCurrencyChanged()
        {
            dgPostageIntervals.Invalidate();
            dgPackingIntervals.Invalidate();
        }

        /// <summary>
        /// Saves the method: false (with a message when showMessage) when it has no name in the
        /// language shown, or when the save failed.
        /// </summary>
        public bool UpdateObject(bool showMessage, bool checkVersion)
        {
            if (ActualItemObject == null)
                return false;
            // Copies the name and description still in the boxes into the item, because a save can
            // come without the boxes losing focus.
            leName_Leave(this, EventArgs.Empty);
            tbDescription_Leave(this, EventArgs.Empty);
            // Only the text of the language now shown is checked; other languages may stay without
            // a name.
            if (leName.Text.Trim().Length == 0)
            {
                if (showMessage)
                    StandardHTMLDialog.Show(getText("RequiredFieldCaption"), string.Format(getText("RequiredField"), leName.LabelText.TrimEnd(' ', '*')),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, infrastructure == null ? null : infrastructure.LanguageManager);
                // The General tab and the name box get focus even when no message is shown.
                tcMain.SelectedTab = tpGeneral;
                leName.Focus();
                return false;
            }
            try
            {
                // a lump price is taken from its boxes as when they are left
                if (cbPostageIntervalsBy.SelectedIndex == 0)
                    cePostageLumpPrice_Leave(this, EventArgs.Empty);
                // Index 0 is "LumpPrice", following the order of the items added in the
                // constructor.
                if (cbPackingPriceType.SelectedIndex == 0)
                    ceLumpPrice_Leave(this, EventArgs.Empty);
                // An exception from Save keeps dataChanged set and createdItem unchanged.
                ActualItemObject.Save();
            }
            catch (Exception exc)
            {
                ProtocolSender.Instance.LogException(exc, infrastructure);
                if (showMessage)
                    StandardHTMLDialog.Show(getText("SaveError"), exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Error,
                        infrastructure == null ? null : infrastructure.LanguageManager);
                return false;
            }
            if (editorMode == EditorModes.Insert)
                createdItem = actualItem;
            dataChanged = false;
            return true;
        }

        public void DataChanged()
        {
            // The master form is told about every change, not only the first one.
            dataChanged = true;
            if (masterEditForm != null)
                masterEditForm.DataChanged();
        }

        /// <summary>Shows the method (nothing when there is none).</summary>
        public void UpdateGUI()
        {
            // Without an item the tabs are disabled; without infrastructure they stay enabled but
            // are not filled.
            tcMain.Enabled = ActualItemObject != null;
            if (ActualItemObject == null || infrastructure == null)
                return;
            LockEvents();
            try
            {
                DeliveryMethod item = ActualItemObject;
                DeleteDeletedLanguages();
                // A method with no texts gets an entry for the active language, so the name box is
                // enabled; dataChanged is cleared at the end, so this addition is not counted as
                // an edit.
                if (item.LanguageAttrs.Count == 0 && infrastructure.ActiveLanguage != null)
                    item.AddLanguageAttrs(infrastructure.ActiveLanguage);
                tbLangAttrs.RefreshLanguages(item.LanguageAttrs);
                UpdateGUIData();

                cbEnableUse.Checked = item.UsageEnabled;
                cbDisable_CheckedChanged(this, EventArgs.Empty);
                // no account type bit means all of them
                short accountType = item.AccountType;
                // An AccountType of 0 checks all three boxes; a value with only the COMPANY bit
                // checks only chbFirm.
                chbEndCustomer.Checked = accountType == 0 || (accountType & (short)EnumAccountType.ENDCUSTOMER) != 0;
                chbFirm.Checked = accountType == 0 || (accountType & (short)EnumAccountType.COMPANY) != 0;
                chbDealer.Checked = accountType == 0 || (accountType & (short)EnumAccountType.DEALER) != 0;
                SelectItem(cbDeliveryType, item.DeliveryType);
                // A stored 0 is shown as FORALLKINDS.
                SelectItem(cbUsageWithProductKinds, item.UsageWithProductKinds == 0 ? (int)EnumUsageWithProductKinds.FORALLKINDS : item.UsageWithProductKinds);
                leMaxWeight.Value = item.MaxWeight;

                tbPostageVAT.Text = tbPostageVAT2.Text = item.PostageVATRate == null ? string.Empty : item.PostageVATRate.Description;
                tbPostageCurrency.Text = item.PostageCurrency == null ? string.Empty : item.PostageCurrency.Name;
                // The postage lump price is the default price of the first interval; with no
                // intervals the box shows the empty value.
                cePostageLumpPrice.Value = item.PostageIntervals.Count > 0 ? item.PostageIntervals[0].DefaultPrice : CurrencyEditEmpty;
                cePostageLumpPriceVAT.Value = item.PostageIntervals.Count > 0 ? item.PostageIntervals[0].DefaultPriceWithVAT : CurrencyEditEmpty;
                chkPostageByParcels2.Checked = item.PostageByParcels;
                // Going through -1 first makes setting the index raise a change even when the new
                // index equals the old one; 0 is the lump price, 1 is intervals.
                cbPostageIntervalsBy.SelectedIndex = -1;
                cbPostageIntervalsBy.SelectedIndex = item.AlwaysUsePostageLumpPrice ? 0 : 1;

                tbVATRate.Text = tbVATRate2.Text = item.PackingVATRate == null ? string.Empty : item.PackingVATRate.Description;
                ceLumpPrice.Value = item.PackingLumpPrice;
                ceLumpPriceWithVAT.Value = item.PackingLumpPriceWithVAT;
                cbPackingPriceType.SelectedIndex = -1;
                cbPackingPriceType.SelectedIndex = item.AlwaysUsePackingLumpPrice ? 0 : 1;

                ShowCountries();
                ShowDeliveryCombos();
                ShowAttrs();
            }
            catch (Exception exc)
            {
                // A failure is logged, may leave the controls partly filled, and is still followed
                // by clearing dataChanged.
                ProtocolSender.Instance.LogException(exc, infrastructure);
            }
            finally
            {
                UnlockEvents();
            }
            // Runs after the lock is released, so the item as shown counts as unchanged.
            dataChanged = false;
        }

        /// <summary>
        /// The value a CurrencyEdit shows as empty; it is used when no postage interval exists.
        /// </summary>
        private const double CurrencyEditEmpty = Quaretix.InShop.Designer.GUI.Components.CurrencyEdit.EmptyValue;

        /// <summary>A new method, offered, with the lump prices of postage and packing.</summary>
        public BaseBusinessObject CreateNewItem()
        {
            // Throws when Infrastructure has not been set.
            DeliveryMethod item = new DeliveryMethod(infrastructure.BusinessCore);
            item.PrefillValues();
            // These assignments come after PrefillValues, so they override whatever it set for
            // these fields.
            item.UsageEnabled = true;
            item.DeliveryType = (short)EnumDeliveryType.DELIVERYTOADDRESS;
            item.UsageWithProductKinds = (short)EnumUsageWithProductKinds.FORALLKINDS;
            item.AlwaysUsePostageLumpPrice = true;
            item.AlwaysUsePackingLumpPrice = true;
            return item;
        }

        public void FocusDefaultControl()
        {
            tcMain.SelectedTab = tpGeneral;
            leName.Focus();
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            // The item is accepted as given, without change or refusal.
            return item;
        }

        public bool RefreshItemInCollection(int index, SortedCollection dataCollection)
        {
            // Always false: this editor never refreshes the item in the collection itself.
            return false;
        }

        public void BeforeMasterFormClosing()
        {
        }

        public void MasterFormClosing()
        {
            // Drops the item without refreshing the controls or clearing dataChanged.
            actualItem = null;
        }

        #endregion
    }
}
