/*
 * Lets the user edit how the shop forms friendly addresses and shows a live example of the result.
 * Every user edit goes through valueChanged, which marks the page changed, refreshes the example
 * and raises DataChangedEvent, unless lockEvents has been called more often than unlockEvents. The
 * dependent-control handlers switch an option's detail controls on only when the master checkbox
 * and the relevant radio button or selection allow it. CheckValues checks the typed characters
 * before a save. loadNames and saveNames copy the two names grids to and from their subsections.
 * AssembleExampleURL builds sample addresses from the current control states alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.LayoutModule;

namespace Quaretix.InShop.Designer.Modules.Settings.SettingsControls
{
    /// <summary>
    /// The friendly (SEO) URLs of the shop: the SEOSETTINGS section (subsection FRIENDLYURL) holds
    /// the form of the addresses, FRIENDLYACTIONS and FRIENDLYFILTERS the friendly names of the
    /// shop's actions and filters; the tag group FRIENDLY_URL holds the redirection of domains
    /// and of the protocol. The page shows an example address of a category and of a product.
    /// </summary>
    [TabID((int)ESettingsTab.SeoSettings)]
    public partial class SeoSettings : UserControl, ISettingsInterface, IReportsChanges
    {
        /// <summary>
        /// Codes of the section, its subsections and the tag group and tags the page reads and
        /// writes.
        /// </summary>
        private const string strSECTION = "SEOSETTINGS";
        private const string strSUBSECTION = "FRIENDLYURL";
        private const string strACTIONSSUBSECTION = "FRIENDLYACTIONS";
        private const string strFILTERSSUBSECTION = "FRIENDLYFILTERS";
        private const string strTagGroups = "FRIENDLY_URL";
        private const string strDomainsTagName = "FriendlyURLDomains";
        private const string strProtocolTagName = "FriendlyURLProtocol";

        /// <summary>
        /// Section read by loadNames and written by saveNames; it must be set before either runs.
        /// </summary>
        private GlobalSettSection SeoSettingsSection;
        private TagGroups FriendlyURLTagGroups;
        private Tag FriendlyURLDomainsTag;
        private Tag FriendlyURLProtocolTag;
        private Quaretix.InShop.LayoutModule.LayoutModule layoutModule;
        private string strApplicationDir;
        /// <summary>
        /// Characters urlWord keeps unchanged whatever special-character option is chosen; it must
        /// not be null when an example is built, since IndexOf is called on it.
        /// </summary>
        private string UntouchedNormalChars;
        /// <summary>
        /// Set by valueChanged; nothing in this code clears it.
        /// </summary>
        private bool _DataChanged;
        private bool _bHttpsCheck;
        private bool _readOnly;
        /// <summary>
        /// A counter rather than a flag, so nested lockEvents/unlockEvents pairs work; changes are
        /// ignored while it is above zero.
        /// </summary>
        private int _eventsLocked;

        public event DataChangedEventHandler DataChangedEvent;
        public event SaveTextEventHandler SaveTextEvent;

        /// <summary>
        /// Raised after the page saved on Ctrl+S.
        /// </summary>
        public delegate void SaveTextEventHandler(object sender);

        /// <summary>
        /// Chooses whether AssembleExampleURL builds a category address or a product address.
        /// </summary>
        private enum ExampleUrlType
        {
            Level,
            Product
        }

        public SeoSettings()
        {
            InitializeComponent();
            // Localizing runs after InitializeComponent because it needs the designer-created
            // controls to exist.
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl(this);
            KeyDown += SeoSettings_KeyDown;
        }

        #region ISettingsInterface

        public bool DataChanged
        {
            get { return _DataChanged; }
        }

        public string Description
        {
            get { return getText("Description"); }
        }

        public Image Image
        {
            get { return global::Quaretix.InShop.Designer.Modules.Settings.Properties.Resources.kostka; }
        }

        public string SyncType
        {
            get { return "WEBCONFIG"; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // Disabling the panel disables every control inside it, so a read-only page needs
                // no per-control handling.
                pnlMain.Enabled = !value;
            }
        }

        public async void StartGetIsHistory(Control historyButton)
        {
            // The history button stays hidden when the log is null or empty.
            List<IChangeLogItem> log = await GetChangesLogAsync();
            historyButton.Visible = log != null && log.Count > 0;
        }

        #endregion

        private string getText(string key)
        {
            // The key is prefixed with the control's Name, so with Name SeoSettings the key
            // Description looks up SeoSettings.Description.
            return InstanceInfo.Infrastructure.LanguageManager.GetString(Name + "." + key);
        }

        private void lockEvents()
        {
            // Each call must be paired with an unlockEvents call, or valueChanged stays silent for
            // good.
            _eventsLocked++;
        }

        private void unlockEvents()
        {
            _eventsLocked--;
        }

        /// <summary>
        /// Any user change: marks the page changed and shows the new example address.
        /// </summary>
        private void valueChanged(object sender, EventArgs e)
        {
            // Lets the page set controls from stored settings without marking itself changed.
            if (_eventsLocked > 0) return;
            _DataChanged = true;
            UpdateExampleURL();
            if (DataChangedEvent != null) DataChangedEvent(sender);
        }

        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            valueChanged(sender, e);
        }

        /// <summary>
        /// A removed row with values (an empty one is the grid's new row, which the grid also
        /// reports when it drops it).
        /// </summary>
        private void grid_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Both cells are tested because a row counts as real if either the key or the name was
            // filled in.
            if (e.Row.Cells[0].Value != null || e.Row.Cells[1].Value != null)
                valueChanged(sender, e);
        }

        private void SeoSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+S does nothing on a read-only page. SaveTextEvent is raised once the save call
            // returns.
            if (e.Control && e.KeyCode == Keys.S && !ReadOnly)
            {
                ((ISettingsInterface)this).SaveSettings();
                if (SaveTextEvent != null) SaveTextEvent(this);
            }
        }

        #region dependent controls

        private void cbFriendlyURLEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox, the example label and the application-directory box and its label stay
            // usable, because the directory also applies to the plain address built when friendly
            // URLs are off.
            foreach (Control control in pnlMain.Controls)
                if (control != cbFriendlyURLEnabled && control != lblExampleURL && control != cmbFriendlyApplicationDir && control != lblFriendlyApplicationDir)
                    control.Enabled = cbFriendlyURLEnabled.Checked;
            // The loop has just switched on every detail control, so each dependent handler is
            // re-run to switch off again those whose own condition is not met; when unchecked
            // everything is already off.
            if (cbFriendlyURLEnabled.Checked)
            {
                cbDepartmentInURL_CheckedChanged(sender, e);
                cbSubdivisionInURL_CheckedChanged(sender, e);
                rbSpecialCharacters0_CheckedChanged(sender, e);
                rbForbiddenCharacters1_CheckedChanged(sender, e);
                tbExtension_TextChanged(sender, e);
                rbProductFormat_CheckedChanged(sender, e);
                cmbLanguageInFriendlyURL_SelectedIndexChanged(sender, e);
            }
        }

        private void cbDepartmentInURL_CheckedChanged(object sender, EventArgs e)
        {
            cbExcludeDefaultDepartment.Enabled = cbFriendlyURLEnabled.Checked && cbDepartmentInURL.Checked;
        }

        private void cbSubdivisionInURL_CheckedChanged(object sender, EventArgs e)
        {
            cbExcludeDefaultSubdivision.Enabled = cbFriendlyURLEnabled.Checked && cbSubdivisionInURL.Checked;
        }

        private void rbSpecialCharacters0_CheckedChanged(object sender, EventArgs e)
        {
            // The replacement box is usable only when the replace option (rbSpecialCharacters2) is
            // chosen, whichever radio button raised the event.
            cmbSpecialCharactersReplacement.Enabled = cbFriendlyURLEnabled.Checked && rbSpecialCharacters2.Checked;
        }

        private void rbForbiddenCharacters1_CheckedChanged(object sender, EventArgs e)
        {
            cmbForbiddenCharactersReplacement.Enabled = cbFriendlyURLEnabled.Checked && rbForbiddenCharacters2.Checked;
        }

        private void tbExtension_TextChanged(object sender, EventArgs e)
        {
            // An extension of only spaces counts as none, which matches AssembleExampleURL's
            // trimmed test.
            bool extension = cbFriendlyURLEnabled.Checked && tbExtension.Text.Trim().Length > 0;
            cbExtensionForProducts.Enabled = extension;
            cbExtensionForLevels.Enabled = extension;
        }

        private void rbProductFormat_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = cbFriendlyURLEnabled.Checked;
            // Format 1 puts the bracketed identifier after the name, format 2 passes it as a query
            // parameter and format 3 puts it before the name, so each enables only its own boxes.
            cmbProductIDBrackets1.Enabled = enabled && rbProductFormat1.Checked;
            cmbProductIDTextIdentifier1.Enabled = enabled && rbProductFormat1.Checked;
            cmbProductIDInQueryStringParamName.Enabled = enabled && rbProductFormat2.Checked;
            cmbProductIDBrackets3.Enabled = enabled && rbProductFormat3.Checked;
            cmbProductIDTextIdentifier3.Enabled = enabled && rbProductFormat3.Checked;
        }

        private void cmbLanguageInFriendlyURL_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 means no language in the address.
            pnlLanguageFormat.Enabled = cbFriendlyURLEnabled.Checked && cmbLanguageInFriendlyURL.SelectedIndex > 0;
            // Must run after the panel's Enabled is set, since rbLanguageFormat_CheckedChanged
            // reads it.
            rbLanguageFormat_CheckedChanged(sender, e);
        }

        private void rbLanguageFormat_CheckedChanged(object sender, EventArgs e)
        {
            bool enabled = pnlLanguageFormat.Enabled;
            // Formats 2 and 3 both use a bracketed language code, so they share the bracket and
            // identifier boxes.
            cmbLanguageBrackets.Enabled = enabled && (rbLanguageFormat2.Checked || rbLanguageFormat3.Checked);
            cmbLanguageTextIdentifier.Enabled = enabled && (rbLanguageFormat2.Checked || rbLanguageFormat3.Checked);
            cmbLanguageInQueryStringParamName.Enabled = enabled && rbLanguageFormat4.Checked;
        }

        #endregion

        #region values

        /// <summary>
        /// The extension is letters and digits; the word separator and the replacements are one
        /// character that may stand in an address's path.
        /// </summary>
        private bool CheckValues()
        {
            string error = null;
            // All returns true for an empty string, so an empty extension is accepted and means no
            // extension.
            if (!tbExtension.Text.All(char.IsLetterOrDigit))
                error = "Extension";
            else if (!isPathCharacter(cmbWordSeparator.Text))
                error = "WordSeparator";
            else if (rbSpecialCharacters2.Checked && !isPathCharacter(cmbSpecialCharactersReplacement.Text))
                error = "SpecialCharactersReplacement";
            else if (rbForbiddenCharacters2.Checked && !isPathCharacter(cmbForbiddenCharactersReplacement.Text))
                error = "ForbiddenCharactersReplacement";
            // The checks run in order and only the first failure is reported; its name completes
            // the message key, e.g. InvalidValue.WordSeparator.
            if (error == null)
                return true;
            StandardHTMLDialog.Show(getText("InvalidValue.Caption"), getText("InvalidValue." + error), MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        private static bool isPathCharacter(string text)
        {
            // Exactly one character: any Unicode letter or digit, or one of - _ . ~; empty or
            // longer text fails.
            return text.Length == 1 && (char.IsLetterOrDigit(text[0]) || "-_.~".IndexOf(text[0]) >= 0);
        }

        private void loadFriendlyActions(out bool dataChanged)
        {
            // Always false.
            dataChanged = false;
            loadNames(dgFriendlyActions, strACTIONSSUBSECTION);
        }

        /// <summary>
        /// Shows the friendly names of the actions with the row of selectIndex current (-1: none).
        /// </summary>
        private void showFriendlyActions(int selectIndex)
        {
            dgFriendlyActions.ClearSelection();
            // An index out of range, including -1, leaves the grid with no current cell.
            if (selectIndex >= 0 && selectIndex < dgFriendlyActions.Rows.Count)
                dgFriendlyActions.CurrentCell = dgFriendlyActions.Rows[selectIndex].Cells[0];
        }

        private void saveFriendlyActions()
        {
            saveNames(dgFriendlyActions, strACTIONSSUBSECTION);
        }

        private void loadFriendlyFilters()
        {
            loadNames(dgFriendlyFilters, strFILTERSSUBSECTION);
        }

        private void saveFriendlyFilters()
        {
            saveNames(dgFriendlyFilters, strFILTERSSUBSECTION);
        }

        /// <summary>
        /// The rows of a names grid: each value of the subsection (key: the action or filter,
        /// value: its friendly name).
        /// </summary>
        private void loadNames(DataGridView grid, string subSectionCode)
        {
            // Cleared first so a reload does not append duplicates; a missing subsection leaves
            // the grid empty.
            grid.Rows.Clear();
            GlobalSettSubSection subSection = SeoSettingsSection.FindSubSection(subSectionCode);
            if (subSection == null) return;
            for (int i = 0; i < subSection.Values.Count; i++)
                grid.Rows.Add(subSection.Values[i].KeyName, subSection.Values[i].GetSettValue());
        }

        /// <summary>
        /// Stores the grid's rows with a name as the subsection's values; the values of removed
        /// rows leave it.
        /// </summary>
        private void saveNames(DataGridView grid, string subSectionCode)
        {
            // Keys compare case-insensitively, so rows Cart and cart collapse into one entry
            // holding the later row's name.
            Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Convert.ToString turns a null cell into an empty string, so blank keys and the
                // new row are skipped rather than failing on Trim.
                string key = Convert.ToString(row.Cells[0].Value, CultureInfo.InvariantCulture).Trim();
                if (!row.IsNewRow && key.Length > 0)
                    names[key] = Convert.ToString(row.Cells[1].Value, CultureInfo.InvariantCulture).Trim();
            }
            GlobalSettSubSection subSection = SeoSettingsSection.FindSubSection(subSectionCode);
            // Walks backwards so that removing a value does not shift the ones still to be
            // checked; values whose key is no longer in the grid are removed.
            if (subSection != null)
                for (int i = subSection.Values.Count - 1; i >= 0; i--)
                    if (!names.ContainsKey(subSection.Values[i].KeyName))
                        subSection.Values.Remove(subSection.Values[i]);
            // Every remaining name is written back, whether new or changed.
            foreach (KeyValuePair<string, string> name in names)
                SeoSettingsSection.SetValue(subSectionCode, name.Key, name.Value, true);
        }

        #endregion

        #region example

        /// <summary>
        /// The address of a sample category (Oblečení / Trička) or product (Modré tričko, number
        /// 123) in the form the settings give.
        /// </summary>
        private string AssembleExampleURL(ExampleUrlType type)
        {
            string host = "www.example.cz";
            StringBuilder path = new StringBuilder("/");
            if (cmbFriendlyApplicationDir.Text.Trim().Length > 0)
                path.Append(cmbFriendlyApplicationDir.Text.Trim().Trim('/')).Append('/');
            string query = string.Empty;
            // With friendly URLs off the example is the plain page address with an id query,
            // always over http.
            if (!cbFriendlyURLEnabled.Checked)
            {
                path.Append(type == ExampleUrlType.Level ? "level.aspx" : "product.aspx");
                return "http://" + host + path + (type == ExampleUrlType.Level ? "?id=12" : "?id=123");
            }
            if (cmbLanguageInFriendlyURL.SelectedIndex > 0)
            {
                // Format 1 adds the code as a directory, format 2 as a bracketed prefix with no
                // slash after it, format 4 as a query parameter and format 5 as a subdomain;
                // format 3 is added at the very end.
                if (rbLanguageFormat1.Checked) path.Append("cs/");
                else if (rbLanguageFormat2.Checked) path.Append(bracket(cmbLanguageBrackets, cmbLanguageTextIdentifier.Text + "cs"));
                else if (rbLanguageFormat4.Checked) query = "?" + cmbLanguageInQueryStringParamName.Text + "=cs";
                else if (rbLanguageFormat5.Checked) host = "cs." + host;
            }
            List<string> levels = new List<string>();
            // Department and subdivision appear only when included and not excluded as defaults.
            if (cbDepartmentInURL.Checked && !cbExcludeDefaultDepartment.Checked) levels.Add("Obchod");
            if (cbSubdivisionInURL.Checked && !cbExcludeDefaultSubdivision.Checked) levels.Add("Katalog");
            if (rbLevelsStructure1.Checked || rbLevelsStructure2.Checked) levels.Add("Oblečení");
            // The current category itself is left out of product addresses unless
            // cbActualInLevelsInURL is checked.
            if (!rbLevelsStructure3.Checked && (type == ExampleUrlType.Level || cbActualInLevelsInURL.Checked)) levels.Add("Trička");
            // Levels as directories are joined by slashes, otherwise by the word separator.
            string separator = cbLevelsAsDirectories.Checked ? "/" : cmbWordSeparator.Text;
            string name = string.Join(separator, levels.Select(urlWord));
            bool extension = tbExtension.Text.Trim().Length > 0;
            if (type == ExampleUrlType.Level)
            {
                path.Append(name);
                // Lowercase, no diacritics, separator "-", both categories, no extension: the path
                // ends /obleceni-tricka/.
                if (extension && cbExtensionForLevels.Checked) path.Append('.').Append(tbExtension.Text.Trim());
                else if (name.Length > 0) path.Append('/');
            }
            else
            {
                // The level part is followed by the same separator that joined it, so the product
                // name reads as one more level.
                if (name.Length > 0) path.Append(name).Append(separator == "/" ? "/" : cmbWordSeparator.Text);
                string product = urlWord("Modré tričko");
                if (rbProductFormat1.Checked) product += bracket(cmbProductIDBrackets1, cmbProductIDTextIdentifier1.Text + "123");
                else if (rbProductFormat3.Checked) product = bracket(cmbProductIDBrackets3, cmbProductIDTextIdentifier3.Text + "123") + product;
                else if (rbProductFormat2.Checked) query += (query.Length == 0 ? "?" : "&") + cmbProductIDInQueryStringParamName.Text + "=123";
                path.Append(product);
                if (extension && cbExtensionForProducts.Checked) path.Append('.').Append(tbExtension.Text.Trim());
            }
            // Format 3 puts the language after the name and after any extension.
            if (cmbLanguageInFriendlyURL.SelectedIndex > 0 && rbLanguageFormat3.Checked)
                path.Append(bracket(cmbLanguageBrackets, cmbLanguageTextIdentifier.Text + "cs"));
            // https is shown only for the first protocol-redirection option.
            return (rbProtocolRedirection1.Checked ? "https://" : "http://") + host + path + query;
        }

        private static string bracket(ComboBox brackets, string text)
        {
            // The selected item must have at least two characters; with nothing selected round
            // brackets are used, so "[]" and 123 give [123].
            string pair = brackets.SelectedItem as string ?? "()";
            return pair[0] + text + pair[1];
        }

        /// <summary>
        /// A name as a word of the address: lower case, without diacritics, special characters
        /// kept, left out or replaced, words joined by the separator.
        /// </summary>
        private string urlWord(string text)
        {
            if (cbLowercaseAll.Checked) text = text.ToLowerInvariant();
            if (cbRemoveDiacritics.Checked)
            {
                StringBuilder plain = new StringBuilder();
                // FormD splits a letter such as é into e plus a combining mark; dropping
                // non-spacing marks and recomposing leaves the plain letter, so Modré tričko
                // becomes modre-tricko with separator "-".
                foreach (char c in text.Normalize(NormalizationForm.FormD))
                    if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark) plain.Append(c);
                text = plain.ToString().Normalize(NormalizationForm.FormC);
            }
            StringBuilder word = new StringBuilder();
            foreach (char c in text)
            {
                // Spaces always become the word separator. Letters, digits and untouched
                // characters are kept; the keep-all option (rbSpecialCharacters0) keeps
                // everything; with the replace option other characters are replaced, and otherwise
                // they are left out.
                if (c == ' ') word.Append(cmbWordSeparator.Text);
                else if (char.IsLetterOrDigit(c) || UntouchedNormalChars.IndexOf(c) >= 0 || rbSpecialCharacters0.Checked) word.Append(c);
                else if (rbSpecialCharacters2.Checked) word.Append(cmbSpecialCharactersReplacement.Text);
            }
            return word.ToString();
        }

        #endregion
    }
}
