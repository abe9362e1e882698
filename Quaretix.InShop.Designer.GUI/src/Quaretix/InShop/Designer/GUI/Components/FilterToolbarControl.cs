/*
 * Builds a WinForms tool strip and an optional date strip whose buttons, lists and pickers pass
 * the user's actions to the hosting codebook as events. Every handler goes through Raise or checks
 * the raising flag. Setters that change controls from code wrap the change in Silently, which
 * clears that flag while the change runs, so the controls' own change events are dropped. The
 * Update* helpers recompute visibility and enabled state from the shared fields (filters,
 * fastFilters, constraintExists, userFiltersDisabled) and are called after each change. Added
 * filter controls are inserted just before sepView, so sepView must stay in toolBar.Items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components.FilteringControls;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Actions;
using Quaretix.InShop.UserFilters;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool bar above a codebook's grid: refresh, edit and mass replace of the grid; the user's
    /// saved filters (a list of names with SelectedFilter, a button that turns the selected filter
    /// on and buttons for new, edit and delete); the search box; the value of the quick filter;
    /// the first-character filter; the date bar (SelectedPeriod); the view buttons of the product
    /// list; and filter controls the codebook adds (AddFilterControl). The bar only holds these
    /// choices and raises events; the codebook does the filtering. Values set from code raise no
    /// events, the user's actions do.
    /// </summary>
    public class FilterToolbarControl : UserControl
    {
        /// <summary>
        /// Carries btnActivateFilter's Checked state after the click has toggled it (CheckOnClick),
        /// so true means the filter was just turned on.
        /// </summary>
        public delegate void DlgOnActivateFilterClicked(object sender, bool buttonState);

        /// <summary>
        /// The user asks for another copy of an added filter of FilterType; the handler gives the
        /// new control in AddFilterControl.
        /// </summary>
        public class DuplicateFilterEventArgs : EventArgs
        {
            /// <summary>
            /// FilterType is the name the original control was added under; AddFilterControl builds
            /// the copy's name from it.
            /// </summary>
            public DuplicateFilterEventArgs(string filterType)
            {
                FilterType = filterType;
            }

            public string FilterType { get; private set; }

            /// <summary>
            /// If the handler leaves this null, no copy is added.
            /// </summary>
            public IAddFilterControl AddFilterControl { get; set; }
        }

        public event EventHandler OnGridRefreshClicked;
        public event EventHandler OnGridEditClicked;
        public event EventHandler OnGridMassReplaceClicked;
        public event EventHandler OnNewFilterClicked;
        public event EventHandler OnEditFilterClicked;
        public event EventHandler OnFilterDelete;
        public event EventHandler OnFilterChanged;
        public event DlgOnActivateFilterClicked OnActivateFilterClicked;
        public event EventHandler OnFastFilterEditClicked;
        public event EventHandler OnFastFilterDeleteClicked;
        public event EventHandler OnSearchClick;
        public event EventHandler OnAddFilterChanged;
        public event EventHandler<DuplicateFilterEventArgs> OnDuplicateFilterClicked;
        public event EventHandler OnLoadFirstChar;
        public event EventHandler OnFirstCharChanged;
        public event EventHandler OnDateFilterChanged;
        public event EventHandler OnViewSortedClick;
        public event EventHandler OnViewChangedClick;
        public event EventHandler OnViewUnpreparedClick;

        /// <summary>
        /// Backing delegates of the custom events OnOverValuationClick and OnCurrencyRateClick,
        /// whose accessors also show or hide their buttons.
        /// </summary>
        private EventHandler onOverValuationClick;
        private EventHandler onCurrencyRateClick;

        private readonly ToolStrip toolBar = new ToolStrip();
        private readonly ToolStripButton btnRefresh = new ToolStripButton();
        private readonly ToolStripButton btnEdit = new ToolStripButton();
        private readonly ToolStripButton btnMassReplace = new ToolStripButton();
        private readonly ToolStripSeparator sepFilters = new ToolStripSeparator();
        private readonly ToolStripComboBox cbFilters = new ToolStripComboBox();
        private readonly ToolStripButton btnActivateFilter = new ToolStripButton();
        private readonly ToolStripButton btnNewFilter = new ToolStripButton();
        private readonly ToolStripButton btnEditFilter = new ToolStripButton();
        private readonly ToolStripButton btnDeleteFilter = new ToolStripButton();
        private readonly ToolStripSeparator sepSearch = new ToolStripSeparator();
        private readonly ToolStripTextBox tbSearch = new ToolStripTextBox();
        private readonly ToolStripButton btnSearch = new ToolStripButton();
        private readonly ToolStripComboBox cbFastFilters = new ToolStripComboBox();
        private readonly ToolStripTextBox tbFastFilterValue = new ToolStripTextBox();
        private readonly ToolStripButton btnEditFastFilter = new ToolStripButton();
        private readonly ToolStripButton btnDeleteFastFilter = new ToolStripButton();
        private readonly ToolStripDropDownButton ddFirstChar = new ToolStripDropDownButton();
        private readonly ToolStripSeparator sepView = new ToolStripSeparator();
        private readonly ToolStripButton btnViewSorted = new ToolStripButton();
        private readonly ToolStripButton btnViewChanged = new ToolStripButton();
        private readonly ToolStripButton btnViewUnprepared = new ToolStripButton();
        private readonly ToolStripButton btnOverValuation = new ToolStripButton();
        private readonly ToolStripButton btnCurrencyRate = new ToolStripButton();
        private readonly ToolStrip dateBar = new ToolStrip();
        private readonly DateTimePicker dtFrom = new DateTimePicker();
        private readonly DateTimePicker dtTo = new DateTimePicker();
        /// <summary>
        /// Every control put on the bar by AddFilterControl, in the order added; its Count also
        /// numbers the names of copies.
        /// </summary>
        private readonly List<IAddFilterControl> addFilterControls = new List<IAddFilterControl>();

        /// <summary>
        /// Kept beside cbFilters.Items so SetFilterName can update both; may be null, which leaves
        /// the list empty.
        /// </summary>
        private List<string> filters;
        private string availableCharFilters = string.Empty;
        private string selectedCharFilter = string.Empty;
        private Color activeFilterColor = Color.Empty;
        private bool userFiltersDisabled;
        /// <summary>
        /// True by default, so the new-filter button is enabled until the codebook reports that the
        /// module has no constraints.
        /// </summary>
        private bool constraintExists = true;
        private List<FastFilter> fastFilters;
        /// <summary>
        /// The fast filter applied with FastFilterValue; SelectedFastFilter can differ from it, but
        /// a user's choice in the list sets both.
        /// </summary>
        private FastFilter activeFastFilter;
        /// <summary>
        /// When false, Raise and the inline handlers drop events; only Silently turns it off, and
        /// it starts true so user actions raise events from the start.
        /// </summary>
        private bool raising = true;

        public FilterToolbarControl()
        {
            toolBar.Dock = DockStyle.Top;
            toolBar.GripStyle = ToolStripGripStyle.Hidden;

            // Init appends each button to toolBar in call order, so the order of these lines fixes
            // the left-to-right order of the bar.
            Init(btnRefresh, "btnRefresh", delegate { Raise(OnGridRefreshClicked); });
            Init(btnEdit, "btnEdit", delegate { Raise(OnGridEditClicked); });
            Init(btnMassReplace, "btnMassReplace", delegate { Raise(OnGridMassReplaceClicked); });
            toolBar.Items.Add(sepFilters);

            cbFilters.Name = "cbFilters";
            cbFilters.DropDownStyle = ComboBoxStyle.DropDownList;
            // UpdateFilterButtons runs even while raising is off, so the button states follow the
            // selection whether the user or code changed it.
            cbFilters.SelectedIndexChanged += delegate { UpdateFilterButtons(); Raise(OnFilterChanged); };
            toolBar.Items.Add(cbFilters);
            Init(btnActivateFilter, "btnActivateFilter", delegate
            {
                // The colour is updated before the handler runs, so the handler already sees the
                // list recoloured.
                UpdateFilterColor();
                if (raising && OnActivateFilterClicked != null)
                    OnActivateFilterClicked(this, btnActivateFilter.Checked);
            });
            btnActivateFilter.CheckOnClick = true;
            Init(btnNewFilter, "btnNewFilter", delegate { Raise(OnNewFilterClicked); });
            Init(btnEditFilter, "btnEditFilter", delegate { Raise(OnEditFilterClicked); });
            Init(btnDeleteFilter, "btnDeleteFilter", delegate { Raise(OnFilterDelete); });
            toolBar.Items.Add(sepSearch);

            tbSearch.Name = "tbSearch";
            // Mono's tool strip lays a text box out at its preferred width, which is none for an
            // empty one: the minimum width keeps the search box (and the quick filter's value) shown
            tbSearch.TextBox.MinimumSize = new Size(150, 0);
            tbSearch.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // SuppressKeyPress keeps the Enter from going on to the text box; Enter runs
                    // the same search as the button.
                    e.SuppressKeyPress = true;
                    DoSearch();
                }
            };
            toolBar.Items.Add(tbSearch);
            Init(btnSearch, "btnSearch", delegate { DoSearch(); });

            cbFastFilters.Name = "cbFastFilters";
            cbFastFilters.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFastFilters.SelectedIndexChanged += delegate
            {
                if (!raising)
                    return;
                // Index 0 is the empty entry meaning no fast filter, so entry i maps to
                // fastFilters[i - 1]: choosing entry 2 applies fastFilters[1]. No event is raised;
                // the choice takes effect when the next search reads FastFilter.
                SelectedFastFilter = activeFastFilter = cbFastFilters.SelectedIndex > 0 ? fastFilters[cbFastFilters.SelectedIndex - 1] : null;
                UpdateFastFilterButtons();
            };
            toolBar.Items.Add(cbFastFilters);
            tbFastFilterValue.Name = "tbFastFilterValue";
            tbFastFilterValue.TextBox.MinimumSize = new Size(100, 0);
            tbFastFilterValue.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    // Enter in the value box also raises OnSearchClick, since the fast filter is
                    // applied by the search.
                    DoSearch();
                }
            };
            toolBar.Items.Add(tbFastFilterValue);
            Init(btnEditFastFilter, "btnEditFastFilter", delegate { Raise(OnFastFilterEditClicked); });
            Init(btnDeleteFastFilter, "btnDeleteFastFilter", delegate { Raise(OnFastFilterDeleteClicked); });

            ddFirstChar.Name = "ddFirstChar";
            // Hidden until AvailableCharFilters gets at least one character.
            ddFirstChar.Visible = false;
            toolBar.Items.Add(ddFirstChar);

            toolBar.Items.Add(sepView);
            Init(btnViewSorted, "btnViewSorted", delegate { Raise(OnViewSortedClick); });
            Init(btnViewChanged, "btnViewChanged", delegate { Raise(OnViewChangedClick); });
            Init(btnViewUnprepared, "btnViewUnprepared", delegate { Raise(OnViewUnpreparedClick); });
            // The view buttons are toggles and stay hidden until the codebook sets their Visible
            // properties.
            foreach (ToolStripButton b in new[] { btnViewSorted, btnViewChanged, btnViewUnprepared })
            {
                b.CheckOnClick = true;
                b.Visible = false;
            }
            // These raise through the private delegates, so they fire only while handlers are
            // attached through the custom event accessors.
            Init(btnOverValuation, "btnOverValuation", delegate { Raise(onOverValuationClick); });
            Init(btnCurrencyRate, "btnCurrencyRate", delegate { Raise(onCurrencyRateClick); });
            btnOverValuation.Visible = btnCurrencyRate.Visible = false;

            dateBar.Dock = DockStyle.Top;
            dateBar.GripStyle = ToolStripGripStyle.Hidden;
            dateBar.Visible = false;
            foreach (DateTimePicker picker in new[] { dtFrom, dtTo })
            {
                picker.Format = DateTimePickerFormat.Short;
                picker.Width = 110;
                // Only the From picker has a check box; its ticked state decides whether
                // SelectedPeriod gives a range at all.
                picker.ShowCheckBox = picker == dtFrom;
                // Both pickers raise OnDateFilterChanged on any value change.
                picker.ValueChanged += delegate { Raise(OnDateFilterChanged); };
                dateBar.Items.Add(new ToolStripControlHost(picker));
            }
            // Starts unticked, so SelectedPeriod is null until the user or code ticks it.
            dtFrom.Checked = false;

            // Docking goes from the last control added, so the tool bar comes first and the date
            // bar under it.
            Controls.Add(dateBar);
            Controls.Add(toolBar);
            // The date bar is hidden at this point, so the control is only as tall as the tool
            // bar; DateToolbarVisible adds the date bar's height later.
            Height = toolBar.Height;
            // Sets the starting states: edit, delete and turn-on are disabled with nothing
            // selected, and the fast-filter items are hidden with no list.
            UpdateFilterButtons();
            UpdateFastFilterButtons();
        }

        private void Init(ToolStripButton button, string name, EventHandler click)
        {
            button.Name = name;
            // The text is the name without its first three characters, so "btnRefresh" gives
            // "Refresh"; PrepareGUI later replaces it with a translation looked up by the full
            // name.
            button.Text = name.Substring(3);
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.Click += click;
            toolBar.Items.Add(button);
        }

        private void Raise(EventHandler handler)
        {
            if (raising && handler != null)
                handler(this, EventArgs.Empty);
        }

        private void Silently(Action action)
        {
            // The previous value is restored instead of true, so a nested Silently call can't turn
            // raising back on early; finally restores it even if the action throws.
            bool old = raising;
            raising = false;
            try
            {
                action();
            }
            finally
            {
                raising = old;
            }
        }

        public DesignerInfrastructure Infrastructure { get; set; }

        public InterModuleMethodInvoker Invoker { get; set; }

        /// <summary>The bar's tool strip, where a codebook may add its own items.</summary>
        public ToolStrip ToolBar
        {
            get { return toolBar; }
        }

        /// <summary>Names of the user's saved filters, in the order of the codebook's list.</summary>
        public List<string> Filters
        {
            get { return filters; }
            set
            {
                filters = value;
                // The selected index is read before the list is cleared and kept if it still fits.
                // With index 3 selected and a new list of 2 names, nothing is selected afterwards.
                int selected = cbFilters.SelectedIndex;
                Silently(delegate
                {
                    cbFilters.Items.Clear();
                    if (filters != null)
                        foreach (string name in filters)
                            cbFilters.Items.Add(name ?? string.Empty);
                    cbFilters.SelectedIndex = selected < cbFilters.Items.Count ? selected : -1;
                });
                // Runs after Silently, so the filter buttons match the new selection.
                UpdateFilterButtons();
            }
        }

        /// <summary>Index of the selected saved filter in Filters, -1 when none.</summary>
        public int SelectedFilter
        {
            get { return cbFilters.SelectedIndex; }
            set
            {
                // Values below -1 or past the end of the list select nothing instead of throwing.
                Silently(delegate { cbFilters.SelectedIndex = value >= -1 && value < cbFilters.Items.Count ? value : -1; });
                UpdateFilterButtons();
            }
        }

        public void SetFilterName(int index, string name)
        {
            // Indexes outside the current list, and a null list, are ignored.
            if (filters == null || index < 0 || index >= filters.Count)
                return;
            filters[index] = name;
            Silently(delegate { cbFilters.Items[index] = name; });
        }

        /// <summary>The selected saved filter is turned on.</summary>
        public bool ActivateFilterButtonState
        {
            get { return btnActivateFilter.Checked; }
            set
            {
                // Setting Checked doesn't raise the button's Click, so the colour that the click
                // handler would update is updated here instead.
                Silently(delegate { btnActivateFilter.Checked = value; });
                UpdateFilterColor();
            }
        }

        /// <summary>Background of the filter list while the filter is turned on (Empty = unchanged).</summary>
        public Color ActiveFilterColor
        {
            get { return activeFilterColor; }
            set { activeFilterColor = value; UpdateFilterColor(); }
        }

        /// <summary>The module has constraints to build filters from; without them no new filter can be made.</summary>
        public bool ConstraintExists
        {
            get { return constraintExists; }
            set { constraintExists = value; UpdateFilterButtons(); }
        }

        public bool UserFiltersDisabled
        {
            get { return userFiltersDisabled; }
            set { userFiltersDisabled = value; UpdateFilterButtons(); }
        }

        public bool MassReplaceEnabled
        {
            get { return btnMassReplace.Enabled; }
            set { btnMassReplace.Enabled = value; }
        }

        public bool RefreshEnabled
        {
            // True only when the refresh button is both enabled and shown.
            get { return btnRefresh.Enabled && btnRefresh.Visible; }
        }

        public string SearchText
        {
            get { return tbSearch.Text; }
        }

        public void DoSearch()
        {
            // Public so the codebook can start a search itself; like the button, it raises nothing
            // while raising is off.
            Raise(OnSearchClick);
        }

        public void FocusSearch()
        {
            tbSearch.Focus();
            // Selecting all after focusing lets the user type over the previous search text.
            tbSearch.SelectAll();
        }

        /// <summary>The value the quick filter compares with.</summary>
        public string FastFilterValue
        {
            get { return tbFastFilterValue.Text; }
            set { tbFastFilterValue.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// The module's fast filters, offered in a list beside their value (the first entry of the
        /// list is none). UpdateFastFilters shows a change of this list.
        /// </summary>
        public List<FastFilter> FastFilters
        {
            get { return fastFilters; }
            set
            {
                fastFilters = value;
                UpdateFastFilters();
            }
        }

        /// <summary>The fast filter chosen in the list (for its edit and delete buttons).</summary>
        public FastFilter SelectedFastFilter { get; set; }

        /// <summary>The fast filter applied with FastFilterValue, null when none.</summary>
        public FastFilter ActiveFastFilter
        {
            get { return activeFastFilter; }
            set
            {
                activeFastFilter = value;
                // Setting from code makes the active and the selected fast filter the same.
                SelectedFastFilter = value;
                int index = value == null || fastFilters == null ? -1 : fastFilters.IndexOf(value);
                // The list holds fastFilters shifted by one after the empty entry, so a filter at
                // index 1 selects entry 2. A null or unknown filter selects the empty entry 0, or
                // -1 when the list is empty.
                Silently(delegate { cbFastFilters.SelectedIndex = index < 0 ? (cbFastFilters.Items.Count > 0 ? 0 : -1) : index + 1; });
                UpdateFastFilterButtons();
            }
        }

        /// <summary>
        /// The active fast filter with FastFilterValue as the value of its conditions; null when
        /// no fast filter is active or its value is empty.
        /// </summary>
        public Filter FastFilter
        {
            get
            {
                // Gives null rather than a filter with an empty value, so an empty value box means
                // no quick filtering.
                if (activeFastFilter == null || activeFastFilter.Filter == null || string.IsNullOrEmpty(FastFilterValue))
                    return null;
                // The value is written into the Filter object the FastFilter holds, and that same
                // object is returned, so every read refreshes it with the box's current text.
                activeFastFilter.Filter.SetValue(FastFilterValue);
                return activeFastFilter.Filter;
            }
        }

        /// <summary>Shows the fast filters again after a change of the list or of a name.</summary>
        public void UpdateFastFilters()
        {
            // Drops the active and selected filters when they are no longer in the list, so the
            // list and its buttons never refer to a removed filter.
            if (activeFastFilter != null && (fastFilters == null || !fastFilters.Contains(activeFastFilter)))
                activeFastFilter = null;
            if (SelectedFastFilter != null && (fastFilters == null || !fastFilters.Contains(SelectedFastFilter)))
                SelectedFastFilter = null;
            Silently(delegate
            {
                cbFastFilters.Items.Clear();
                if (fastFilters != null && fastFilters.Count > 0)
                {
                    // The empty first entry is added only when there are fast filters; with none
                    // the list stays empty and UpdateFastFilterButtons hides it.
                    cbFastFilters.Items.Add(string.Empty);
                    foreach (FastFilter filter in fastFilters)
                        cbFastFilters.Items.Add(filter.Name ?? string.Empty);
                    // Selects the active filter's entry (its index + 1), or the empty entry.
                    cbFastFilters.SelectedIndex = activeFastFilter == null ? 0 : fastFilters.IndexOf(activeFastFilter) + 1;
                }
            });
            UpdateFastFilterButtons();
        }

        private void UpdateFastFilterButtons()
        {
            bool any = fastFilters != null && fastFilters.Count > 0;
            // The list, the value box and the edit and delete buttons are shown only when the
            // module has fast filters.
            cbFastFilters.Visible = tbFastFilterValue.Visible = any;
            btnEditFastFilter.Visible = btnDeleteFastFilter.Visible = any;
            // Built-in fast filters can't be edited or deleted from the bar.
            btnEditFastFilter.Enabled = btnDeleteFastFilter.Enabled = SelectedFastFilter != null && !SelectedFastFilter.BuiltIn;
        }

        /// <summary>The first characters offered by the first-character filter, one per character.</summary>
        public string AvailableCharFilters
        {
            get { return availableCharFilters; }
            set
            {
                availableCharFilters = value ?? string.Empty;
                ddFirstChar.DropDownItems.Clear();
                // The "*" entry (all) comes first, and only when there is at least one character;
                // "AB" gives the items *, A, B.
                if (availableCharFilters.Length > 0)
                    AddCharItem("*");
                foreach (char c in availableCharFilters)
                    AddCharItem(c.ToString());
                ddFirstChar.Visible = availableCharFilters.Length > 0;
                UpdateCharFilterText();
            }
        }

        /// <summary>The chosen first character; empty or "*" means all.</summary>
        public string SelectedCharFilter
        {
            get { return selectedCharFilter; }
            set
            {
                selectedCharFilter = value ?? string.Empty;
                UpdateCharFilterText();
            }
        }

        private void AddCharItem(string text)
        {
            ToolStripItem item = ddFirstChar.DropDownItems.Add(text);
            item.Click += delegate
            {
                // Each item keeps its own text. Choosing it sets the drop-down's caption and then
                // raises OnFirstCharChanged, unless raising is off.
                SelectedCharFilter = text;
                Raise(OnFirstCharChanged);
            };
        }

        private void UpdateCharFilterText()
        {
            // An empty selection shows as "*", the same as choosing all.
            ddFirstChar.Text = string.IsNullOrEmpty(selectedCharFilter) ? "*" : selectedCharFilter;
        }

        /// <summary>
        /// Fills AvailableCharFilters from the first column of the rows a stored procedure returns
        /// (its parameters given in order), then raises OnLoadFirstChar.
        /// </summary>
        public void LoadCharsFromDB(string procedureName, params object[] values)
        {
            StringBuilder chars = new StringBuilder();
            List<SqlParameter> parameters = new List<SqlParameter>();
            foreach (object value in values)
                parameters.Add(new SqlParameter { Value = value ?? DBNull.Value });
            // Infrastructure must be set before this call; the reader is disposed when the loop
            // ends.
            using (DbDataReader reader = Infrastructure.BusinessCore.DBEngineMod.ExecuteReader(CommandType.StoredProcedure, procedureName, parameters.ToArray()))
            {
                while (reader.Read())
                {
                    string s = reader.IsDBNull(0) ? string.Empty : Convert.ToString(reader.GetValue(0));
                    // Keeps the first character of each non-empty value once, in row order,
                    // comparing case-sensitively: "Apple", "avocado", "Banana", "Berry" give
                    // "AaB".
                    if (s.Length > 0 && chars.ToString().IndexOf(s[0]) < 0)
                        chars.Append(s[0]);
                }
            }
            // The drop-down is rebuilt through the setter before the event, so handlers see the
            // new list.
            AvailableCharFilters = chars.ToString();
            Raise(OnLoadFirstChar);
        }

        public bool DateToolbarVisible
        {
            get { return dateBar.Visible; }
            set
            {
                dateBar.Visible = value;
                // The control grows by the date bar's height when the bar is shown and shrinks
                // back when it is hidden.
                Height = toolBar.Height + (value ? dateBar.Height : 0);
            }
        }

        /// <summary>
        /// The range chosen in the date bar; null when the bar is hidden or its range is not ticked.
        /// Set (null: not ticked), the bar shows the range's days.
        /// </summary>
        public Period SelectedPeriod
        {
            get
            {
                // No range while the bar is hidden, even if From is ticked.
                if (!dateBar.Visible || !dtFrom.Checked)
                    return null;
                // The range runs from the start of From's day to the last tick of To's day: the
                // 3rd to the 5th gives the 3rd at 00:00 through the 5th at 23:59:59.9999999.
                return new Period(dtFrom.Value.Date, dtTo.Value.Date.AddDays(1).AddTicks(-1));
            }
            set
            {
                // Silently keeps the pickers' ValueChanged from raising OnDateFilterChanged while
                // the range is set from code.
                Silently(delegate
                {
                    // A null value keeps the pickers' dates and only unticks From.
                    if (value != null)
                    {
                        // The time of day is dropped here; the getter adds the To day's full
                        // length back.
                        dtFrom.Value = value.from.Date;
                        dtTo.Value = value.to.Date;
                    }
                    dtFrom.Checked = value != null;
                });
            }
        }

        public bool ViewSortedButtonVisible
        {
            get { return btnViewSorted.Visible; }
            set { btnViewSorted.Visible = value; }
        }

        public bool ViewSortedButtonChecked
        {
            get { return btnViewSorted.Checked; }
            // Sets the toggle from code without raising the view event.
            set { Silently(delegate { btnViewSorted.Checked = value; }); }
        }

        public bool ViewChangedButtonVisible
        {
            get { return btnViewChanged.Visible; }
            set { btnViewChanged.Visible = value; }
        }

        public bool ViewChangedButtonChecked
        {
            get { return btnViewChanged.Checked; }
            set { Silently(delegate { btnViewChanged.Checked = value; }); }
        }

        public bool ViewUnpreparedButtonVisible
        {
            get { return btnViewUnprepared.Visible; }
            set { btnViewUnprepared.Visible = value; }
        }

        public bool ViewUnpreparedButtonChecked
        {
            get { return btnViewUnprepared.Checked; }
            set { Silently(delegate { btnViewUnprepared.Checked = value; }); }
        }

        /// <summary>Its button is shown while a handler is attached.</summary>
        public event EventHandler OnOverValuationClick
        {
            // Adding a handler shows the button; removing the last one hides it again.
            add { onOverValuationClick += value; btnOverValuation.Visible = true; }
            remove { onOverValuationClick -= value; btnOverValuation.Visible = onOverValuationClick != null; }
        }

        /// <summary>Its button is shown while a handler is attached.</summary>
        public event EventHandler OnCurrencyRateClick
        {
            add { onCurrencyRateClick += value; btnCurrencyRate.Visible = true; }
            remove { onCurrencyRateClick -= value; btnCurrencyRate.Visible = onCurrencyRateClick != null; }
        }

        /// <summary>The filter controls added to the bar, copies included.</summary>
        public IList<IAddFilterControl> AddFilterControls
        {
            // A read-only wrapper over the live list, so it also shows controls added later.
            get { return addFilterControls.AsReadOnly(); }
        }

        /// <summary>
        /// Puts a filter control (a Control implementing IAddFilterControl) on the bar; its changes
        /// raise OnAddFilterChanged. A Duplicable one gets a button asking for another copy
        /// through OnDuplicateFilterClicked.
        /// </summary>
        public void AddFilterControl(string name, IAddFilterControl control, AddFilterOptions options)
        {
            if (control == null)
                return;
            // The cast throws InvalidCastException unless control is a Control.
            Control c = (Control)control;
            c.Name = name;
            ToolStripControlHost host = new ToolStripControlHost(c);
            host.Name = name;
            // Without options the control is shown.
            host.Visible = options == null || options.DefaultVisible;
            // Inserting at sepView's index pushes sepView right, so added controls line up in the
            // order added, after the first-character drop-down and before the view buttons.
            int index = toolBar.Items.IndexOf(sepView);
            toolBar.Items.Insert(index, host);
            // Every added control raises OnAddFilterChanged, subject to the raising flag.
            control.FilterChanged += delegate { Raise(OnAddFilterChanged); };
            addFilterControls.Add(control);

            if (options != null && options.Duplicable)
            {
                ToolStripButton duplicate = new ToolStripButton("+");
                duplicate.Name = name + "Duplicate";
                duplicate.Click += delegate
                {
                    // Nothing happens without a handler or while raising is off.
                    if (!raising || OnDuplicateFilterClicked == null)
                        return;
                    DuplicateFilterEventArgs e = new DuplicateFilterEventArgs(name);
                    OnDuplicateFilterClicked(this, e);
                    if (e.AddFilterControl != null)
                    {
                        AddFilterOptions copyOptions = new AddFilterOptions();
                        copyOptions.DefaultVisible = true;
                        // The copy is named after the original plus the current count, so with 3
                        // controls added a copy of "Store" becomes "Store3". Copies are always
                        // shown and get no + button of their own, since their options are not
                        // Duplicable.
                        AddFilterControl(name + addFilterControls.Count, e.AddFilterControl, copyOptions);
                    }
                };
                // The + button sits right after its control.
                toolBar.Items.Insert(index + 1, duplicate);
            }
        }

        /// <summary>Gives the bar's buttons their texts from the language manager.</summary>
        public void PrepareGUI()
        {
            // Without a language manager the texts set by Init stay.
            if (Infrastructure == null || Infrastructure.LanguageManager == null)
                return;
            foreach (ToolStripItem item in toolBar.Items)
            {
                // Only named ToolStripButtons are translated, under the key
                // "FilterToolbarControl." plus the name; + buttons, the combo boxes, the text
                // boxes and the drop-down keep their text.
                if (!(item is ToolStripButton) || string.IsNullOrEmpty(item.Name) || item.Name.EndsWith("Duplicate"))
                    continue;
                string text = Infrastructure.LanguageManager.GetString("Normal", "FilterToolbarControl." + item.Name);
                // An empty translation keeps the current text.
                if (!string.IsNullOrEmpty(text))
                    item.Text = text;
            }
        }

        private void UpdateFilterButtons()
        {
            bool visible = !userFiltersDisabled;
            // Disabling user filters hides the whole filter group, separator included.
            cbFilters.Visible = btnActivateFilter.Visible = btnNewFilter.Visible = btnEditFilter.Visible = btnDeleteFilter.Visible = sepFilters.Visible = visible;
            bool selected = cbFilters.SelectedIndex >= 0;
            // New depends only on constraints; edit, delete and turn-on need a selected filter.
            btnNewFilter.Enabled = constraintExists;
            btnEditFilter.Enabled = btnDeleteFilter.Enabled = btnActivateFilter.Enabled = selected;
        }

        private void UpdateFilterColor()
        {
            // The list is tinted only while the filter is on and a colour is set; otherwise it
            // goes back to the system window colour.
            cbFilters.BackColor = btnActivateFilter.Checked && activeFilterColor != Color.Empty ? activeFilterColor : SystemColors.Window;
        }
    }
}
