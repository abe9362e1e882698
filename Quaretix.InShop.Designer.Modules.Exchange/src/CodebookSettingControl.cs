/*
 * Edits the import setting for one codebook type and reports each user change. Callers set
 * ISObjectType first, which resets the selections and the header text, then assign Setting, which
 * pushes a DatasetImportSetting into the combos, checkbox and radios under an event lock and lays
 * out the visible rows again. Reading Setting builds a fresh DatasetImportSetting from the
 * controls. User edits, and edits made in the mapping popup, reach listeners through DataChanged,
 * which a nested lock counter mutes during programmatic updates. The mapping list is one shared
 * instance that the popup edits in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Text;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;
using Quaretix.InShop.BusinessLayer;
using static Quaretix.InShop.BusinessLayer.ISObjectMapping;

namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// The localization state key comes from ISObjectType, and StateKeyChanged is raised from that
    /// property's setter, so a localizer re-reads the key whenever the type changes.
    /// </summary>
    internal class CodebookSettingControl : UserControl, IStateLocalizableControl
    {
        private DatasetImportSetting _origSetting;
        /// <summary>
        /// Created on the first click of btnMapping and then kept, so every later popup shows this
        /// same instance with its first configuration.
        /// </summary>
        private ISObjectMappingControl _mappingControl;
        private Quaretix.InShop.BusinessLayer.ISObjectTypeEnum _iSObjectType;
        /// <summary>
        /// The same list instance is kept for the life of the control. The Mappings setter copies
        /// into it, and the mapping control receives this reference.
        /// </summary>
        private ISObjectMappingList _mappings = new ISObjectMappingList();
        /// <summary>
        /// Starts false, but the non-XML branch runs only when IsInXML is assigned, so a new
        /// control offers every import mode until then.
        /// </summary>
        private bool _isInXML;
        /// <summary>
        /// Hosts lblCodebookName. It sits at (0,0), so the label's Bottom is also a coordinate in
        /// this control's client area.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlGradient;

        /// <summary>
        /// Flags for the sides that OnPaint draws. The default value has no side flags set, so no
        /// border lines are drawn.
        /// </summary>
        public Border3DSide Borders { get; set; } = default(Border3DSide);
        /// <summary>
        /// Read by both acceptSetting and the layout. Setting it does not trigger a layout, so it
        /// takes effect at the next showSetting or parent change.
        /// </summary>
        public bool MissingModeVisible { get; set; } = false;

        public CodebookSettingControl()
        {
            InitializeComponent();

            // OnPaint draws border lines over the base painting, and double buffering keeps
            // repaints of this control from flickering.
            this.DoubleBuffered = true;

            // Events are locked while the lists are filled, so populating the combo boxes does not
            // raise DataChanged from inside the constructor.
            lockEvents();
            try
            {
                // Both fill methods replace the text items that InitializeComponent adds with
                // boxed enum values, which the Format handlers then turn into display text.
                fillImportModes();
                fillOldItemsModes();
            }
            finally
            {
                unlockEvents();
            }
        }

        #region IStateLocalizableControl

        /// <summary>
        /// Keys are compared ignoring case under the current culture.
        /// </summary>
        public Dictionary<string, string> StateTexts { get; set; } = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Raised only from the ISObjectType setter.
        /// </summary>
        public event EventHandler StateKeyChanged;

        #endregion

        #region Exchange control data/behaviour

        /// <summary>
        /// Every raise goes through RaiseDataChanged, so nothing fires while _eventsLock is above
        /// zero.
        /// </summary>
        public event EventHandler DataChanged;

        public ISObjectTypeEnum ISObjectType
        {
            get { return _iSObjectType; }
            set
            {
                // No event lock is taken here, so each selection that actually changes runs its
                // SelectedIndexChanged handler and can raise DataChanged.
                _iSObjectType = value;
                // Changing the object type resets the selections to defaults. Any stored setting
                // must be applied through Setting after this, or these defaults replace it.
                this.cbImportMode.SelectedItem = ImportTypeEnum.ADDORUPDATE;
                this.cbOldLangAttrsMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                this.cbOldPricesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                this.cbOldPropertiesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                this.cbOldStoreroomStatesMode.SelectedItem = OldSubitemsModeEnum.LEAVEALL;
                // For example, a Product type looks up the key "Codebook.PRODUCT" in the
                // ExchangesTable text table.
                this.lblCodebookName.Text = getText("Codebook." + _iSObjectType.ToString());

                // StateStringKey is derived from ISObjectType, so listeners are told that the key
                // changed.
                StateKeyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When true, acceptSetting copies the language-attribute mode even if that row is hidden
        /// because OldSubitemsModesEnabled is false.
        /// </summary>
        public bool HasLangAttrs { get; set; }
        /// <summary>
        /// Affects only which rows setupControlsVisibility shows. acceptSetting ignores it, so
        /// hidden product combos still supply their values for a Product.
        /// </summary>
        public bool OldSubitemsModesEnabled { get; set; }

        /// <summary>
        /// Passed to the mapping control only when that control is first created in
        /// btnMapping_Click.
        /// </summary>
        internal List<IDName> ExternalObjects { get; set; }
      
        public DatasetImportSetting Setting
        {
            get
            {
                // Each read builds a new DatasetImportSetting from the current control state.
                // _origSetting is not returned, and edits to the returned object do not reach the
                // controls.
                return acceptSetting();
            }
            set
            {
                // The value is kept in _origSetting and then pushed into the controls. Set
                // ISObjectType first, because showSetting fills the product-only combos only for
                // Product.
                _origSetting = value;
                showSetting(value);
            }
        }

        /// <summary>
        /// Read only in cbImportMode_SelectedIndexChanged. setupControlsVisibility leaves
        /// btnMapping's visibility as it is.
        /// </summary>
        public bool MappingDisabled { get; set; }

        public bool IsInXML
        {
            get { return _isInXML; }
            internal set
            {
                _isInXML = value;
                // Leaving XML mode cuts the import-mode list down to the single NONE entry and
                // locks it. Setting the property back to true does not refill the list.
                if (!_isInXML)
                {
                    lockEvents();
                    try
                    {
                        // Clearing the list also drops the current selection, so NONE must be
                        // added and selected again before acceptSetting can unbox a mode.
                        cbImportMode.Items.Clear();
                        cbImportMode.Items.Add(ImportTypeEnum.NONE);
                        // Selecting index 0 fires cbImportMode_SelectedIndexChanged. The lock set
                        // above stops that from raising DataChanged.
                        cbImportMode.SelectedIndex = 0;
                        cbImportMode.Enabled = false;
                        // The button is shown here without checking MappingDisabled, unlike in
                        // cbImportMode_SelectedIndexChanged.
                        btnMapping.Visible = true;
                    }
                    finally
                    {
                        unlockEvents();
                    }
                }
            }
        }

       
        #endregion

        #region IStateLocalizableControl

        /// <summary>
        /// Uses the same ExchangesTable text table that getText reads from.
        /// </summary>
        public void Localize()
        {
            InstanceInfo.Infrastructure.LanguageManager.LocalizeControl("ExchangesTable", this);
        }

        public Quaretix.InShop.BusinessLayer.ISObjectMappingList Mappings
        {
            // The live list is returned, so a caller that edits it changes this control's mappings
            // without raising DataChanged.
            get { return _mappings; }
            set
            {
                // The contents are copied into the existing list instead of swapping the
                // reference. The mapping control holds this same list instance, and a null value
                // just empties it.
                _mappings.Clear();
                if (value != null) _mappings.AddRange(value);
            }
        }
        #endregion

        /// <summary>
        /// For example, a Product type gives the key "PRODUCT".
        /// </summary>
        string IStateLocalizableControl.StateStringKey
        {
            get
            {
                // An Unknown type gives an empty state key rather than the text "Unknown".
                if (ISObjectType == ISObjectTypeEnum.UNKNOWN) return string.Empty;
                else return ISObjectType.ToString();
            }
        }

        /// <summary>
        /// An explicit interface member, so it can be reached only through an
        /// IStateLocalizableControl reference. It simply stores whatever is assigned.
        /// </summary>
        string IStateLocalizableControl.TextTable
        {
            get;
            set;
        }

        /// <summary>
        /// This is a counter, not a flag, so lock/unlock pairs can nest. Events stay suppressed
        /// until every lock has been released.
        /// </summary>
        private int _eventsLock = 0;
        private void lockEvents()
        {
            // For example, showSetting called while another lock is held takes the count from 1 to
            // 2, and its unlock returns it to 1, so events stay muted.
            _eventsLock++;
        }

        private void unlockEvents()
        {
            // Extra unlocks stop at zero, so an unbalanced call cannot push the counter negative.
            if (_eventsLock > 0) _eventsLock--;
        }

        private bool isEventsLocked()
        {
            return (_eventsLock > 0);
        }

        /// <summary>
        /// The single gate for DataChanged, used by every control handler and by the mapping
        /// control's forwarder.
        /// </summary>
        private void RaiseDataChanged()
        {
            if (isEventsLocked()) return;
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Values come straight from the current controls. Visibility is not consulted, except for
        /// the missing-key radios, so hidden rows can still contribute.
        /// </summary>
        private DatasetImportSetting acceptSetting()
        {
            DatasetImportSetting result = new DatasetImportSetting();

            result.ISObjectType = this.ISObjectType;
            // This unboxing expects an item to be selected. A null SelectedItem cannot be cast to
            // the enum.
            result.ImportType = (ImportTypeEnum)cbImportMode.SelectedItem;
            // Copied even when the checkbox is hidden because the import mode is NONE.
            result.RemoveOldEnabled = chkRemoveOldItems.Checked;

            // When the missing-key radios are hidden, missing keys are always reported as not
            // allowed, whatever the radios hold.
            if (MissingModeVisible)
                result.AllowMissingKeys = rbMissingModeAllow.Checked;
            else
                result.AllowMissingKeys = false;

            // Without language attributes, OldLangAttrsMode keeps whatever default
            // DatasetImportSetting gives it.
            if (HasLangAttrs)
                result.OldLangAttrsMode =  (OldSubitemsModeEnum)cbOldLangAttrsMode.SelectedItem;

            // Price, property and stock modes are read only for products. For other types they
            // keep the DatasetImportSetting defaults.
            if (ISObjectType == ISObjectTypeEnum.PRODUCT)
            {
                result.OldPricesMode = (OldSubitemsModeEnum)cbOldPricesMode.SelectedItem;
                result.OldProductPropertiesMode = (OldSubitemsModeEnum)cbOldPropertiesMode.SelectedItem;
                result.OldStoreroomsMode = (OldSubitemsModeEnum)cbOldStoreroomStatesMode.SelectedItem;
            }
            return result;
        }

        /// <summary>
        /// Expects a non-null setting, because setting.ImportType is read before anything else.
        /// ISObjectType must already be set so the product branch and the layout see the right
        /// type.
        /// </summary>
        private void showSetting(DatasetImportSetting setting)
        {
            // Control changes made while showing a setting must not be reported as user edits, so
            // events stay locked until layout is done.
            lockEvents();
            try
            {
                // A mode the list does not offer (a codebook not in the file offers NONE only)
                // leaves the selection as it is (Mono's combo box would clear it).
                if (cbImportMode.Items.Contains(setting.ImportType))
                    cbImportMode.SelectedItem = setting.ImportType;
                chkRemoveOldItems.Checked = setting.RemoveOldEnabled;
                // Assigned whatever HasLangAttrs holds, so the combo keeps the stored mode even
                // when the row stays hidden.
                cbOldLangAttrsMode.SelectedItem = setting.OldLangAttrsMode;
                if (ISObjectType == ISObjectTypeEnum.PRODUCT)
                {
                    cbOldPricesMode.SelectedItem = setting.OldPricesMode;
                    cbOldPropertiesMode.SelectedItem = setting.OldProductPropertiesMode;
                    cbOldStoreroomStatesMode.SelectedItem = setting.OldStoreroomsMode;
                }

                // Both radios are set explicitly, so exactly one is checked even before
                // radio-group logic runs.
                rbMissingModeAllow.Checked = setting.AllowMissingKeys;
                rbMissingModeDisallow.Checked = !setting.AllowMissingKeys;

                // Runs after the new import mode is selected, because the layout reads
                // cbImportMode.SelectedItem to decide whether the checkbox row takes space.
                setupControlsVisibility();
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Fires for user choices and for programmatic selections. The lock only stops DataChanged
        /// and still lets the visibility updates below run.
        /// </summary>
        private void cbImportMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection, the mode is treated as ADDORUPDATE, which keeps the remove-old
            // checkbox visible.
            ImportTypeEnum imode = ImportTypeEnum.ADDORUPDATE;
            if (cbImportMode.SelectedItem != null)
                imode = (ImportTypeEnum)cbImportMode.SelectedItem;

            // Only visibility changes here. The rows below keep their positions, and the control
            // keeps its height, until setupControlsVisibility runs again.
            chkRemoveOldItems.Visible =  !(imode == ImportTypeEnum.NONE);
            // Mapping is offered only when the list is not imported (NONE) and mapping has not
            // been disabled.
            btnMapping.Visible = (imode == ImportTypeEnum.NONE) && !MappingDisabled;

            RaiseDataChanged();
        }

        /// <summary>
        /// Enum.GetValues returns the members ordered by underlying value, and that order becomes
        /// the list order. BeginUpdate and EndUpdate hold off repainting while the list is rebuilt.
        /// </summary>
        private void fillImportModes()
        {
            cbImportMode.BeginUpdate();
            try
            {
                cbImportMode.Items.Clear();
                // The combo items are the boxed enum values themselves, not text. The Format
                // handlers turn them into display strings, and SelectedItem can be cast straight
                // back.
                ImportTypeEnum[] enumitems = (ImportTypeEnum[])Enum.GetValues(typeof(ImportTypeEnum));
                foreach (ImportTypeEnum item in enumitems)
                    cbImportMode.Items.Add(item);
            }
            finally
            {
                cbImportMode.EndUpdate();
            }
        }

        /// <summary>
        /// All four combos get the same full OldSubitemsModeEnum list, so any mode can be selected
        /// in any of them.
        /// </summary>
        private void fillOldItemsModes()
        {
            cbOldLangAttrsMode.Items.Clear();
            cbOldPropertiesMode.Items.Clear();
            cbOldStoreroomStatesMode.Items.Clear();
            cbOldPricesMode.Items.Clear();

            OldSubitemsModeEnum[] enumitems = (OldSubitemsModeEnum[])Enum.GetValues(typeof(OldSubitemsModeEnum));
            foreach (OldSubitemsModeEnum item in enumitems)
            {
                cbOldLangAttrsMode.Items.Add(item);
                cbOldPropertiesMode.Items.Add(item);
                cbOldStoreroomStatesMode.Items.Add(item);
                cbOldPricesMode.Items.Add(item);
            }
        }

        /// <summary>
        /// Texts are looked up by key in the ExchangesTable table, for this control.
        /// </summary>
        private string getText(string key)
        {
            // Without a language manager this returns null. The Format handlers for the old-items
            // modes then keep the enum name.
            if (InstanceInfo.Infrastructure.LanguageManager != null)
            {
                return InstanceInfo.Infrastructure.LanguageManager.GetString(this, "ExchangesTable", key);
            }
            else
                return null;
        }

        /// <summary>
        /// For example, ADDORUPDATE in an enabled list looks up "ImportTypeEnum.ADDORUPDATE". This
        /// handler has no fallback, so whatever getText returns, null included, replaces the value.
        /// </summary>
        private void cbImportMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is ImportTypeEnum)
            {
                ImportTypeEnum imode = (ImportTypeEnum)e.Value;
                // A disabled list holding only one item is the non-XML state. It shows the MISSING
                // text instead of the name of the NONE mode.
                if (cbImportMode.Enabled || (cbImportMode.Items.Count > 1))
                    e.Value = getText("ImportTypeEnum." + imode.ToString());
                else
                    e.Value = getText("ImportTypeEnum.MISSING");
            }
        }

        /// <summary>
        /// On every click a new PKPopup wraps the cached mapping control, and the control is handed
        /// that popup before it is shown against the button.
        /// </summary>
        private void btnMapping_Click(object sender, EventArgs e)
        {
            // The mapping control is built once and then reused. Later changes to ExternalObjects,
            // ISObjectType or IsInXML do not reach it.
            if (_mappingControl == null)
            {
                _mappingControl = new ISObjectMappingControl();
                _mappingControl.ISObjectType = ISObjectType;
                _mappingControl.ExternalObjects = ExternalObjects;
                // New mappings can be added only when the list is not in the XML.
                _mappingControl.AddingEnabled = !IsInXML;
                // It gets the _mappings instance itself, so edits in the popup change this
                // control's Mappings directly.
                _mappingControl.Mappings = _mappings;
                _mappingControl.DataChanged += _mappingControl_DataChanged;
            }
            GUI.Components.PKPopup popup = new Quaretix.InShop.Designer.GUI.Components.PKPopup(_mappingControl);
            _mappingControl.Popup = popup;
            popup.Show(btnMapping);
        }

        /// <summary>
        /// Edits made in the popup go through the same lock check as edits made directly in this
        /// control.
        /// </summary>
        private void _mappingControl_DataChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        /// <summary>
        /// The border lines are drawn after base.OnPaint, so they sit on top of the normal
        /// painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // GDI+ pixel coordinates run up to Width-1. For example, a width of 684 puts the right
            // border at x=683, which stays inside the client area.
            int top = 0;
            // With the designer height of 252, the bottom line is drawn at y=251.
            int bottom = this.Height - 1;
            int left = 0;
            int right = this.Width - 1;

            using (Pen pen = new Pen(SystemColors.ControlDark, 1))
            {
                // Each side is tested on its own, so any combination of flags draws just those
                // lines.
                if ((this.Borders & System.Windows.Forms.Border3DSide.Top) == System.Windows.Forms.Border3DSide.Top)
                    e.Graphics.DrawLine(pen, new Point(left, top), new Point(right, top));
                if ((this.Borders & System.Windows.Forms.Border3DSide.Left) == System.Windows.Forms.Border3DSide.Left)
                    e.Graphics.DrawLine(pen, new Point(left, top), new Point(left, bottom));
                if ((this.Borders & System.Windows.Forms.Border3DSide.Right) == System.Windows.Forms.Border3DSide.Right)
                    e.Graphics.DrawLine(pen, new Point(right, top), new Point(right, bottom));
                if ((this.Borders & System.Windows.Forms.Border3DSide.Bottom) == System.Windows.Forms.Border3DSide.Bottom)
                    e.Graphics.DrawLine(pen, new Point(left, bottom), new Point(right, bottom));
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        /// <summary>
        /// Parenting runs the layout without taking the event lock. It only moves, shows or hides
        /// controls, and the import-mode value is left unchanged.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The visibility flags are usually set before the control is parented, so layout is
            // redone once it is placed.
            setupControlsVisibility();
        }

        /// <summary>
        /// The rows are stacked top to bottom, and lastbottom tracks the bottom of the last visible
        /// row. Labels go 6 px below it and combos 4 px below it. For example, if the checkbox
        /// bottom is 70, the missing-mode row starts at 76. The control's height ends 4 px under
        /// the last visible row.
        /// </summary>
        private void setupControlsVisibility()
        {
            // The mapping button shares the import combo's row and matches its height.
            btnMapping.Height = cbImportMode.Height;
            // This sets only position and size. Whether the button is visible is decided
            // elsewhere.
            btnMapping.Top = cbImportMode.Top;

            // The same fallback as cbImportMode_SelectedIndexChanged, so both agree that no
            // selection counts as ADDORUPDATE.
            ImportTypeEnum imode = ImportTypeEnum.ADDORUPDATE;
            if (cbImportMode.SelectedItem != null)
                imode = (ImportTypeEnum)cbImportMode.SelectedItem;

            chkRemoveOldItems.Visible = !(imode == ImportTypeEnum.NONE);           

            // With the designer sizes the header label ends at 4+32=36. If the checkbox and every
            // optional row are hidden, the control's height becomes 40.
            int lastbottom = lblCodebookName.Bottom;
            if (chkRemoveOldItems.Visible)
                lastbottom = chkRemoveOldItems.Bottom;

            // Hidden rows are still positioned but do not advance lastbottom, so the next visible
            // row moves up into their place.
            lblMissingKeysMode.Top = lastbottom + 6;
            rbMissingModeAllow.Top = lastbottom + 6;
            rbMissingModeDisallow.Top = lastbottom + 6;
            lblMissingKeysMode.Visible = MissingModeVisible;
            rbMissingModeDisallow.Visible = MissingModeVisible;
            rbMissingModeAllow.Visible = MissingModeVisible;
            if (MissingModeVisible)
                lastbottom = rbMissingModeAllow.Bottom;

            lblOldLangAttrs.Top = lastbottom + 6;
            cbOldLangAttrsMode.Top = lastbottom + 4;
            // The language-attribute row needs both flags. With HasLangAttrs true but
            // OldSubitemsModesEnabled false, the row is hidden yet acceptSetting still reads its
            // combo.
            bool showOldLangAttrs = OldSubitemsModesEnabled && HasLangAttrs;
            if (showOldLangAttrs)
                lastbottom = cbOldLangAttrsMode.Bottom;
            lblOldLangAttrs.Visible = showOldLangAttrs;
            cbOldLangAttrsMode.Visible = showOldLangAttrs;
            
            if (showOldLangAttrs)
                lastbottom = cbOldLangAttrsMode.Bottom;

            // Price, property and stock rows apply only to products, and only when old-subitem
            // modes are enabled.
            bool showOldProductItems = OldSubitemsModesEnabled && (ISObjectType == ISObjectTypeEnum.PRODUCT);

            // For example, if the language combo ends at 137, the prices label starts at 143 and
            // the prices combo at 141.
            lblOldPrices.Top = lastbottom + 6;
            cbOldPricesMode.Top = lastbottom + 4;
            // The properties and stock rows are chained to the prices combo. All three product
            // rows are shown or hidden together.
            lblOldProperties.Top = cbOldPricesMode.Bottom + 6;
            cbOldPropertiesMode.Top = cbOldPricesMode.Bottom + 4;
            cbOldStoreroomStatesMode.Top = cbOldPropertiesMode.Bottom + 4;
            lblOldStoreroomsStates.Top = cbOldPropertiesMode.Bottom + 6;
            lblOldPrices.Visible = showOldProductItems;
            cbOldPricesMode.Visible = showOldProductItems;
            lblOldProperties.Visible = showOldProductItems;
            cbOldPropertiesMode.Visible = showOldProductItems;
            lblOldStoreroomsStates.Visible = showOldProductItems;
            cbOldStoreroomStatesMode.Visible = showOldProductItems;

            if (showOldProductItems)
            {
                lastbottom = cbOldStoreroomStatesMode.Bottom;
            }

            // The height follows the content, so a parent that stacks these controls sees each one
            // shrink or grow with its visible rows.
            this.Height = lastbottom + 4;
        }

        /// <summary>
        /// Each selection or check handler below only forwards to RaiseDataChanged, so all of them
        /// are muted while events are locked.
        /// </summary>
        private void cbOldLangAttrsMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void cbOldPricesMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void cbOldPropertiesMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void chkAllowImportWithMissing_CheckedChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void chkRemoveOldItems_CheckedChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void cbOldLangAttrsMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum mode = (OldSubitemsModeEnum)e.Value;
                // A text specific to this combo is tried first, then the shared text for the mode.
                // If neither is found, the enum name is shown.
                string txt = getText("OldLangAttrsMode." + mode.ToString());
                if (String.IsNullOrEmpty(txt))
                    txt = getText("OldSubitemsModeEnum." + mode.ToString());
                if (!String.IsNullOrEmpty(txt))
                    e.Value = txt;
            }
        }

        /// <summary>
        /// For example, LEAVEALL tries "OldPropertiesMode.LEAVEALL" first and then
        /// "OldSubitemsMode.LEAVEALL". An empty text counts as not found.
        /// </summary>
        private void cbOldPropertiesMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum mode = (OldSubitemsModeEnum)e.Value;
                string txt = getText("OldPropertiesMode." + mode.ToString());
                if (String.IsNullOrEmpty(txt))
                    txt = getText("OldSubitemsMode." + mode.ToString());
                if (!String.IsNullOrEmpty(txt))
                    e.Value = txt;
            }
        }

        /// <summary>
        /// The same two-step lookup as the properties handler, starting with keys prefixed
        /// "OldPricesMode.".
        /// </summary>
        private void cbOldPricesMode_Format(object sender, ListControlConvertEventArgs e)
        {
            if (e.Value is OldSubitemsModeEnum)
            {
                OldSubitemsModeEnum mode = (OldSubitemsModeEnum)e.Value;
                string txt = getText("OldPricesMode." + mode.ToString());
                if (String.IsNullOrEmpty(txt))
                    txt = getText("OldSubitemsMode." + mode.ToString());
                if (!String.IsNullOrEmpty(txt))
                    e.Value = txt;
            }
        }

        /// <summary>
        /// Both radios are direct children of this control, so checking one unchecks the other. A
        /// single user switch fires both handlers and raises DataChanged twice.
        /// </summary>
        private void rbMissingModeDisallow_CheckedChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        private void rbMissingModeAllow_CheckedChanged(object sender, EventArgs e)
        {
            RaiseDataChanged();
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so in practice only base.Dispose runs,
            // and it disposes the child controls in Controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// After construction its items are boxed ImportTypeEnum values, so SelectedItem is cast
        /// straight to the enum.
        /// </summary>
        private System.Windows.Forms.ComboBox cbImportMode;
        private System.Windows.Forms.CheckBox chkRemoveOldItems;
        private System.Windows.Forms.Button btnMapping;
        private GUI.Components.UnderlineLabel lblCodebookName;
        private Label lblOldLangAttrs;
        private ComboBox cbOldLangAttrsMode;
        private Label lblOldPrices;
        private ComboBox cbOldPricesMode;
        private Label lblOldProperties;
        private ComboBox cbOldPropertiesMode;
        private Label lblMissingKeysMode;
        private RadioButton rbMissingModeDisallow;
        private RadioButton rbMissingModeAllow;
        private Label lblOldStoreroomsStates;
        private ComboBox cbOldStoreroomStatesMode;

        #endregion

        /// <summary>
        /// Designer-written setup. It wires every event handler and places lblCodebookName inside
        /// pnlGradient. The constructor replaces the text items added to the combos here, and
        /// setupControlsVisibility recalculates the vertical positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbImportMode = new System.Windows.Forms.ComboBox();
            this.chkRemoveOldItems = new System.Windows.Forms.CheckBox();
            this.btnMapping = new System.Windows.Forms.Button();
            this.lblOldLangAttrs = new System.Windows.Forms.Label();
            this.cbOldLangAttrsMode = new System.Windows.Forms.ComboBox();
            this.lblOldPrices = new System.Windows.Forms.Label();
            this.cbOldPricesMode = new System.Windows.Forms.ComboBox();
            this.lblOldProperties = new System.Windows.Forms.Label();
            this.cbOldPropertiesMode = new System.Windows.Forms.ComboBox();
            this.lblCodebookName = new Quaretix.InShop.Designer.GUI.Components.UnderlineLabel();
            this.lblMissingKeysMode = new System.Windows.Forms.Label();
            this.rbMissingModeDisallow = new System.Windows.Forms.RadioButton();
            this.rbMissingModeAllow = new System.Windows.Forms.RadioButton();
            this.lblOldStoreroomsStates = new System.Windows.Forms.Label();
            this.cbOldStoreroomStatesMode = new System.Windows.Forms.ComboBox();
            this.pnlGradient = new Quaretix.InShop.Designer.GUI.Components.AVGradientPanel();
            this.pnlGradient.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbImportMode
            // 
            this.cbImportMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbImportMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbImportMode.FormattingEnabled = true;
            this.cbImportMode.Items.AddRange(new object[] {
            "Jen přidat nové",
            "Jen opravit existující",
            "Přidat nové a opravit existující",
            "Neimportovat"});
            this.cbImportMode.Location = new System.Drawing.Point(162, 5);
            this.cbImportMode.Margin = new System.Windows.Forms.Padding(2);
            this.cbImportMode.Name = "cbImportMode";
            this.cbImportMode.Size = new System.Drawing.Size(357, 28);
            this.cbImportMode.TabIndex = 1;
            this.cbImportMode.SelectedIndexChanged += new System.EventHandler(this.cbImportMode_SelectedIndexChanged);
            this.cbImportMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbImportMode_Format);
            // 
            // chkRemoveOldItems
            // 
            this.chkRemoveOldItems.AutoSize = true;
            this.chkRemoveOldItems.Location = new System.Drawing.Point(146, 46);
            this.chkRemoveOldItems.Margin = new System.Windows.Forms.Padding(2);
            this.chkRemoveOldItems.Name = "chkRemoveOldItems";
            this.chkRemoveOldItems.Size = new System.Drawing.Size(244, 24);
            this.chkRemoveOldItems.TabIndex = 2;
            this.chkRemoveOldItems.Text = "Odstranit nadbytečné položky";
            this.chkRemoveOldItems.UseVisualStyleBackColor = true;
            this.chkRemoveOldItems.CheckedChanged += new System.EventHandler(this.chkRemoveOldItems_CheckedChanged);
            // 
            // btnMapping
            // 
            this.btnMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMapping.Image = global::Quaretix.InShop.Designer.Modules.Exchange.Properties.Resources.arrow_down_8x8;
            this.btnMapping.Location = new System.Drawing.Point(524, 5);
            this.btnMapping.Margin = new System.Windows.Forms.Padding(2);
            this.btnMapping.Name = "btnMapping";
            this.btnMapping.Size = new System.Drawing.Size(160, 32);
            this.btnMapping.TabIndex = 3;
            this.btnMapping.Text = "Mapování";
            this.btnMapping.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnMapping.UseVisualStyleBackColor = true;
            this.btnMapping.Click += new System.EventHandler(this.btnMapping_Click);
            // 
            // lblOldLangAttrs
            // 
            this.lblOldLangAttrs.AutoSize = true;
            this.lblOldLangAttrs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldLangAttrs.Location = new System.Drawing.Point(2, 114);
            this.lblOldLangAttrs.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOldLangAttrs.Name = "lblOldLangAttrs";
            this.lblOldLangAttrs.Size = new System.Drawing.Size(231, 20);
            this.lblOldLangAttrs.TabIndex = 0;
            this.lblOldLangAttrs.Text = "Nadbytečné jazykové atributy:";
            // 
            // cbOldLangAttrsMode
            // 
            this.cbOldLangAttrsMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldLangAttrsMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldLangAttrsMode.FormattingEnabled = true;
            this.cbOldLangAttrsMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat jen nenamapované jazyky",
            "Odstranit vše"});
            this.cbOldLangAttrsMode.Location = new System.Drawing.Point(255, 109);
            this.cbOldLangAttrsMode.Margin = new System.Windows.Forms.Padding(2);
            this.cbOldLangAttrsMode.Name = "cbOldLangAttrsMode";
            this.cbOldLangAttrsMode.Size = new System.Drawing.Size(426, 28);
            this.cbOldLangAttrsMode.TabIndex = 1;
            this.cbOldLangAttrsMode.SelectedIndexChanged += new System.EventHandler(this.cbOldLangAttrsMode_SelectedIndexChanged);
            this.cbOldLangAttrsMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldLangAttrsMode_Format);
            // 
            // lblOldPrices
            // 
            this.lblOldPrices.AutoSize = true;
            this.lblOldPrices.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldPrices.Location = new System.Drawing.Point(3, 146);
            this.lblOldPrices.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOldPrices.Name = "lblOldPrices";
            this.lblOldPrices.Size = new System.Drawing.Size(142, 20);
            this.lblOldPrices.TabIndex = 0;
            this.lblOldPrices.Text = "Nadbytečné ceny:";
            // 
            // cbOldPricesMode
            // 
            this.cbOldPricesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldPricesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldPricesMode.FormattingEnabled = true;
            this.cbOldPricesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat všechny nenamapované ceníky a měny",
            "Ponechat nenamapované ceníky",
            "Ponechat nenamapované měny",
            "Odstranit vše"});
            this.cbOldPricesMode.Location = new System.Drawing.Point(255, 142);
            this.cbOldPricesMode.Margin = new System.Windows.Forms.Padding(2);
            this.cbOldPricesMode.Name = "cbOldPricesMode";
            this.cbOldPricesMode.Size = new System.Drawing.Size(426, 28);
            this.cbOldPricesMode.TabIndex = 1;
            this.cbOldPricesMode.SelectedIndexChanged += new System.EventHandler(this.cbOldPricesMode_SelectedIndexChanged);
            this.cbOldPricesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldPricesMode_Format);
            // 
            // lblOldProperties
            // 
            this.lblOldProperties.AutoSize = true;
            this.lblOldProperties.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldProperties.Location = new System.Drawing.Point(3, 178);
            this.lblOldProperties.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOldProperties.Name = "lblOldProperties";
            this.lblOldProperties.Size = new System.Drawing.Size(223, 20);
            this.lblOldProperties.TabIndex = 0;
            this.lblOldProperties.Text = "Nadbytečné vlastnosti zboží:";
            // 
            // cbOldPropertiesMode
            // 
            this.cbOldPropertiesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldPropertiesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldPropertiesMode.FormattingEnabled = true;
            this.cbOldPropertiesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat nenamapované vlastnosti",
            "Odstranit vše"});
            this.cbOldPropertiesMode.Location = new System.Drawing.Point(255, 174);
            this.cbOldPropertiesMode.Margin = new System.Windows.Forms.Padding(2);
            this.cbOldPropertiesMode.Name = "cbOldPropertiesMode";
            this.cbOldPropertiesMode.Size = new System.Drawing.Size(426, 28);
            this.cbOldPropertiesMode.TabIndex = 1;
            this.cbOldPropertiesMode.SelectedIndexChanged += new System.EventHandler(this.cbOldPropertiesMode_SelectedIndexChanged);
            this.cbOldPropertiesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldPropertiesMode_Format);
            // 
            // lblCodebookName
            // 
            this.lblCodebookName.BackColor = System.Drawing.Color.Transparent;
            this.lblCodebookName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblCodebookName.GradientEndColor = System.Drawing.Color.White;
            this.lblCodebookName.GradientHeight = 0;
            this.lblCodebookName.GradientLength = 80;
            this.lblCodebookName.GradientStartColor = System.Drawing.SystemColors.ActiveBorder;
            this.lblCodebookName.LineStartLeft = 0;
            this.lblCodebookName.LineStartTop = 30;
            this.lblCodebookName.Location = new System.Drawing.Point(7, 4);
            this.lblCodebookName.Margin = new System.Windows.Forms.Padding(3, 0, 2, 0);
            this.lblCodebookName.Name = "lblCodebookName";
            this.lblCodebookName.Size = new System.Drawing.Size(575, 32);
            this.lblCodebookName.TabIndex = 0;
            this.lblCodebookName.Text = "Název seznamu";
            // 
            // lblMissingKeysMode
            // 
            this.lblMissingKeysMode.AutoSize = true;
            this.lblMissingKeysMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblMissingKeysMode.Location = new System.Drawing.Point(3, 77);
            this.lblMissingKeysMode.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblMissingKeysMode.Name = "lblMissingKeysMode";
            this.lblMissingKeysMode.Size = new System.Drawing.Size(117, 20);
            this.lblMissingKeysMode.TabIndex = 0;
            this.lblMissingKeysMode.Text = "Při neúplnosti:";
            // 
            // rbMissingModeDisallow
            // 
            this.rbMissingModeDisallow.AutoSize = true;
            this.rbMissingModeDisallow.Location = new System.Drawing.Point(146, 77);
            this.rbMissingModeDisallow.Name = "rbMissingModeDisallow";
            this.rbMissingModeDisallow.Size = new System.Drawing.Size(241, 24);
            this.rbMissingModeDisallow.TabIndex = 4;
            this.rbMissingModeDisallow.TabStop = true;
            this.rbMissingModeDisallow.Text = "chyba - vynechat celý produkt";
            this.rbMissingModeDisallow.UseVisualStyleBackColor = true;
            this.rbMissingModeDisallow.CheckedChanged += new System.EventHandler(this.rbMissingModeDisallow_CheckedChanged);
            // 
            // rbMissingModeAllow
            // 
            this.rbMissingModeAllow.AutoSize = true;
            this.rbMissingModeAllow.Location = new System.Drawing.Point(408, 78);
            this.rbMissingModeAllow.Name = "rbMissingModeAllow";
            this.rbMissingModeAllow.Size = new System.Drawing.Size(181, 24);
            this.rbMissingModeAllow.TabIndex = 4;
            this.rbMissingModeAllow.TabStop = true;
            this.rbMissingModeAllow.Text = "vynechat jen položku";
            this.rbMissingModeAllow.UseVisualStyleBackColor = true;
            this.rbMissingModeAllow.CheckedChanged += new System.EventHandler(this.rbMissingModeAllow_CheckedChanged);
            // 
            // lblOldStoreroomsStates
            // 
            this.lblOldStoreroomsStates.AutoSize = true;
            this.lblOldStoreroomsStates.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblOldStoreroomsStates.Location = new System.Drawing.Point(3, 211);
            this.lblOldStoreroomsStates.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblOldStoreroomsStates.Name = "lblOldStoreroomsStates";
            this.lblOldStoreroomsStates.Size = new System.Drawing.Size(239, 20);
            this.lblOldStoreroomsStates.TabIndex = 0;
            this.lblOldStoreroomsStates.Text = "Nadbytečné stavy ve skladech:";
            // 
            // cbOldStoreroomStatesMode
            // 
            this.cbOldStoreroomStatesMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbOldStoreroomStatesMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOldStoreroomStatesMode.FormattingEnabled = true;
            this.cbOldStoreroomStatesMode.Items.AddRange(new object[] {
            "Ponechat vše",
            "Ponechat nenamapované vlastnosti",
            "Odstranit vše"});
            this.cbOldStoreroomStatesMode.Location = new System.Drawing.Point(255, 206);
            this.cbOldStoreroomStatesMode.Margin = new System.Windows.Forms.Padding(2);
            this.cbOldStoreroomStatesMode.Name = "cbOldStoreroomStatesMode";
            this.cbOldStoreroomStatesMode.Size = new System.Drawing.Size(426, 28);
            this.cbOldStoreroomStatesMode.TabIndex = 1;
            this.cbOldStoreroomStatesMode.SelectedIndexChanged += new System.EventHandler(this.cbOldPropertiesMode_SelectedIndexChanged);
            this.cbOldStoreroomStatesMode.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.cbOldPropertiesMode_Format);
            // 
            // pnlGradient
            // 
            this.pnlGradient.BackgroundImageAlign = Quaretix.InShop.Designer.GUI.Components.ImageAlign.Center;
            this.pnlGradient.BackgroundImageEnabled = false;
            this.pnlGradient.ColorGradientEnd = System.Drawing.SystemColors.ControlLight;
            this.pnlGradient.ColorGradientStart = System.Drawing.SystemColors.ControlLightLight;
            this.pnlGradient.Controls.Add(this.lblCodebookName);
            this.pnlGradient.DoubleBufferedEnabled = true;
            this.pnlGradient.DrawBottomLine = false;
            this.pnlGradient.DrawGradient = true;
            this.pnlGradient.DrawLeftLine = false;
            this.pnlGradient.DrawRightLine = false;
            this.pnlGradient.DrawTopLine = false;
            this.pnlGradient.FrameBottomColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameLeftColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameRightColor = System.Drawing.Color.Gray;
            this.pnlGradient.FrameTopColor = System.Drawing.Color.Gray;
            this.pnlGradient.GradientAngle = 0F;
            this.pnlGradient.HorizontalStringAlignment = System.Drawing.StringAlignment.Center;
            this.pnlGradient.Image = null;
            this.pnlGradient.ImageXPos = 4;
            this.pnlGradient.ImageYPos = 3;
            this.pnlGradient.InnerMargin = new System.Windows.Forms.Padding(0);
            this.pnlGradient.Location = new System.Drawing.Point(0, 0);
            this.pnlGradient.Name = "pnlGradient";
            this.pnlGradient.Resizable = false;
            this.pnlGradient.Size = new System.Drawing.Size(681, 41);
            this.pnlGradient.TabIndex = 5;
            this.pnlGradient.TextMargin = new System.Windows.Forms.Padding(0);
            this.pnlGradient.ThemesEnabled = true;
            this.pnlGradient.VerticalStringAlignment = System.Drawing.StringAlignment.Center;
            // 
            // CodebookSettingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rbMissingModeAllow);
            this.Controls.Add(this.rbMissingModeDisallow);
            this.Controls.Add(this.btnMapping);
            this.Controls.Add(this.chkRemoveOldItems);
            this.Controls.Add(this.cbOldStoreroomStatesMode);
            this.Controls.Add(this.cbOldPropertiesMode);
            this.Controls.Add(this.cbOldPricesMode);
            this.Controls.Add(this.lblOldStoreroomsStates);
            this.Controls.Add(this.cbOldLangAttrsMode);
            this.Controls.Add(this.lblOldProperties);
            this.Controls.Add(this.cbImportMode);
            this.Controls.Add(this.lblOldPrices);
            this.Controls.Add(this.lblMissingKeysMode);
            this.Controls.Add(this.lblOldLangAttrs);
            this.Controls.Add(this.pnlGradient);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CodebookSettingControl";
            this.Size = new System.Drawing.Size(684, 252);
            this.pnlGradient.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
