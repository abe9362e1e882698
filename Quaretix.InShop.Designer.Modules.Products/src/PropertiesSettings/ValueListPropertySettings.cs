/*
 * A WinForms user control that edits which entries of a property's text value list a product
 * refinement uses. There are three modes: inherit the property's default, pick one own value in a
 * combo box, or tick several values in a checked list. The host sets CodebookEdit first, which
 * localizes captions and applies read-only state. It then calls ShowData, which fills both lists
 * with the same sorted values, chooses the mode from the refinement's current contents and takes a
 * snapshot for the reset button. User edits flow through AcceptData, which writes the control
 * state back into ActualObjectProperty and raises OnDataChanged, while the disableEvents flag
 * keeps handlers from writing back during redisplay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    public class ValueListPropertySettings : System.Windows.Forms.UserControl, IProductPropertyInterface
    {
        /// <summary>
        /// Host editor that supplies the edited refinement, selected language, infrastructure and
        /// read-only flag; most methods dereference it without a null check, so it must be set
        /// before ShowData or any user event.
        /// </summary>
        private ProductsCodebookEdit codebookEdit;
        /// <summary>
        /// Snapshot of the refinement taken in ShowData; it is null for new or absent refinements,
        /// and in that case ResetData does nothing.
        /// </summary>
        private ProductPropertyRefinement originalObject;
        private System.Windows.Forms.Label lblValue;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel ulPropertyName;
        private System.Windows.Forms.CheckBox cbUseDefault;
        private System.Windows.Forms.ComboBox cbValue;
        private System.Windows.Forms.RadioButton rbUseDefault;
        private System.Windows.Forms.RadioButton rbUseOwn;
        private TextBox tbDefValue;
        /// <summary>
        /// True while showData or chkMoreValues_CheckedChanged is changing controls, so change
        /// handlers return early instead of calling AcceptData on a half-built state.
        /// </summary>
        private bool disableEvents = false;
        private Button btnReset;
        private Button btnAddValue;
        private CheckBox chkMoreValues;
        private CheckedListBox chkListValues;
        private System.ComponentModel.IContainer components = null;

        public ValueListPropertySettings()
            : base()
        {
            InitializeComponent();
        }

        public event EventHandler OnDataChanged;

        /// <summary>
        /// Localizes captions and, in read-only mode, hides the add and reset buttons and disables
        /// every input; this method never re-enables them, so only showData's own assignments turn
        /// controls back on.
        /// </summary>
        private void UpdateGUI()
        {
            lblValue.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.Value);
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.UseDefault);
            codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);
            if (ReadOnly)
            {
                btnReset.Visible = false;
                cbUseDefault.Enabled = false;
                rbUseDefault.Enabled = false;
                rbUseOwn.Enabled = false;
                btnAddValue.Visible = false;
                cbValue.Enabled = false;
                chkMoreValues.Enabled = false;
                chkListValues.Enabled = false;
            }
        }

        public ProductsCodebookEdit CodebookEdit
        {
            get { return codebookEdit; }
            // Assigning the editor immediately relocalizes the control and applies its read-only
            // state.
            set
            {
                codebookEdit = value;
                UpdateGUI();
            }
        }

        /// <summary>
        /// A missing editor counts as read-only, so AcceptData and ResetData do nothing until
        /// CodebookEdit is set.
        /// </summary>
        private bool ReadOnly
        {
            get
            {
                if (codebookEdit != null)
                    return codebookEdit.ReadOnly;
                return true;
            }
        }

        #region IProductPropertyInterface Members

        public EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.TextValueList; }
        }

        /// <summary>
        /// Returns the property-level default text in the selected language, or an empty string
        /// when there is no refinement, no default value, or no text for that language.
        /// </summary>
        private string getDefaultValue()
        {
            if (codebookEdit.ActualObjectProperty != null)
            {
                if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                {
                    return codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.GetValueForLang(codebookEdit.GetSelectedLanguageID()) == null ? string.Empty : codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.GetValueForLang(codebookEdit.GetSelectedLanguageID()).ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Redisplays, then snapshots the refinement for reset unless it is new, since a new
        /// refinement has no stored state to return to; reset starts enabled only for an editable,
        /// dirty refinement.
        /// </summary>
        public void ShowData()
        {
            showData();

            // leave "reset to original" state
            if ((codebookEdit != null) &&
                (codebookEdit.ActualObjectProperty != null) &&
                (codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.New))
            {
                // The snapshot is built from BusinessCore and the primary key, not from the edited
                // object itself.
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            }
            else originalObject = null;
            btnReset.Enabled = !ReadOnly && codebookEdit != null && codebookEdit.ActualObjectProperty != null && codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Dirty;
        }

        /// <summary>
        /// Copies the snapshot over the edited refinement, redisplays, keeps reset enabled only if
        /// the refinement is still dirty afterwards, and notifies the host.
        /// </summary>
        private void ResetData()
        {
            if (ReadOnly) return;
            if (originalObject != null)
            {
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();

                btnReset.Enabled = codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Dirty;
                if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
            }
        }

        public void Focus()
        {
            cbValue.Focus();
        }
        #endregion IProductPropertyInterface Members

        /// <summary>
        /// Sort comparer that compares the four parts from SplitNumberTextNumber in order: number,
        /// text, number, text. Null values compare as empty. If two values split to leading numbers
        /// 2 and 10, 2 sorts first, whereas an ordinal string comparison would put "10" before "2".
        /// </summary>
        private int propertyTextValueCompare(PropertyTextValue v1, PropertyTextValue v2)
        {
            string s1 = v1.Value;
            string s2 = v2.Value;
            if (s1 == null) s1 = string.Empty;
            if (s2 == null) s2 = string.Empty;
            Tuple<double, string, double, string> t1v1 = StringUtils.SplitNumberTextNumber(s1);
            Tuple<double, string, double, string> t1v2 = StringUtils.SplitNumberTextNumber(s2);
            int c = t1v1.Item1.CompareTo(t1v2.Item1);
            if (c == 0) c = t1v1.Item2.CompareTo(t1v2.Item2);
            if (c == 0) c = t1v1.Item3.CompareTo(t1v2.Item3);
            if (c == 0) c = t1v1.Item4.CompareTo(t1v2.Item4);
            return c;
        }

        #region Internals
        /// <summary>
        /// Rebuilds both lists and picks the mode. No own default and no refinements selects
        /// use-default; refinements without an own default select the multi-value list; an own
        /// default selects the single combo box. It reads ActualObjectProperty before the null
        /// check below, so a refinement must be present.
        /// </summary>
        public void showData()
        {
            disableEvents = true;
            try
            {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.Property);
                tbDefValue.Text = getDefaultValue();
                // Suspends redraw of both lists during the rebuild; the inner finally restores
                // drawing even if filling throws.
                cbValue.BeginUpdate();
                chkListValues.BeginUpdate();
                try
                {
                    cbValue.Items.Clear();
                    chkListValues.Items.Clear();
                    // Copies the values so they can be sorted without reordering the property's
                    // own collection; both controls get the same order, so an index means the same
                    // value in each.
                    List<PropertyTextValue> ptvs = new List<PropertyTextValue>();
                    for (int i = 0; i <= codebookEdit.ActualObjectProperty.Property.PropertyTextValues.Count - 1; i++)
                    {
                        PropertyTextValue ptv = codebookEdit.ActualObjectProperty.Property.PropertyTextValues[i];
                        ptvs.Add(ptv);
                    }

                    ptvs.Sort(propertyTextValueCompare);
                    for (int i = 0; i < ptvs.Count; i++)
                    {
                        PropertyTextValue ptv = ptvs[i];
                        cbValue.Items.Add(ptv);
                        chkListValues.Items.Add(ptv);
                    }

                    if (codebookEdit.ActualObjectProperty != null)
                    {
                        // Use-default mode: inputs are disabled and the combo box only displays
                        // the inherited value.
                        if ((codebookEdit.ActualObjectProperty.DefaultPropertyTextValue == null) && (codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Count == 0))
                        {
                            rbUseDefault.Checked = true;
                            lblValue.Enabled = cbValue.Enabled = !ReadOnly;
                            chkMoreValues.Enabled = false;
                            chkListValues.Enabled = false;
                            cbValue.Enabled = false;
                            btnAddValue.Enabled = false;

                            // Selects the property's default in the combo box by primary key, so
                            // the disabled box shows what is being inherited.
                            if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                            {
                                for (int i = 0; i <= cbValue.Items.Count - 1; i++)
                                {
                                    if (((PropertyTextValue)cbValue.Items[i]).PrimaryKey == codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.PrimaryKey)
                                    {
                                        cbValue.SelectedIndex = i;
                                        break;
                                    }
                                }
                            }
                        }
                        else if ((codebookEdit.ActualObjectProperty.DefaultPropertyTextValue == null) && (codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Count > 0))
                        {
                            // Multi-value mode: the checked list replaces the combo box and each
                            // entry is ticked when the refinement has a matching refinement for
                            // it.
                            rbUseOwn.Checked = true;
                            chkMoreValues.Enabled = chkListValues.Enabled = !ReadOnly;
                            chkMoreValues.Checked = true;
                            cbValue.Visible = false;
                            chkListValues.Visible = true;
                            btnAddValue.Enabled = true;

                            int checkedCount = 0;
                            for (int i = 0; i <= chkListValues.Items.Count - 1; i++)
                            {
                                var ptv = ((PropertyTextValue)chkListValues.Items[i]);
                                // FindByPropertyTextValue looks up this refinement's entry for the
                                // value; a non-null result means the value is used.
                                var found = codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.FindByPropertyTextValue(ptv);
                                bool check = found != null;
                                chkListValues.SetItemChecked(i, check);
                                if (check) checkedCount++;
                            }

                            if (checkedCount < codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Count)
                            {
                            } //nekteré ptvrs neodpovídají ničemu v kódovníku

                        }
                        else
                        {
                            // Single own-value mode: the combo box is shown, the list is hidden,
                            // and the own default is selected by primary key.
                            cbUseDefault.Checked = false;
                            rbUseOwn.Checked = true;
                            lblValue.Enabled = cbValue.Enabled = !ReadOnly;
                            cbValue.Visible = true;
                            chkListValues.Visible = false;
                            chkMoreValues.Enabled = cbValue.Enabled = (rbUseOwn.Checked && !ReadOnly);
                            chkMoreValues.Checked = false;
                            btnAddValue.Enabled = true;

                            if (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue != null)
                            {
                                // If the own default is not among the listed values, the combo box
                                // stays unselected, because Clear above left it at index -1.
                                for (int i = 0; i <= cbValue.Items.Count - 1; i++) if (((PropertyTextValue)cbValue.Items[i]).PrimaryKey == codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PrimaryKey)
                                    {
                                        cbValue.SelectedIndex = i;
                                        break;
                                    }
                            }
                        }
                    }
                }
                finally
                {
                    cbValue.EndUpdate();
                    chkListValues.EndUpdate();
                }
            }
            finally
            {
                // Cleared in finally so an exception cannot leave every handler muted.
                disableEvents = false;
            }
        }
        #endregion Internals

        #region Controls events handling
        /// <summary>
        /// Shared CheckedChanged handler for both radio buttons and the hidden checkbox, so one
        /// radio click can run it twice; each run writes and redisplays. In multi mode it first
        /// makes sure a value is ticked, because AcceptData with nothing ticked would remove every
        /// refinement and showData would then show use-default mode.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (disableEvents) return;
            if (chkMoreValues.Checked)
            {
                EnsureSomeCheckedValue();
            }
            AcceptData();
            showData();
        }

        /// <summary>
        /// Ticks the first entry when none is ticked; with an empty list nothing happens. The tick
        /// fires ItemCheck, which queues another AcceptData unless events are disabled.
        /// </summary>
        private void EnsureSomeCheckedValue()
        {
            if (chkListValues.CheckedItems.Count == 0)
            {
                if (chkListValues.Items.Count > 0)
                {
                    chkListValues.SetItemChecked(0, true);
                }
            }
        }

        /// <summary>
        /// Writes the control state into the refinement for the selected mode and notifies the
        /// host; it returns without changes when read-only or when nothing is being edited.
        /// </summary>
        private void AcceptData()
        {
            if (ReadOnly) return;
            if (codebookEdit == null || codebookEdit.ActualObjectProperty == null) return;
            if (rbUseDefault.Checked)
            {
                codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = null;
                // Clearing the own default and all refinements produces exactly the state that
                // showData reads as use-default mode.
                codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.Remove(codebookEdit.ActualObjectProperty.ProductPropertyTextValueRefinements.GetItems());
            }
            else
            {
                if (chkMoreValues.Checked)
                {
                    ProductPropertyRefinement pr = codebookEdit.ActualObjectProperty;
                    pr.DefaultPropertyTextValue = null;
                    // Every existing refinement starts as a removal candidate. Each refinement
                    // returned for a ticked value is taken off the candidate list, and whatever
                    // remains is deleted. With refinements for A and B and ticks on B and C, the
                    // refinements returned for B and C are spared and A's refinement is removed.
                    BaseBusinessObjectList newPTVRs = pr.ProductPropertyTextValueRefinements.GetItems();

                    for (int i = 0; i < chkListValues.CheckedItems.Count; i++)
                    {
                        object sel = chkListValues.CheckedItems[i];
                        if (sel is PropertyTextValue)
                        {
                            PropertyTextValue ptv = sel as PropertyTextValue;
                            ProductPropertyTextValueRefinement ptvr = pr.AddProductPropertyTextValueRefinement(ptv);
                            newPTVRs.Remove(ptvr);
                        }
                    }

                    //odstranit nepoužité ptvrs
                    pr.ProductPropertyTextValueRefinements.Remove(newPTVRs);
                }
                else
                {
                    // With no selection it falls back to the first listed value, or to null when
                    // the list is empty; null here is read by showData as use-default mode.
                    if (cbValue.SelectedIndex >= 0)
                        codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = (PropertyTextValue)cbValue.Items[cbValue.SelectedIndex];
                    else
                    {
                        if (cbValue.Items.Count > 0)
                        {
                            codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = (PropertyTextValue)cbValue.Items[0];
                        }
                        else
                            codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = null;
                    }
                }
            }
            // After any accepted edit, reset becomes available whenever a snapshot exists, without
            // checking the dirty state.
            btnReset.Enabled = !ReadOnly && originalObject != null;
            if (OnDataChanged != null) OnDataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Display text for a combo entry: the value's text in the selected language, or the
        /// localized Empty string when that language has no text.
        /// </summary>
        private void cbValue_Format(object sender, ListControlConvertEventArgs e)
        {
            PropertyTextValue ptv = (PropertyTextValue)e.ListItem;
            int idLang = codebookEdit.GetSelectedLanguageID();
            e.Value = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.Empty);
            for (int i = 0; i <= ptv.PropertyTextValueLangAttrss.Count - 1; i++) if (ptv.PropertyTextValueLangAttrss[i].IDLanguage == idLang)
                {
                    e.Value = ptv.PropertyTextValueLangAttrss[i].Value;
                    break;
                }
        }

        /// <summary>
        /// Choosing a value implies own-value mode. Checking rbUseOwn can itself fire the shared
        /// handler, which accepts and redisplays before the AcceptData call here runs.
        /// </summary>
        private void cbValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (disableEvents) return;
            rbUseOwn.Checked = true;
            AcceptData();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        /// <summary>
        /// Swaps in the grey icon while reset is disabled, so the flat button looks inactive.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            if (btnReset.Enabled)
                btnReset.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.Undo_16x16;
            else
                btnReset.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.Undo_grey_16x16;
        }

        /// <summary>
        /// Asks for the new value's text, creates the value on the property with text in the
        /// selected language, saves the property, and appends the value to both lists. Activation
        /// of the host stays locked while the dialog is open and is unlocked in finally. New
        /// entries sit at the end until the next showData sorts them.
        /// </summary>
        private void addValue()
        {
            string winCaption = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.WindowCaption");
            string panelCaption = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.PanelCaption");
            string editCaption = codebookEdit.Infrastructure.LanguageManager.GetString("ValueListSelectablePropertySettings.AddNewValueQuery.EditCaption");
            string value = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.Add);
            Property p = codebookEdit.ActualObjectProperty.Property;
            codebookEdit.LockActivation();
            try
            {
                // The captions are format strings that receive the property name as their
                // argument.
                panelCaption = string.Format(panelCaption, p.Name);
                editCaption = string.Format(editCaption, p.Name);
                string text;
                if (GUI.Dialogs.InputQuery.Show(winCaption, panelCaption, panelCaption, editCaption, value, codebookEdit.Infrastructure, out text))
                {
                    PropertyTextValue ptv = p.AddNewPropertyTextValueToProperty(null);
                    PropertyTextValueLangAttrs ptvl = ptv.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));
                    ptvl.Value = text;
                    p.Save();
                    // The index returned by the combo box is also valid in the checked list
                    // because both hold the same items. Setting SelectedIndex is not muted here,
                    // so it switches to own-value mode and accepts through
                    // cbValue_SelectedIndexChanged.
                    int id = cbValue.Items.Add(ptv);
                    chkListValues.Items.Add(ptv);
                    cbValue.SelectedIndex = id;
                    if (chkListValues.Visible)
                    {
                        chkListValues.SelectedIndex = id;
                        chkListValues.SetItemChecked(id, true);
                    }
                }
            }
            finally
            {
                codebookEdit.UnlockActivation();
            }
        }

        /// <summary>
        /// Pressing Insert in the combo box opens the same add dialog as the button.
        /// </summary>
        private void cbValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert)
            {
                addValue();
            }
        }

        private void btnAddValue_Click(object sender, EventArgs e)
        {
            addValue();
        }

        /// <summary>
        /// Swaps the combo box and the checked list and places the add button 4 px below whichever
        /// is visible, right-aligned to it. Layout runs before the disableEvents check, so
        /// showData's changes to chkMoreValues also move the button. The selection then carries
        /// over: from combo to list, only the entry with the same ID is ticked; from list to combo,
        /// the first ticked entry is selected, or none.
        /// </summary>
        private void chkMoreValues_CheckedChanged(object sender, EventArgs e)
        {
            bool wasCbValueVisible = cbValue.Visible;
            chkListValues.Visible = chkMoreValues.Checked;
            cbValue.Visible = !chkMoreValues.Checked;
            btnAddValue.Anchor = AnchorStyles.Right | AnchorStyles.Top;

            if (chkListValues.Visible)
            {
                btnAddValue.Top = chkListValues.Bottom + 4;
                btnAddValue.Left = chkListValues.Right - btnAddValue.Width;
                btnAddValue.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            }
            else
            {
                btnAddValue.Top = cbValue.Bottom + 4;
                btnAddValue.Left = cbValue.Right - btnAddValue.Width;
            }

            if (disableEvents) return;

            // Events are muted while ticks and the selection are copied, so those changes do not
            // each trigger AcceptData. Only the switch back to the combo box writes data here, and
            // it does so after the flag is cleared.
            bool needsAccept = false;
            disableEvents = true;
            try
            {
                if (wasCbValueVisible)
                {
                    //was cb visible = copy one item to checked items
                    PropertyTextValue selected = null;
                    if (cbValue.SelectedItem != null)
                    {
                        selected = cbValue.SelectedItem as PropertyTextValue;
                    }
                    for (int i = 0; i < chkListValues.Items.Count; i++)
                    {
                        PropertyTextValue item = chkListValues.Items[i] as PropertyTextValue;
                        bool check = false;
                        if (selected != null)
                            check = (selected.IDPropertyTextValue == item.IDPropertyTextValue);
                        chkListValues.SetItemChecked(i, check);
                    }
                    cbValue.Enabled = false;
                    chkListValues.Enabled = true;
                }
                else
                {
                    //was chk visible = copy one item to combobox
                    PropertyTextValue first = null;
                    //copy first item 
                    if (chkListValues.CheckedItems.Count > 0)
                        first = chkListValues.CheckedItems[0] as PropertyTextValue;
                    int selectIndex = -1;
                    for (int i = 0; i < cbValue.Items.Count; i++)
                    {
                        bool check = false;
                        if (first != null)
                        {
                            PropertyTextValue item = cbValue.Items[i] as PropertyTextValue;
                            check = (item.IDPropertyTextValue == first.IDPropertyTextValue);
                            if (check)
                            {
                                selectIndex = i;
                                break;
                            }
                        }
                    }
                    needsAccept = true;
                    cbValue.SelectedIndex = selectIndex;
                    cbValue.Enabled = true;
                    chkListValues.Enabled = false;
                }
            }
            finally
            {
                disableEvents = false;
                if (needsAccept) AcceptData();
            }
        }

        /// <summary>
        /// ItemCheck fires before the item's checked state changes, so AcceptData is deferred with
        /// BeginInvoke until CheckedItems includes the new tick.
        /// </summary>
        private void chkListValues_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (disableEvents) return;
            this.BeginInvoke(new Action(chkListValues_AfterItemCheck));
        }

        private void chkListValues_AfterItemCheck()
        {
            AcceptData();
        }

        /// <summary>
        /// Same language lookup as cbValue_Format, applied to checked list entries.
        /// </summary>
        private void chkListValues_Format(object sender, ListControlConvertEventArgs e)
        {
            PropertyTextValue ptv = (PropertyTextValue)e.ListItem;
            int idLang = codebookEdit.GetSelectedLanguageID();
            e.Value = codebookEdit.Infrastructure.LanguageManager.GetString(StringId.Empty);
            for (int i = 0; i <= ptv.PropertyTextValueLangAttrss.Count - 1; i++) if (ptv.PropertyTextValueLangAttrss[i].IDLanguage == idLang)
                {
                    e.Value = ptv.PropertyTextValueLangAttrss[i].Value;
                    break;
                }
        }
        #endregion Controls events handling

        #region Windows.Forms
        /// <summary>
        /// Uvolní všechny používané prostředky.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container, if one was created, before the base
            // control releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metoda vyžadovaná pro podporu Designera - neupravovat
        /// obsah této metody v editoru kódu.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblValue = new System.Windows.Forms.Label();
            this.cbUseDefault = new System.Windows.Forms.CheckBox();
            this.cbValue = new System.Windows.Forms.ComboBox();
            this.rbUseDefault = new System.Windows.Forms.RadioButton();
            this.rbUseOwn = new System.Windows.Forms.RadioButton();
            this.tbDefValue = new System.Windows.Forms.TextBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnAddValue = new System.Windows.Forms.Button();
            this.chkMoreValues = new System.Windows.Forms.CheckBox();
            this.chkListValues = new System.Windows.Forms.CheckedListBox();
            this.ulPropertyName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.SuspendLayout();
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(32, 121);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(91, 13);
            this.lblValue.TabIndex = 20;
            this.lblValue.Text = "Implicitni hodnota";
            this.lblValue.Visible = false;
            // 
            // cbUseDefault
            // 
            this.cbUseDefault.AutoSize = true;
            this.cbUseDefault.Location = new System.Drawing.Point(15, 33);
            this.cbUseDefault.Name = "cbUseDefault";
            this.cbUseDefault.Size = new System.Drawing.Size(137, 17);
            this.cbUseDefault.TabIndex = 18;
            this.cbUseDefault.Text = "Použít výchozí hodnotu";
            this.cbUseDefault.UseVisualStyleBackColor = true;
            this.cbUseDefault.Visible = false;
            this.cbUseDefault.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // cbValue
            // 
            this.cbValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.cbValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbValue.FormattingEnabled = true;
            this.cbValue.Location = new System.Drawing.Point(30, 123);
            this.cbValue.Name = "cbValue";
            this.cbValue.Size = new System.Drawing.Size(364, 21);
            this.cbValue.TabIndex = 22;
            this.cbValue.SelectedIndexChanged += new System.EventHandler(this.cbValue_SelectedIndexChanged);
            this.cbValue.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbValue_Format);
            this.cbValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbValue_KeyDown);
            // 
            // rbUseDefault
            // 
            this.rbUseDefault.AutoSize = true;
            this.rbUseDefault.Location = new System.Drawing.Point(15, 33);
            this.rbUseDefault.Name = "rbUseDefault";
            this.rbUseDefault.Size = new System.Drawing.Size(97, 17);
            this.rbUseDefault.TabIndex = 23;
            this.rbUseDefault.TabStop = true;
            this.rbUseDefault.Text = "pouzit vychozi:";
            this.rbUseDefault.UseVisualStyleBackColor = true;
            this.rbUseDefault.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // rbUseOwn
            // 
            this.rbUseOwn.AutoSize = true;
            this.rbUseOwn.Location = new System.Drawing.Point(15, 98);
            this.rbUseOwn.Name = "rbUseOwn";
            this.rbUseOwn.Size = new System.Drawing.Size(95, 17);
            this.rbUseOwn.TabIndex = 24;
            this.rbUseOwn.TabStop = true;
            this.rbUseOwn.Text = "zde vybranou:";
            this.rbUseOwn.UseVisualStyleBackColor = true;
            this.rbUseOwn.CheckedChanged += new System.EventHandler(this.cbUseDefault_CheckedChanged);
            // 
            // tbDefValue
            // 
            this.tbDefValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.tbDefValue.BackColor = System.Drawing.SystemColors.Control;
            this.tbDefValue.Enabled = false;
            this.tbDefValue.Location = new System.Drawing.Point(34, 55);
            this.tbDefValue.Name = "tbDefValue";
            this.tbDefValue.ReadOnly = true;
            this.tbDefValue.Size = new System.Drawing.Size(366, 21);
            this.tbDefValue.TabIndex = 25;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnReset.FlatAppearance.BorderSize = 0;
            this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReset.Image = Quaretix.InShop.Designer.Modules.Properties.Resources.Undo_16x16;
            this.btnReset.Location = new System.Drawing.Point(387, 4);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(18, 18);
            this.btnReset.TabIndex = 26;
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.EnabledChanged += new System.EventHandler(this.btnReset_EnabledChanged);
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnAddValue
            // 
            this.btnAddValue.Location = new System.Drawing.Point(285, 150);
            this.btnAddValue.Name = "btnAddValue";
            this.btnAddValue.Size = new System.Drawing.Size(109, 23);
            this.btnAddValue.TabIndex = 33;
            this.btnAddValue.Text = "Přidat hodnotu...";
            this.btnAddValue.UseVisualStyleBackColor = true;
            this.btnAddValue.Click += new System.EventHandler(this.btnAddValue_Click);
            // 
            // chkMoreValues
            // 
            this.chkMoreValues.AutoSize = true;
            this.chkMoreValues.Location = new System.Drawing.Point(240, 102);
            this.chkMoreValues.Name = "chkMoreValues";
            this.chkMoreValues.Size = new System.Drawing.Size(82, 17);
            this.chkMoreValues.TabIndex = 34;
            this.chkMoreValues.Text = "více hodnot";
            this.chkMoreValues.UseVisualStyleBackColor = true;
            this.chkMoreValues.CheckedChanged += new System.EventHandler(this.chkMoreValues_CheckedChanged);
            // 
            // chkListValues
            // 
            this.chkListValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.chkListValues.FormattingEnabled = true;
            this.chkListValues.Location = new System.Drawing.Point(28, 121);
            this.chkListValues.MultiColumn = true;
            this.chkListValues.Name = "chkListValues";
            this.chkListValues.Size = new System.Drawing.Size(353, 84);
            this.chkListValues.TabIndex = 35;
            this.chkListValues.Visible = false;
            this.chkListValues.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkListValues_ItemCheck);
            this.chkListValues.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.chkListValues_Format);
            // 
            // ulPropertyName
            // 
            this.ulPropertyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 
            this.ulPropertyName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.ulPropertyName.GradientEndColor = System.Drawing.Color.Transparent;
            this.ulPropertyName.GradientHeight = 1;
            this.ulPropertyName.GradientLength = 80;
            this.ulPropertyName.GradientStartColor = System.Drawing.SystemColors.ControlDark;
            this.ulPropertyName.LineStartLeft = 0;
            this.ulPropertyName.LineStartTop = 14;
            this.ulPropertyName.Location = new System.Drawing.Point(9, 9);
            this.ulPropertyName.Name = "ulPropertyName";
            this.ulPropertyName.Size = new System.Drawing.Size(396, 15);
            this.ulPropertyName.TabIndex = 19;
            this.ulPropertyName.Text = "Prop name";
            // 
            // ValueListPropertySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkListValues);
            this.Controls.Add(this.chkMoreValues);
            this.Controls.Add(this.btnAddValue);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.tbDefValue);
            this.Controls.Add(this.rbUseOwn);
            this.Controls.Add(this.rbUseDefault);
            this.Controls.Add(this.cbValue);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.ulPropertyName);
            this.Controls.Add(this.cbUseDefault);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.Name = "ValueListPropertySettings";
            this.Size = new System.Drawing.Size(418, 241);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
