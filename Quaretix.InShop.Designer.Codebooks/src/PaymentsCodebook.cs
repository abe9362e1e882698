/*
 * Drives the designer grid of payment methods: it loads the methods, narrows them by an
 * obsolete/enabled condition unless a toolbar toggle is checked, paints each row's status icon and
 * colours, and supplies cell text on demand. PrepareGUI builds the duplicate menu item and the
 * toggle once, and only for users with edit rights. PrepareData loads the collection and then
 * checks licence restrictions, showing a message for the first method that breaks them. Editing
 * opens a MasterEditForm, reusing one already open for the same record. Duplicating copies the
 * selected method with suffixed names and a new ordering. The langAttrState field links
 * CellValueNeeded to PaintCellBitmap, greying the text once any name lookup has failed.
 */
using System;
using System.Linq;
using System.Text;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Codebooks.Properties;
using System.Drawing;
using System.Management;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Codebooks
{
    public class PaymentsCodebook : BaseCodebook
    {
        #region vars
        /// <summary>
        /// Instantiated through Activator for every new edit form, so each form gets its own
        /// control instance.
        /// </summary>
        private Type CLIENT_USER_CONTROL_TYPE = typeof(PaymentsCodebookEdit);
        /// <summary>
        /// Created at most once, in PrepareGUI, and only when the codebook is not read-only; the
        /// null test there keeps repeated PrepareGUI calls from adding duplicate menu items.
        /// </summary>
        private ToolStripItem menuDerivePayment;
        /// <summary>
        /// Created in the same block as menuDerivePayment, so it follows the same once-only,
        /// editors-only rule; its Checked state selects the filter in ApplyOtherFilters.
        /// </summary>
        private ToolStripButton tsIncludingObsolete;

        /// <summary>
        /// Stays 0 until CellValueNeeded fails to read some method's Name and falls back to its
        /// TextID, then becomes 1; nothing here resets it, so from then on PaintCellBitmap draws
        /// every cell's text grey.
        /// </summary>
        private int langAttrState = 0;
        #endregion

        #region ctors

        public PaymentsCodebook()
        {
            HelpTopic = "platby\\platby.html";

            MenuMoveUpDownRecordVisible = true;
        }
        #endregion        

        #region Methods
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            // In Edit mode a record already open in its own form is not opened twice: the existing
            // form is restored from minimized, brought to the front and null is returned, so
            // callers must handle a null form.
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm mef = GetOpenedMasterForm(((BaseBusinessObject)DataCollection[index]).PrimaryKey);
                if (mef != null)
                {
                    if (mef.WindowState == FormWindowState.Minimized)
                        mef.WindowState = FormWindowState.Normal;
                    mef.Activate();
                    return null;
                }
            }

            MasterEditForm Form = new MasterEditForm(GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            Form.Codebook = this;
            Form.DataCollection = DataCollection;
            // Index is only set when an existing row is viewed or edited; in Insert mode the form
            // keeps its default.
            if (editorMode != EditorModes.Insert)
                Form.Index = index;
            Form.ClientUserControl = (UserControl)Activator.CreateInstance(CLIENT_USER_CONTROL_TYPE);

            return Form;
        }

        public override bool CanDeleteItem(BaseBusinessObject obj)
        {
            // When the business core reports false for this primary key, deletion is refused with
            // an error dialog showing the method's Name; only otherwise do the base class checks
            // run.
            bool enabled = Infrastructure.BusinessCore.AnyPaymentMethodEnabled(obj.PrimaryKey);
            if (!enabled)
            {
                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(70)/* Error */, string.Format(Infrastructure.LanguageManager.GetString(2947), (obj as PaymentMethod).Name), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else
            {
                return base.CanDeleteItem(obj);
            }
        }

        protected override void SetSyncStructure()
        {
            try
            {
                // The base call runs first so the values set below replace whatever it put into
                // syncStructure; any exception is only logged, leaving the structure as far as it
                // got.
                base.SetSyncStructure();

                syncStructure.SyncType = "SETTINGS";
                syncStructure.SyncEnabled = false;  //zatim
                syncStructure.DownloadAll = true;   //stahuje se cely
                syncStructure.DownloadChanges = false;        
                syncStructure.UploadChanges = true;
                syncStructure.UploadAll = true;

            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        #region Overridable stuff
        public override void PrepareGUI()
        {
            try
            {
                // ReadOnly is settled before base.PrepareGUI and before the block below, so users
                // without the settings-change right get neither the duplicate menu item nor the
                // obsolete toggle.
                ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");

                base.PrepareGUI();

                // set header
                HeaderText = Infrastructure.LanguageManager.GetString(950);
                // info panel
                InfoPanelPosition = InfoPanelPositionEnum.RIGHT;

                // PaintCellBitmap picks image 0 for enabled, 1 for disabled and 2 for obsolete
                // methods, and these three images are added in that same order.
                ImageList.Images.Add(Resources.kostka);
                ImageList.Images.Add(Resources.kostka_red);
                ImageList.Images.Add(Resources.kostka_grey);

                // The null test keeps a second PrepareGUI call from adding the menu item and the
                // toolbar button again.
                if ((menuDerivePayment == null) && (!ReadOnly))
                {
                    string s = Infrastructure.LanguageManager.GetString(this, "menuDerivePayment");
                    // Falls back to a built-in caption when the language manager returns no text
                    // for this key; UpdateContextMenu uses the same key and the same fallback.
                    if (string.IsNullOrEmpty(s)) s = "Duplikovat platební metodu";
                    
                    menuDerivePayment = base.RecordMenu.DropDownItems.Add(s + "...");
                    menuDerivePayment.Visible = true;
                    menuDerivePayment.Click += new EventHandler(menuDerivePayment_Click);

                    tsIncludingObsolete = new ToolStripButton(getText("tsIncludingObsolete", "Včetně zastaralých"));
                    tsIncludingObsolete.Image = Resources.flag_gray;
                    tsIncludingObsolete.Checked = false;
                    tsIncludingObsolete.CheckOnClick = true;
                    tsIncludingObsolete.CheckedChanged += new EventHandler(tsIncludingObsolete_CheckedChanged);
                    tsIncludingObsolete.ImageScaling = ToolStripItemImageScaling.None;
                    FilterToolbarControl.ToolBar.Items.Add(tsIncludingObsolete);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        void tsIncludingObsolete_CheckedChanged(object sender, EventArgs e)
        {
            // Every toggle reloads the data; ApplyOtherFilters reads Checked to choose between the
            // default filter and no filter.
            DoPrepareData(true);
        }

        void RecordMenu_DropDownOpening(object sender, EventArgs e)
        {
            Keys modifiers = ModifierKeys;

            if ((modifiers & Keys.Control) == Keys.Control)
            {
                if (menuDerivePayment != null)
                    menuDerivePayment.Visible = true;
            }
        }

        void menuDerivePayment_Click(object sender, EventArgs e)
        {
            DerivePaymentFromSelected();
        }

        private int GetMaxOrdering()
        {
            // Scans only the rows currently in the grid, so methods hidden by the filter are not
            // counted. Starting from 0 means an empty grid gives 0 and an unset Ordering of
            // int.MinValue never wins; for orderings 10, 30 and 20 the result is 30.
            int maxOrdering = 0;
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                PaymentMethod pm = (GetItemFromCollection(i) as PaymentMethod);
                if ((pm != null) && (pm.Ordering > maxOrdering))
                    maxOrdering = pm.Ordering;
            }
            return maxOrdering;
        }

        public override void PrepareData()
        {
            try
            {
                // The grid is emptied first; its cells are filled on demand by CellValueNeeded
                // from the DataCollection assigned below.
                DataGrid.Rows.Clear();

                BasicCollection bc = Infrastructure.BusinessCore.GetPayments(false);
                // Loads payments for the current language with the same obsolete/enabled condition
                // that ApplyOtherFilters sets by default, so the first load matches an unchecked
                // toggle.
                bc.DynamicSql.ForCurrentLang = true;
                bc.setOrFilterCondition("IsPaymentObsolete", false, "IsEnabled", true, null, null);
                DataCollection = new SortedCollection(bc);

                // Runs after DataCollection is replaced, because the restriction check walks the
                // newly loaded methods.
                CheckRestrictions();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        protected override bool ApplyOtherFilters()
        {
            // Returns true when this method set the default filter, and false when the toggle asks
            // for all methods, obsolete ones included.
            BasicCollection ic = DataCollection.BasicCollection;
            // tsIncludingObsolete is only created for users who may edit; without it the default
            // filter applies.
            if ((tsIncludingObsolete == null) || !tsIncludingObsolete.Checked)
            {
                ic.setOrFilterCondition("IsPaymentObsolete", false, "IsEnabled", true, null, null);
                return true;
            }
            else
                return false;
        }

        private void CheckRestrictions()
        {
            try
            {
                // Demo installations skip the check entirely; otherwise it runs only when the
                // restriction data was loaded and has a proxy list.
                MSRestrictions.Instance.TryLoadData();

                if (MSRestrictions.Instance.IsDemo)
                {
                    // vyvarujeme se popisovani textu pro demo verzi
                    return;
                }
                else
                {
                    if (MSRestrictions.Instance.Loaded && (MSRestrictions.Instance.RestrictionProxyList != null))
                    {
                        MSRestrictionProxy restrictionSelectProxy = MSRestrictions.FindRestrictionProxy("paymentmethod_select");
                        MSRestrictionProxy restrictionExcludeProxy = MSRestrictions.FindRestrictionProxy("paymentmethod_exclude");

                        // A missing select restriction counts as ALL and a missing exclude
                        // restriction as an empty list, so with neither present no message can
                        // appear.
                        string sel = (restrictionSelectProxy != null) ? (string)restrictionSelectProxy.Value : "ALL";
                        string excl = (restrictionExcludeProxy != null) ? (string)restrictionExcludeProxy.Value : string.Empty;

                        // At most one message is shown per load: the first enabled method that
                        // breaks either rule ends the loop.
                        foreach (PaymentMethod pm in DataCollection.BasicCollection)
                        {
                            if (sel.ToUpper() != "ALL")
                            {
                                // Matching is a case-insensitive substring search on the whole
                                // restriction text. With sel "card,cod", an enabled method with
                                // ident "cash" is reported while "card" passes. Methods with
                                // UsageEnabled false are never reported.
                                if (pm.UsageEnabled && !sel.ToLower().Contains(pm.PaymentIdent.ToLower()))
                                {
                                    StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0)
                                        , string.Format(Infrastructure.LanguageManager.GetString(3841), restrictionSelectProxy.Licence)
                                        , MessageBoxButtons.OK
                                        , MessageBoxIcon.Information
                                    );
                                    break; // v jedne metode, konec
                                }
                            }
                            // pokud je ident obsazeny v excl
                            if (pm.UsageEnabled && excl.ToLower().Contains(pm.PaymentIdent.ToLower()))
                            {
                                // The exclude rule is checked for every method, even when sel is
                                // ALL, and its message uses the exclude proxy's licence.
                                StandardHTMLDialog.Show(Infrastructure.LanguageManager.GetString(0)
                                    , string.Format(Infrastructure.LanguageManager.GetString(3841), restrictionExcludeProxy.Licence)
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Information
                                );
                                break; // v jedne metode, konec
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        /// <summary>
        /// Caption for message box asking whether changes should be saved before closing.
        /// </summary>
        public override string ModalWindowCaption
        {
            get
            {
                // Returns an empty caption when no infrastructure has been attached yet.
                if (Infrastructure != null)
                    return Infrastructure.LanguageManager.GetString(951);
                else
                    return string.Empty;
            }
        }

        protected override void UpdateContextMenu()
        {
            try
            {
                // Appends the duplicate item after the base menu is built. The item is added
                // whether or not the codebook is read-only, and DerivePaymentFromSelected then
                // does nothing for read-only users.
                base.UpdateContextMenu();
                string s = Infrastructure.LanguageManager.GetString(this, "menuDerivePayment");
                if (string.IsNullOrEmpty(s)) s = "Duplikovat platební metodu";

                ToolStripMenuItem tsmi = new ToolStripMenuItem(s);
                tsmi.Click += new EventHandler(Tsmi_Click);
                tsmi.Image = Resources.ico_copy_item;
                tsmi.Tag = 1;
                ContextMenuStrip.Items.Add(tsmi);
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        void Tsmi_Click(object sender, EventArgs e)
        {
            DerivePaymentFromSelected();
        }

        void DerivePaymentFromSelected()
        {
            // This guard matters because the context-menu item exists regardless of ReadOnly.
            if (ReadOnly)
                return;

            if ((DataCollection != null) && (DataGrid.SelectedRows.Count > 0))
            {
                // Only the first selected row is duplicated, even when several rows are selected.
                int index = DataGrid.SelectedRows[0].Index;
                if (index >= 0)
                {
                    BaseBusinessObject bbo = (BaseBusinessObject)GetItemFromCollection(index);
                    PaymentMethod pm = bbo as PaymentMethod;
                    if (pm != null)
                    {
                        // clone predka
                        PaymentMethod pmClone = new PaymentMethod(Infrastructure.BusinessCore);
                        // The copy is a fresh PaymentMethod on the same business core, and
                        // CloneItem receives the two member names split from the semicolon list.
                        // The parent set next makes every copy point at a root method: copying a
                        // copy reuses that copy's parent instead of building a chain.
                        pm.CloneItem(pmClone, "PaymentMethodPaymentAttrs;IDLanguageDependant".Split(new char[] { ';' }));
                        // nastavit rodice
                        if (pm.ParentPayment == null)
                            pmClone.ParentPayment = pm; // puvodni je rodicem
                        else
                            pmClone.ParentPayment = pm.ParentPayment; // puvodni ma sveho rodice

                        // pro name je treba udelat konverzi pro vsechny jazyky
                        for (int i = 0; i < pmClone.LanguageAttrs.Count; i++)
                        {
                            // Only CS, SK, EN and DE names get a language-specific suffix, for
                            // example an EN name "Card" becomes "Card - copy"; names in any other
                            // language are copied unchanged.
                            LanguageAttrs la = pmClone.LanguageAttrs[i];
                            if (la.Language.Code == "CS")
                                la.Name = string.Format("{0} - kopie", la.Name);
                            else if (la.Language.Code == "SK")
                                la.Name = string.Format("{0} - kópia", la.Name);
                            else if (la.Language.Code == "EN")
                                la.Name = string.Format("{0} - copy", la.Name);
                            else if (la.Language.Code == "DE")
                                la.Name = string.Format("{0} - Kopie", la.Name);
                        }

                        // je treba modifikovat najvyssi "ordering" o +10
                        pmClone.Ordering = GetMaxOrdering() + 10;
                        // Ordering is the largest visible ordering plus 10, so 30 gives 40 and an
                        // empty grid gives 10. SaveCombo is set before Save, and the grid is then
                        // refreshed to show the new row.
                        pmClone.SaveCombo = true;
                        pmClone.Save();

                        RefreshGrid();
                    }
                }
            }
        }

        #region PaintPayments
        protected override void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e)
        {
            try
            {
                // Base painting runs first, so the icon index and colours set here override it.
                base.PaintCellBitmap(sender, e);

                PaymentMethod pm = (PaymentMethod)GetItemFromCollection(e.GridViewCellPaintingEventArgs.RowIndex);
                // Obsolete takes precedence over enabled: an obsolete method gets image 2 whether
                // or not it is enabled; otherwise enabled methods get 0 and disabled ones 1.
                if (e.GridViewCellPaintingEventArgs.ColumnIndex == 0)
                {
                    // platba muze byt zrusena
                    if (pm.IsObsolete)
                        e.ImageIndex = 2;
                    // platba muze byt povolena
                    else if (pm.UsageEnabled)
                        e.ImageIndex = 0;
                    // platba muze byt zakazana
                    else
                        e.ImageIndex = 1;

                }

                // barvíme zakázané řádky do červena
                // barvíme vestavěné řádky modře
                if (!pm.UsageEnabled)
                   e.GridViewCellPaintingEventArgs.CellStyle.BackColor = Color.FromArgb(255, 240, 240);
                else if (pm.ISObject.BuiltIn)
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = Color.Blue;

                // Disabled rows get a pale red background on every cell and enabled built-in rows
                // get blue text; once langAttrState is set, all text turns grey, replacing the
                // blue.
                if (langAttrState != 0)
                {
                    e.GridViewCellPaintingEventArgs.CellStyle.ForeColor = Color.FromArgb(90, 90, 90);
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        protected override void CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                RemoveRow(sender, e);

                PaymentMethod pm = (PaymentMethod)GetItemFromCollection(e.RowIndex);

                // Columns are matched by their lower-cased grid definition name, so letter case in
                // the definition does not matter; an unknown column leaves e.Value untouched
                // before the padding below.
                string columnIdent = DataGrid.GridDefinition.Columns[e.ColumnIndex].Name.ToLower();
                if (columnIdent.CompareTo("name") == 0)
                {
                    try
                    {
                        // If reading Name throws, the method's TextID is shown instead and
                        // langAttrState becomes 1, which PaintCellBitmap uses to grey the text.
                        e.Value = pm.Name;
                    }
                    catch(Exception)
                    {
                        e.Value = pm.ISObject.TextID;
                        langAttrState = 1;
                    }
                }
                else if (columnIdent.CompareTo("usageenabled") == 0)
                {
                    e.Value = pm.UsageEnabled ? Infrastructure.LanguageManager.GetString(958)/*Ano*/ : Infrastructure.LanguageManager.GetString(959)/*Ne*/;
                }
                else if (columnIdent.CompareTo("price") == 0)
                {
                    // int.MinValue marks an unset price and shows as an empty cell; otherwise the
                    // method's currency formats the price, or plain ToString is used when there is
                    // no currency.
                    if (pm.PaymentPrice == int.MinValue)
                        e.Value = string.Empty;
                    else
                    {
                        if (pm.Currency != null)
                            e.Value = pm.Currency.FormatPrice(pm.PaymentPrice);
                        else
                            e.Value = pm.PaymentPrice.ToString();
                    }
                }
                else if (columnIdent.CompareTo("pricewithvat") == 0)
                {
                    // Uses the same unset marker and formatting rules as the price column.
                    if (pm.PaymentPriceWithVat == int.MinValue)
                        e.Value = string.Empty;
                    else
                    {
                        if (pm.Currency != null)
                            e.Value = pm.Currency.FormatPrice(pm.PaymentPriceWithVat);
                        else
                            e.Value = pm.PaymentPriceWithVat.ToString();
                    }
                }
                else if (columnIdent.CompareTo("currency") == 0)
                {
                    if (pm.Currency == null)
                        e.Value = string.Empty;
                    else
                    {
                        try
                        {
                            // Falls back to the currency's TextID when its language name cannot be
                            // read; unlike the name column, this does not change langAttrState.
                            e.Value = pm.Currency.SelectedLangAttrs.Name;
                        }
                        catch (Exception)
                        {
                            e.Value = pm.Currency.ISObject.TextID;
                        }
                    }
                }
                else if (columnIdent.CompareTo("ordering") == 0)
                {
                    // An unset ordering (int.MinValue) shows as empty; otherwise the number itself
                    // is returned.
                    if (pm.Ordering == int.MinValue)
                        e.Value = string.Empty;
                    else
                        e.Value = pm.Ordering;
                }
                else if (columnIdent.CompareTo("enabledcurrencies") == 0)
                {
                    // A star means no restriction list. It is shown when the method returns null
                    // or an empty array; otherwise the entries are joined, so CZK and EUR give
                    // "CZK, EUR".
                    string usage = "*";
                    string[] list = pm.GetEnabledCurrencies();
                    if (list != null && list.Length > 0)
                        usage = string.Join(", ", list);
                    e.Value = usage;
                }
                else if (columnIdent.CompareTo("enableddomains") == 0)
                {
                    // Uses the same star-or-joined rule, here for domains.
                    string usage = "*";
                    string[] list = pm.GetEnabledDomains();
                    if (list != null && list.Length > 0)
                        usage = string.Join(", ", list);
                    e.Value = usage;
                }
                else if (columnIdent.CompareTo("enabledcountries") == 0)
                {
                    // Uses the same star-or-joined rule, here for countries.
                    string usage = "*";
                    string[] list = pm.GetEnabledCountries();
                    if (list != null && list.Length > 0)
                        usage = string.Join(", ", list);
                    e.Value = usage;
                }

                #region hack pro nezobrazeni checkboxu ve sloupci

                // Prefixes seven spaces to the first column's text, shifting it right in the
                // column where PaintCellBitmap sets the status icon; because this runs after every
                // branch, an empty value becomes just the spaces.
                if (e.ColumnIndex == 0)
                    e.Value = "       " + e.Value;

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is only logged, leaving the cell with whatever value was set before
                // the exception.
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        private void RemoveRow(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
