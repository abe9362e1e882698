/*
 * Edits a text-valued product property in the codebook editor. A radio-button choice picks either
 * the property's shared default text, shown read-only in tbDefValue, or the product's own text for
 * the currently selected language. showData copies the model into the controls, AcceptData writes
 * the controls back into codebookEdit.ActualObjectProperty and raises OnDataChanged, and the
 * change handlers call one or both of them. The disableEvents flag lets showData fill the controls
 * without starting those handlers again. CodebookEdit must be set before ShowData is called,
 * because nearly every method reads through codebookEdit without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Modules;

namespace Quaretix.InShop.Designer.Modules.PropertiesSettings
{
    public partial class TextValuePropertySettings : UserControl, IProductPropertyInterface
    {
        /// <summary>
        /// Snapshot of the property as loaded from the business core, used by ResetData to undo
        /// edits; null for a property that has not yet been saved.
        /// </summary>
        private ProductPropertyRefinement originalObject;
        private ProductsCodebookEdit codebookEdit;
        /// <summary>
        /// Set while showData fills the controls, so the change handlers ignore changes made by the
        /// code itself.
        /// </summary>
        private bool disableEvents = false;

        public TextValuePropertySettings()
        {
            InitializeComponent();
        }
        //
        // udalost, ze se ma obnovit nastaveni dat v hlavnim okne
        //
        public event EventHandler OnDataChanged;

        /// <summary>
        /// Localizes the control, then disables editing when the editor is read-only. It never
        /// re-enables the controls, so a later switch back to writable does not restore them here.
        /// </summary>
        private void UpdateGUI()
        {
            cbUseDefault.Text = codebookEdit.Infrastructure.LanguageManager.GetString(775);
            codebookEdit.Infrastructure.LanguageManager.LocalizeControl(this);

            if (ReadOnly)
            {
                btnReset.Visible = false;
                cbUseDefault.Enabled = false;
                rbUseDefault.Enabled = false;
                rbUseOwn.Enabled = false;
                tbValue.ReadOnly = true;
            }
        }

        /// <summary>
        /// Setting the editor also runs UpdateGUI, so localization and the read-only state follow
        /// each new assignment.
        /// </summary>
        public ProductsCodebookEdit CodebookEdit
        {
            get
            {
                return codebookEdit;
            }
            set
            {
                codebookEdit = value;
                UpdateGUI();
            }
        }

        /// <summary>
        /// With no editor attached, the control counts as read-only, which makes AcceptData and
        /// ResetData do nothing.
        /// </summary>
        private bool ReadOnly
        {
            get
            {
                if (codebookEdit != null)
                    return codebookEdit.ReadOnly;
                else
                    return true;
            }
        }

        public EnumPropertyType PropertyType
        {
            get { return EnumPropertyType.TextValue; }
        }

        /// <summary>
        /// Returns the property-level default text for the selected language, or an empty string
        /// when there is no property, no default value or no text for that language.
        /// </summary>
        private string getDefaultValue()
        {
            if (codebookEdit.ActualObjectProperty != null)
            {
                if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                {
                    object str = codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.GetValueForLang(
                        codebookEdit.GetSelectedLanguageID());
                    if (str != null)
                        return str.ToString();
                    else
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Public entry point: fills the controls, then takes a fresh snapshot for reset and sets
        /// the reset button from the current save state.
        /// </summary>
        public void ShowData()
        {
            showData();

            // A New property has no primary key to reload from, so no snapshot is kept and reset
            // stays unavailable.
            if (codebookEdit.ActualObjectProperty.GetTotalSaveState() != EnumSaveState.New)
                originalObject = new ProductPropertyRefinement(codebookEdit.Infrastructure.BusinessCore, codebookEdit.ActualObjectProperty.PrimaryKey);
            else
                originalObject = null;
            // Reset starts enabled only for an unmodified (Clean) property; AcceptData enables it
            // once something has been edited.
            btnReset.Enabled = !ReadOnly && (codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Clean);

            if (tbValue.CanFocus)
            {
                tbValue.SelectAll();
            }
        }

        public void Focus()
        {
            tbValue.Focus();//fokus nejdrive do value
            tbValue.SelectAll();
        }

        /// <summary>
        /// Restores the snapshot into the edited property and redisplays it; does nothing when
        /// read-only or when no snapshot exists.
        /// </summary>
        private void ResetData()
        {
            if (ReadOnly)
                return;

            if (originalObject != null)
            {
                originalObject.CopyTo(codebookEdit.ActualObjectProperty);
                showData();
                btnReset.Enabled = !ReadOnly && (codebookEdit.ActualObjectProperty.GetTotalSaveState() == EnumSaveState.Clean);
                if (OnDataChanged != null)
                    OnDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Chooses the mode from whether the product has its own text refinement, and puts the
        /// matching text for the selected language into tbValue.
        /// </summary>
        private void showData()
        {
            // Raised before any control is touched, so assigning Checked and Text below does not
            // call AcceptData.
            disableEvents = true;
            try
            {
                ulPropertyName.Text = codebookEdit.Infrastructure.LanguageManager.GetString(811);

                bool languageOK = false;

                tbDefValue.Text = getDefaultValue();

                //radiobuttony nastaveni
                if (codebookEdit.ActualObjectProperty != null)
                {
                    // No refinement means the default is used; tbValue then shows the property's
                    // default text for the selected language.
                    if (codebookEdit.ActualObjectProperty.DefaultProductPropertyTextValueRefinement == null)
                    {
                        // pouzit vychozi hodnotu
                        cbUseDefault.Checked = true;
                        rbUseDefault.Checked = true;
                        tbValue.Enabled = !ReadOnly;

                        if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue != null)
                        {
                            //hodnota default
                            for (int t = 0; t < codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count; t++)
                                if (codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss[t].Language.IDLanguage == codebookEdit.GetSelectedLanguageID())
                                {
                                    languageOK = true;
                                    tbValue.Text = codebookEdit.ActualObjectProperty.Property.DefaultPropertyTextValue.PropertyTextValueLangAttrss[t].Value;
                                    break;
                                }
                        }
                        // If the default has no text in the selected language, tbValue shows the
                        // localized string 73 instead of staying blank.
                        if (!languageOK)
                            tbValue.Text = getTextIsEmpty();
                    }
                    else
                    {
                        // pouzit vlastni hodnotu
                        cbUseDefault.Checked = false;
                        rbUseOwn.Checked = true;
                        tbValue.Enabled = !ReadOnly;

                        languageOK = false;
                        // Own-value mode: looks for the product's text in the selected language,
                        // matched on Language.IDLanguage.
                        if ((codebookEdit.ActualObjectProperty.DefaultPropertyTextValue != null) && (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss != null))
                        {
                            for (int t = 0; t < codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count; t++)
                                if (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[t].Language.IDLanguage == codebookEdit.GetSelectedLanguageID())
                                {
                                    languageOK = true;
                                    tbValue.Text = codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[t].Value;
                                    break;
                                }
                        }

                        // The own value has no entry for this language yet, so the box is shown
                        // empty, ready for input.
                        if (!languageOK)
                            tbValue.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so a failed refresh leaves the controls
                // partly filled.
                Designer.Codebooks.ProtocolSender.Instance.LogException(ex, InstanceInfo.Infrastructure);
            }
            finally
            {
                // Reset in finally so the handlers work again even after an exception.
                disableEvents = false;
            }
        }

        /// <summary>
        /// Localized text shown in tbValue when the default has no value for the selected language.
        /// </summary>
        private string getTextIsEmpty()
        {
            return codebookEdit.Infrastructure.LanguageManager.GetString(73);
        }

        /// <summary>
        /// Shared by the checkbox, both radio buttons and tbValue's Leave event: saves the controls
        /// and then redraws them from the model.
        /// </summary>
        private void cbUseDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (disableEvents)
                return;
        
            // When switching to own value, the placeholder from getTextIsEmpty is cleared first so
            // it is not stored as the product's text.
            if( (sender == cbUseDefault) || (sender == rbUseOwn) || (sender == rbUseDefault))
            {
                if (!rbUseDefault.Checked)
                {
                    if (tbValue.Text == getTextIsEmpty())
                        tbValue.Text = string.Empty;
                }
            }
            
            // Save first, then showData, so the redraw reflects what AcceptData just wrote.
            AcceptData();
            showData();
        }

        /// <summary>
        /// Writes tbValue into the edited property for the selected language, or clears the own
        /// value when the default is chosen.
        /// </summary>
        private void AcceptData()
        {
            if (ReadOnly)
                return;

            if (codebookEdit == null || codebookEdit.ActualObjectProperty == null)
                return;


            // Called before any change to the property.
            codebookEdit.ActualObjectProperty.PrepareForUpdate();
            if (rbUseDefault.Checked)
            {
                //hodnota pro vsechny jazyky
                codebookEdit.ActualObjectProperty.DefaultPropertyTextValue = null;
            }
            else
            {
                //docasne (nedefaultni) hodnoty
                PropertyTextValueLangAttrs attr = null;

                // With no own value yet, a new text value is created together with an entry for
                // the selected language.
                if (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue == null)
                {
                    ProductPropertyTextValueRefinement ppt= codebookEdit.ActualObjectProperty.AddNewDefaultTextValue();
                    attr = ppt.PropertyTextValue.AddNewLangTextValue(codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));
                }
                else
                {
                    // Otherwise reuses the entry whose IDLanguage equals the selected language;
                    // for example, entries for languages 1 and 3 with language 2 selected find
                    // nothing.
                    for (int i = 0; i < codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss.Count; i++)
                        if (codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i].IDLanguage == codebookEdit.GetSelectedLanguageID())
                        {
                            attr = codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.PropertyTextValueLangAttrss[i];
                            break;
                        }
                }

                // In that case a new entry is added for the selected language.
                if (attr == null)
                    attr = codebookEdit.ActualObjectProperty.DefaultPropertyTextValue.AddNewLangTextValue(
                        codebookEdit.Infrastructure.BusinessCore.GetLanguage(codebookEdit.GetSelectedLanguageID()));

                // Stored trimmed, so leading or trailing spaces typed by the user are not saved.
                if (attr != null)
                    attr.Value = tbValue.Text.Trim();
            }

            if (OnDataChanged != null)
                OnDataChanged(this, EventArgs.Empty);

            // Any saved edit enables reset, provided a snapshot exists.
            btnReset.Enabled = (originalObject != null) && !ReadOnly;
        }

        /// <summary>
        /// Typing switches to own value. If that changes the radio button, its handler already
        /// saves and redraws, and the AcceptData below saves again.
        /// </summary>
        private void tbValue_TextChanged(object sender, EventArgs e)
        {
            if (disableEvents)
                return;

            
                rbUseOwn.Checked = true;
            
            AcceptData();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetData();
        }

        /// <summary>
        /// Swaps between the normal and grey undo icons so the button shows whether reset is
        /// possible.
        /// </summary>
        private void btnReset_EnabledChanged(object sender, EventArgs e)
        {
            if (btnReset.Enabled)
                btnReset.Image = Properties.Resources.Undo_16x16;
            else
                btnReset.Image = Properties.Resources.Undo_grey_16x16;
        }
        
        /// <summary>
        /// Selects the whole text each time the control becomes visible, so typing replaces it.
        /// </summary>
        private void TextValuePropertySettings_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
               
                    if (tbValue.CanFocus)
                    {
                        tbValue.SelectAll();
                    }
                
            }
        }

        private void TextValuePropertySettings_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Entering the box selects all of its text, so new input overwrites the old value.
        /// </summary>
        private void tbValue_Enter(object sender, EventArgs e)
        {

            tbValue.SelectAll();
        }
    }
}
