/*
 * Shows a list of change-log entries in a details ListView with a read-only text box below it.
 * Setting Log, the formatter or any column-visibility property rebuilds every column and row.
 * Selecting a row fills the text box with that entry's details. Columns and sub-items are added
 * under the same conditions, so each value lands under its own heading.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks.ChangeLogging;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The change log of an object or of settings (Log, newest first): one row per change with its
    /// time, the account, the language (LanguageVisible), the change as MessageFormatter words it (else
    /// the item's Message) and the previous and new values (PrevValueVisible, NewValueVisible). The
    /// details panel (DetailsPanelVisible) shows the selected change's details.
    /// </summary>
    public class ChangeLogControl : UserControl
    {
        private readonly ListView _list = new ListView();
        private readonly TextBox _details = new TextBox();
        private List<IChangeLogItem> _log;
        private bool _languageVisible = true;
        private bool _prevValueVisible = true;
        private bool _newValueVisible = true;
        private IChangeLogFormatter _messageFormatter;

        public ChangeLogControl()
        {
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            // Each change in the selection refreshes the details box, including when a rebuild
            // clears the selection.
            _list.SelectedIndexChanged += delegate { showDetails(); };
            _details.Dock = DockStyle.Bottom;
            _details.Multiline = true;
            _details.ReadOnly = true;
            _details.ScrollBars = ScrollBars.Vertical;
            _details.Height = 60;
            // Docking follows the reverse of the collection order, so _details, added last, takes
            // the bottom strip first and _list fills what remains.
            Controls.Add(_list);
            Controls.Add(_details);
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        /// <summary>
        /// The screens set it off; the control has no button of its own.
        /// </summary>
        public bool ButtonEnabled { get; set; }

        public bool DetailsPanelVisible
        {
            get { return _details.Visible; }
            set { _details.Visible = value; }
        }

        public bool LanguageVisible
        {
            get { return _languageVisible; }
            // Each of these setters rebuilds the whole list, so columns are never out of step with
            // the rows.
            set { _languageVisible = value; showLog(); }
        }

        public bool PrevValueVisible
        {
            get { return _prevValueVisible; }
            set { _prevValueVisible = value; showLog(); }
        }

        public bool NewValueVisible
        {
            get { return _newValueVisible; }
            set { _newValueVisible = value; showLog(); }
        }

        public IChangeLogFormatter MessageFormatter
        {
            get { return _messageFormatter; }
            set { _messageFormatter = value; showLog(); }
        }

        public List<IChangeLogItem> Log
        {
            get { return _log; }
            set { _log = value; showLog(); }
        }

        /// <summary>
        /// Rebuilds from scratch, which drops the selection. For example, with the language and
        /// previous-value columns hidden, the list has four columns: time, user, change and new
        /// value, and each row has three sub-items after its time text.
        /// </summary>
        private void showLog()
        {
            // BeginUpdate and EndUpdate stop the list repainting for every added row.
            _list.BeginUpdate();
            _list.Items.Clear();
            _list.Columns.Clear();
            _list.Columns.Add("Datum", 120);
            _list.Columns.Add("Uživatel", 90);
            if (_languageVisible) _list.Columns.Add("Jazyk", 50);
            _list.Columns.Add("Změna", 400);
            if (_prevValueVisible) _list.Columns.Add("Původní hodnota", 120);
            if (_newValueVisible) _list.Columns.Add("Nová hodnota", 120);
            if (_log != null)
            {
                foreach (IChangeLogItem item in _log)
                {
                    ListViewItem row = new ListViewItem(item.ChangedOn.ToString());
                    // The row keeps its item in Tag so showDetails can get it back.
                    row.Tag = item;
                    // Falls back to PCUser when the entry has no account name.
                    row.SubItems.Add(item.AccountName ?? item.PCUser);
                    if (_languageVisible) row.SubItems.Add(item.Lang);
                    // If there is no formatter, or it returns null, the entry's own Message is
                    // shown.
                    string message = _messageFormatter != null ? _messageFormatter.GetMessage(item) : null;
                    row.SubItems.Add(message ?? item.Message);
                    if (_prevValueVisible) row.SubItems.Add(item.PrevValue);
                    if (_newValueVisible) row.SubItems.Add(item.NewValue);
                    _list.Items.Add(row);
                }
            }
            _list.EndUpdate();
            // After the rebuild nothing is selected, so this clears the details box.
            showDetails();
        }

        private void showDetails()
        {
            IChangeLogItem item = _list.SelectedItems.Count > 0 ? (IChangeLogItem)_list.SelectedItems[0].Tag : null;
            // Empty when nothing is selected or the entry reports no details.
            _details.Text = item != null && item.HasDetails ? item.Details : string.Empty;
        }
    }
}
