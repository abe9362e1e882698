/*
 * Edits one product in the catalogue designer. The constructor builds the parts the designer does
 * not create, fills the combo boxes and keeps the product's files in an SQLFileSystem. The master
 * editor drives it through IMasterEditControl: IndexChanged drops the state cached for the
 * previous product and then refills the controls. The eventsLocks counter and the
 * disableAssemblyEvents flag mute handlers while code fills controls. Each handler checks
 * ReadOnly, the locks and the current product, writes the control's value into the product and
 * calls DataChanged. The components tab uses assemblyIndexes to map list positions to indexes in
 * ComponentGroupForProducts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.DesignerGlobalConstants;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.PropertiesForSelectionSettings;
using Quaretix.InShop.Designer.Modules.PropertiesSettings;
using Quaretix.InShop.Designer.Modules.webadmin;
using Quaretix.InShop.Designer.SQLFS;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The product editor's own piece: its constructor (the parts the designer does not make:
    /// language strip, category tree, own fields, extra pays, property editors), its state, the
    /// IMasterEditControl members and the handlers the designer wires.
    /// </summary>
    public partial class ProductsCodebookEdit : UserControl, IAcceptIntegratedModuleEditor, IMasterEditControl, IChangesListener
    {
        #region Constants

        /// <summary>
        /// Positions of tabs of the main tab control (tpComponents, tpInternationalSale) and of the
        /// own files among the file tabs.
        /// </summary>
        private const int TAB_OWNFILES = 1;
        private const int TAB_COMPONENTS = 8;
        private const int TAB_INTERNATIONALSALE = 13;

        /// <summary>
        /// The SQLConfig key (section "Modules.Global") of the measurement units offered.
        /// </summary>
        private const string MEASUREMENT_UNIT_KEYNAME = "ProductMeasurementUnits";

        #endregion

        #region Fields

        /// <summary>
        /// Set from InstanceInfo in the constructor and passed on to the runtime parts through the
        /// Infrastructure property.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        private InterModuleMethodInvoker invoker;
        private IMasterEditForm masterEditForm;
        private EditorModes editorMode;
        private BaseBusinessObject actualItem;
        private Level sourceLevel;
        /// <summary>
        /// Cleared in IndexChanged, so a newly shown product starts out unchanged.
        /// </summary>
        private bool dataChanged;
        private bool _readOnly;
        /// <summary>
        /// A nesting counter, not a flag: each lockEvents needs its own unlockEvents, and handlers
        /// ignore control changes while it is above zero.
        /// </summary>
        private int eventsLocks;
        /// <summary>
        /// A counter like eventsLocks, raised and lowered by LockActivation and UnlockActivation.
        /// </summary>
        private int activationLocks;
        /// <summary>
        /// True by default and replaced in the constructor by the MANAGER.CATALOGUE.CHANGE access
        /// right.
        /// </summary>
        private bool _settingChangeGranted = true;

        private LanguageAttrsToolStrip tbLangAttrs;
        private AVCategoryTreeView categoryTreeView;
        private OwnFieldsControl ownfields;
        /// <summary>
        /// Created only on the first visit to the discounts tab (ensureProdExtraPay) and disposed
        /// when the product changes, so null means there is nothing to save for it.
        /// </summary>
        private ProductExtraPay prodExtraPay;
        private WYSIWYGEditor weDescription;
        private WYSIWYGEditor weEnhancedDescription;
        private Quaretix.InShop.Designer.UrlReferences.OtherUrlReferences urlControl;
        private Quaretix.InShop.Designer.UrlReferences.OtherUrlReferences protectedUrlControl;
        private ImageList imageList;
        private SQLFileSystem sqlFileSystem;
        /// <summary>
        /// Holds the seven property editors in the order the constructor creates them: boolean,
        /// date, date interval, numeric, numeric interval, text value, value list.
        /// </summary>
        private List<UserControl> propertySettings = new List<UserControl>();
        /// <summary>
        /// Holds the selectable property editors in the same seven-type order as propertySettings.
        /// </summary>
        private List<UserControl> selectablePropertySettings = new List<UserControl>();

        /// <summary>
        /// Caches the product's ActionDiscount when the discounts tab is shown; the percentage and
        /// date handlers write straight into this object and do nothing while it is null.
        /// </summary>
        private Discount actionDiscount;
        internal bool PictureRead;
        private bool onlyRefreshPrice;
        /// <summary>
        /// A plain flag, not a counter; ShowProductInfo saves the previous value and restores it,
        /// so nested calls do not re-enable the handlers too early.
        /// </summary>
        private bool disableAssemblyEvents;
        private bool disableCategoryCheckEvent;
        private bool _statesPopupDisabled;
        private int _directPriceFieldsLock;
        private int editingPropertyID;
        private int _lastLBAssembliesIndex = -1;
        private int _descriptionsShownForLang = -1;
        /// <summary>
        /// Paging of licence codes starts at page 1 with 50 codes per page; IndexChanged resets the
        /// page to 1 for each product.
        /// </summary>
        private int _currentCodesPageIndex = 1;
        private int _currentCodesPageSize = 50;
        private LicenceCodesForProductRequestResult _codesRequestResult;
        private EnumCouplingDirection _couplingDirection = EnumCouplingDirection.CURRENTISMAIN;
        private List<Guid> _insertedFiles = new List<Guid>();
        private List<Guid> _prevDescriptionImages;
        private List<Guid> _prevEnhDescriptionImages;
        private string _backupExternalPath;
        private PKPopup _popup;
        private List<int> ParameterIndexes = new List<int>();
        private List<int> SelParameterIndexes = new List<int>();
        /// <summary>
        /// Maps each row of lbAssemblies to an index in ActualItemObject.ComponentGroupForProducts;
        /// SelectedComponentGroupForProduct and MoveAssembly only reach groups through this map.
        /// </summary>
        private List<int> assemblyIndexes = new List<int>();
        private List<IComponentInComponentGroup> _allComponentsInGroup = new List<IComponentInComponentGroup>();

        #endregion

        /// <summary>
        /// The editor of the products of a category (sourceLevel: the category a new product is
        /// put in).
        /// </summary>
        public ProductsCodebookEdit(Level sourceLevel)
        {
            // These fields are set before InitializeComponent because the runtime parts below and
            // the getText calls that fill the combo boxes read infrastructure.
            this.sourceLevel = sourceLevel;
            this.infrastructure = InstanceInfo.Infrastructure;
            this.invoker = InstanceInfo.Invoker;

            // Must run before the following steps, which add controls to containers that the
            // designer creates (tpCategories, tbOwnFields, the property panels).
            InitializeComponent();

            tbLangAttrs = new LanguageAttrsToolStrip();
            tbLangAttrs.Infrastructure = infrastructure;
            tbLangAttrs.Dock = DockStyle.Top;
            // Changing, adding or deleting a language in the strip raises these events; other code
            // reads the selected language from the strip through GetSelectedLanguageID.
            tbLangAttrs.OnLanguageChanged += tbLangAttrs_OnLanguageChanged;
            tbLangAttrs.OnAddLanguageClicked += tbLangAttrs_OnAddLanguageClicked;
            tbLangAttrs.OnDeleteLanguageClicked += tbLangAttrs_OnDeleteLanguageClicked;
            Controls.Add(tbLangAttrs);

            categoryTreeView = new AVCategoryTreeView();
            categoryTreeView.Infrastructure = infrastructure;
            // Check boxes let the user tick categories in the tree; each tick passes through the
            // BeforeCheck and AfterCheck handlers wired below.
            categoryTreeView.CheckBoxes = true;
            categoryTreeView.Dock = DockStyle.Fill;
            categoryTreeView.BeforeCheck += categoryTreeView_BeforeCheck;
            categoryTreeView.AfterCheck += categoryTreeView_AfterCheck;
            tpCategories.Controls.Add(categoryTreeView);

            ownfields = new OwnFieldsControl();
            ownfields.Infrastructure = infrastructure;
            ownfields.Dock = DockStyle.Fill;
            // Edits in the own fields mark the product as changed; their texts for each language
            // are written back in tbOwnFields_Leave.
            ownfields.DataChanged += OwnFields_DataChanged;
            ownfields.OnLangAttrsChanged += OwnFields_OnLangAttrsChanged;
            tbOwnFields.Controls.Add(ownfields);

            // Every property editor is created once and kept for the editor's lifetime, hidden and
            // docked to the top of the panel, so showing one means switching its Visible.
            foreach (UserControl editor in new UserControl[] { new BooleanPropertySettings(), new DatePropertySettings(), new DateIntervalPropertySettings(),
                new NumericPropertySettings(), new NumericIntervalPropertySettings(), new TextValuePropertySettings(), new ValueListPropertySettings() })
            {
                editor.Visible = false;
                editor.Dock = DockStyle.Top;
                ((IProductPropertyInterface)editor).OnDataChanged += delegate { DataChanged(); };
                propertySettings.Add(editor);
                pnlPropertyClientArea.Controls.Add(editor);
            }
            foreach (UserControl editor in new UserControl[] { new BooleanSelectablePropertySettings(), new DateSelectablePropertySettings(), new DateIntervalSelectablePropertySettings(),
                new NumericSelectablePropertySettings(), new NumericIntervalSelectablePropertySettings(), new TextValueSelectablePropertySettings(), new ValueListSelectablePropertySettings() })
            {
                editor.Visible = false;
                editor.Dock = DockStyle.Top;
                ((IProductSelectablePropertyInterface)editor).OnDataChanged += delegate { DataChanged(); };
                selectablePropertySettings.Add(editor);
                pnlPropertyClientAreaPanel.Controls.Add(editor);
            }

            // The state pictures of the grids (price lists, amount prices, relations) by index.
            imageList = new ImageList();
            // Fourteen 16×16 images are added, indexes 0 to 13, so the grids can pick a state
            // picture by index.
            imageList.ImageSize = new Size(16, 16);
            for (int i = 0; i <= 13; i++)
                imageList.Images.Add(new Bitmap(16, 16));

            // Items follow the order of Enum.GetNames, and the selected index is what
            // cbDiscountApplyWay_SelectedIndexChanged stores as ComponentDiscountApplyWay, so the
            // list order must match the stored values.
            foreach (string name in Enum.GetNames(typeof(Quaretix.InShop.Modules.PriceModule.EnumComponentDiscountApplyWay)))
                cbDiscountApplyWay.Items.Add(getText("ComponentDiscountApplyWay." + name));
            // Three rounding choices, 0 to 2; the selected index is stored as PriceRounding, and
            // ShowProductInfo shows a stored value outside 0..2 as no selection.
            for (int rounding = 0; rounding <= 2; rounding++)
                cbPriceRounding.Items.Add(getText("ComponentPriceRounding." + rounding));
            // As with the discount apply way, the selected index is stored as the group's
            // ChoosingMethod.
            foreach (string name in Enum.GetNames(typeof(ComponentGroupForProduct.EnumChoosingMethod)))
                cbChoosingType.Items.Add(getText("ChoosingMethod." + name));

            ShowCurrencies();
            LoadMeasurementUnits();
            preparePricesTab();

            // Holds the files of the current product until it is saved; IndexChanged clears it so
            // files of one product are never written for the next.
            sqlFileSystem = new SQLFileSystem(infrastructure.DbEngine);
            amountInStorerooms.OnDataChanged += amountInStorerooms1_OnDataChanged_1;
            // Replaces the default true given in the field initializer.
            _settingChangeGranted = infrastructure.IsAccessGranted("MANAGER.CATALOGUE.CHANGE");
        }

        #region Properties

        public DesignerInfrastructure Infrastructure
        {
            get { return infrastructure; }
            // The new value is passed to the three parts made in the constructor, so they keep
            // working against the same infrastructure as the editor.
            set
            {
                infrastructure = value;
                tbLangAttrs.Infrastructure = value;
                categoryTreeView.Infrastructure = value;
                ownfields.Infrastructure = value;
            }
        }

        public Quaretix.InShop.Designer.Languages.LanguageManager LanguageManager
        {
            get { return infrastructure.LanguageManager; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            // The setter only stores the value; controls read it when they are filled or when a
            // handler runs, and the extra pays control copies it when it is created.
            set { _readOnly = value; }
        }

        public Level SourceLevel
        {
            get { return sourceLevel; }
        }

        /// <summary>
        /// The files of the product the editor changes (written when it saves).
        /// </summary>
        public SQLFileSystem SqlFileSystem
        {
            get { return sqlFileSystem; }
        }

        private bool eventsDisabled
        {
            get { return eventsLocks > 0; }
        }

        private void lockEvents()
        {
            eventsLocks++;
        }

        private void unlockEvents()
        {
            // The counter never goes below zero, so an unmatched unlock does nothing.
            if (eventsLocks > 0)
                eventsLocks--;
        }

        /// <summary>
        /// While locked (a modal dialog of a property editor is open) the editor does not take
        /// changes of other editors.
        /// </summary>
        public void LockActivation()
        {
            activationLocks++;
        }

        public void UnlockActivation()
        {
            // Like unlockEvents, the counter stops at zero.
            if (activationLocks > 0)
                activationLocks--;
        }

        public string CurrentWindowText
        {
            get
            {
                Product product = ActualItemObject;
                if (product == null)
                    return string.Empty;
                // For catalogue number "A12" and name "Chair" the text is "A12 - Chair"; with an
                // empty catalogue number it is just "Chair".
                return string.IsNullOrEmpty(product.CatalogueNumber) ? product.Name : product.CatalogueNumber + " - " + product.Name;
            }
        }

        #endregion

        #region IMasterEditControl

        public void IndexChanged()
        {
            // Everything cached for the previous product is dropped before UpdateGUI, so the new
            // product is shown from fresh state.
            PictureRead = false;
            onlyRefreshPrice = false;
            actionDiscount = null;
            _prevDescriptionImages = null;
            _prevEnhDescriptionImages = null;
            _codesRequestResult = null;
            _currentCodesPageIndex = 1;
            // Drops files loaded or created for the previous product so they cannot be saved with
            // this one.
            sqlFileSystem.Clear();
            removeUrlReferencesControls();
            // the extra pays are shown (and saved) for the product whose discounts tab was shown
            releaseProdExtraPay();
            // Reset after the extra pays control is released, so the new product is shown as
            // unchanged.
            dataChanged = false;
            UpdateGUI();
        }

        /// <summary>
        /// The extra pays of the product are made when its discounts tab is first shown; the
        /// editor saves them only then (a product whose tab was not shown keeps its own).
        /// </summary>
        private void ensureProdExtraPay()
        {
            // Does nothing on later calls, so the control and its change handler are created only
            // once per product.
            if (prodExtraPay != null)
                return;
            prodExtraPay = new ProductExtraPay(infrastructure);
            prodExtraPay.Dock = DockStyle.Fill;
            prodExtraPay.ReadOnly = ReadOnly;
            prodExtraPay.OnDataChanged += delegate { DataChanged(); };
            pExtraPay.Controls.Add(prodExtraPay);
        }

        private void releaseProdExtraPay()
        {
            if (prodExtraPay == null)
                return;
            // The control is removed from the panel before it is disposed, and the field is nulled
            // so the next ensureProdExtraPay call builds a new one.
            pExtraPay.Controls.Remove(prodExtraPay);
            prodExtraPay.Dispose();
            prodExtraPay = null;
        }

        public void ActiveLanguageChanged()
        {
            UpdateGUIData();
        }

        public void DefaultCurrencyChanged()
        {
            // Clears onlyRefreshPrice so that the refresh shows the prices in full for the new
            // default currency rather than only refreshing them.
            onlyRefreshPrice = false;
            UpdateGUIData();
        }

        public void UpdateGUI()
        {
            // Without a current item there is nothing to show, so the controls keep their old
            // content.
            if (actualItem == null)
                return;
            // Locks events so that filling the controls from code does not make the handlers write
            // back or mark the product changed; finally makes sure the lock is released even if
            // filling throws.
            lockEvents();
            try
            {
                fillLBFlags();
                UpdateGUIData();
            }
            finally
            {
                unlockEvents();
            }
        }

        public BaseBusinessObject OnActualItemChanging(BaseBusinessObject item)
        {
            // The item is accepted unchanged.
            return item;
        }

        public void BeforeMasterFormClosing()
        {
        }

        #endregion

        /// <summary>
        /// Shows the current tab for the language selected in the language strip.
        /// </summary>
        private void UpdateGUIData()
        {
            UpdateGUIData(-1);
        }

        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The language is read from the strip before the lock, and the tab is filled for it
            // with handlers muted.
            int forLangID = tbLangAttrs.GetSelectedLanguageID();
            lockEvents();
            try
            {
                UpdateGUIData(forLangID);
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// Fills the list of flags (lbFlags_Format gives their names, so refilling it shows
        /// renamed signs).
        /// </summary>
        private void fillLBFlags()
        {
            // BeginUpdate stops the list repainting for each added item; EndUpdate runs in finally
            // so the list never stays frozen.
            lbFlags.BeginUpdate();
            try
            {
                lbFlags.Items.Clear();
                // Adds every ProductFlag value in enum order; the list's format handler turns each
                // one into its name.
                foreach (ProductFlag flag in Enum.GetValues(typeof(ProductFlag)))
                    lbFlags.Items.Add(flag);
            }
            finally
            {
                lbFlags.EndUpdate();
            }
        }

        #region Descriptions

        /// <summary>
        /// Makes the two description editors (on the first visit of the description tab).
        /// </summary>
        private void CreateWysiwygEditors()
        {
            // Only creates and docks the editors; their events are wired separately by
            // InitDescriptionEditor and InitEnhancedDescriptionEditor.
            weDescription = new WYSIWYGEditor();
            weDescription.Dock = DockStyle.Fill;
            panelDescription.Controls.Add(weDescription);
            weEnhancedDescription = new WYSIWYGEditor();
            weEnhancedDescription.Dock = DockStyle.Fill;
            panelEnhDescription.Controls.Add(weEnhancedDescription);
        }

        private void InitDescriptionEditor()
        {
            // Warnings from the editor and leaving it are passed to the editor's handlers; leaving
            // is when the text gets written back.
            weDescription.OnWarning += weDescription_OnWarning;
            weDescription.Leave += tbDescription_Leave;
        }

        private void InitEnhancedDescriptionEditor()
        {
            weEnhancedDescription.OnWarning += weEnhancedDescription_OnWarning;
            weEnhancedDescription.Leave += tbEnhancedDescription_Leave;
        }

        #endregion

        #region Prices

        /// <summary>
        /// The amount prices of the grid, in its order.
        /// </summary>
        private PriceCollection GetAmountPricesByGrid()
        {
            // The collection is marked ManuallyFilled because it is filled here from the grid rows
            // rather than loaded for the product.
            PriceCollection prices = new PriceCollection(Infrastructure.BusinessCore, "AmountPrices", ActualItemObject);
            prices.ManuallyFilled = true;
            for (int i = 0; i < dgAmountPrices.Rows.Count; i++)
            {
                // Rows whose first cell tag is not a Price, such as an empty new row, are skipped.
                Price price = dgAmountPrices.Rows[i].Cells[0].Tag as Price;
                if (price != null)
                    prices.Add(price);
            }
            return prices;
        }

        /// <summary>
        /// Every amount price needs an amount above 0; an invalid one is shown in the warning
        /// panel, with showMessage also in a message (and the amount prices are shown).
        /// </summary>
        private bool CheckAmountPrices(bool showMessage)
        {
            bool valid = true;
            for (int i = 0; i < dgAmountPrices.Rows.Count; i++)
            {
                // Every row is validated, with no stop at the first bad one, so each invalid row
                // can be marked.
                if (dgAmountPrices.Rows[i].Cells[0].Tag is Price && !ValidateMinPriceRow(i))
                    valid = false;
            }
            if (valid)
            {
                // Only the warnings in the "amountprices" group are cleared, so warnings from
                // other checks stay.
                warningPanel1.ClearAll("amountprices");
                return true;
            }
            warningPanel1.AddStrongWarning(getText("warningInvalidAmountPrices"), getText("ReviewAmountPrices"), "ReviewAmountPrices", "amountprices");
            if (showMessage)
            {
                StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
                    getText("warningInvalidAmountPrices"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // After the message box, the view switches to the amount prices so the user sees
                // the rows that failed.
                switchToAmountPrices();
            }
            return false;
        }

        private async void StartInvokeGetPriceHistory()
        {
            try
            {
                // Exceptions from an async void method cannot reach a caller, so they are caught
                // and logged here.
                await InvokeGetPriceHistory();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dgPriceLists_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on header cells (index -1) are ignored; otherwise a single click starts
            // editing unless the editor is read-only.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !ReadOnly)
                dgPriceLists.BeginEdit(true);
        }

        private void dgPriceLists_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void chbShowPrices_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion

        #region Discounts

        /// <summary>
        /// Shows the action discount: whether it is used, its percentage, its validity and the
        /// discount and final price it gives.
        /// </summary>
        private void ShowProductActionDiscount()
        {
            lockEvents();
            try
            {
                // The product's discount object is cached so the discount handlers edit it in
                // place; null means the product has no action discount.
                actionDiscount = ActualItemObject.ActionDiscount;
                bool used = actionDiscount != null;
                cbUseActionDiscount.Checked = used;
                gbActionSeason.Enabled = used && !ReadOnly;
                gbDiscountValue.Enabled = used && !ReadOnly;
                ceActionDiscount.Value = used ? actionDiscount.Value : 0;
                if (used)
                {
                    // DateTime.MinValue means no date: the picker is set to null and its value is
                    // left alone.
                    dtpActionDiscountValidSince.IsNull = actionDiscount.ValidSince == DateTime.MinValue;
                    if (actionDiscount.ValidSince != DateTime.MinValue)
                        dtpActionDiscountValidSince.Value = actionDiscount.ValidSince;
                    dtpActionDiscountValidThru.IsNull = actionDiscount.ValidThru == DateTime.MinValue;
                    if (actionDiscount.ValidThru != DateTime.MinValue)
                        dtpActionDiscountValidThru.Value = actionDiscount.ValidThru;
                }
                double? endPrice = getFinalPrice(false);
                // The base price is the price without VAT; when only the price with VAT is set it
                // is derived, e.g. 121 with a VAT rate of 21 gives 121 / 121 × 100 = 100.
                // int.MinValue marks an unset price, and when neither price is set the base stays
                // null.
                double? basePrice = ActualItemObject.EndPriceValue != int.MinValue ? ActualItemObject.EndPriceValue
                    : (ActualItemObject.EndPriceValueWithVat != int.MinValue ? ActualItemObject.EndPriceValueWithVat / (100 + ActualItemObject.VatRateValue) * 100 : (double?)null);
                ceFinallyValue.Value = endPrice.HasValue ? endPrice.Value : 0;
                // The discount amount is the base minus the final price, e.g. 100 − 80 = 20; it
                // shows 0 when either value is missing.
                ceDiscountValue.Value = basePrice.HasValue && endPrice.HasValue ? basePrice.Value - endPrice.Value : 0;
                ShowDiscountPrice();
            }
            finally
            {
                unlockEvents();
            }
        }

        /// <summary>
        /// The final price with the action discount (without and with VAT).
        /// </summary>
        private void ShowDiscountPrice()
        {
            double? price = getFinalPrice(false);
            double? priceWithVat = getFinalPrice(true);
            Currency currency = ActualItemObject.GetDefaultCurrency();
            // The label is left empty when there is no final price or no default currency.
            if (!price.HasValue || currency == null)
                lblShowDiscountPrice.Text = string.Empty;
            else
                lblShowDiscountPrice.Text = string.Format(getText("lblShowDiscountPrice"), currency.FormatPrice(price.Value), currency.FormatPrice(priceWithVat.Value));
        }

        private void ShowDiscountToRecommendedPrice()
        {
            ShowPercentage(ActualItemObject.DiscountToRecommendedPriceValue, cbDiscountToRecommendedPrice, ceDiscountToRecommendedPrice);
            // The warning shows when a discount to the recommended price is on but the product has
            // no recommended price, either with or without VAT.
            pnlDiscountToRecommendedPriceWarning.Visible = cbDiscountToRecommendedPrice.Checked && ActualItemObject.RecommendedPrice == int.MinValue && ActualItemObject.RecommendedPriceWithVat == int.MinValue;
        }

        private void ShowMarginToBuyingPrice()
        {
            ShowPercentage(ActualItemObject.MarginToBuyingPriceValue, cbMarginToBuyingPrice, ceMarginToBuyingPrice);
            // Same rule for the margin: the warning shows when the margin is on but no buying
            // price is set.
            pnlMarginToBuyingPriceWarning.Visible = cbMarginToBuyingPrice.Checked && ActualItemObject.BuyingPrice == int.MinValue && ActualItemObject.BuyingPriceWithVat == int.MinValue;
        }

        private void ShowMinimalMarginToBuyingPrice()
        {
            Discount margin = ActualItemObject.MinimalMarginToBuyingPrice;
            // A missing minimal margin is passed as int.MinValue, which ShowPercentage shows as
            // unchecked.
            ShowPercentage(margin == null ? int.MinValue : margin.Value, cbMinimalMarginToBuyingPrice, ceMinimalMarginToBuyingPrice);
        }

        private void ShowPercentage(double value, CheckBox used, CurrencyEdit edit)
        {
            // int.MinValue means unset: the box is unchecked and the edit shows 0, disabled.
            // Events are locked so setting Checked here does not run the handler that would write
            // the value back.
            lockEvents();
            try
            {
                used.Checked = value != int.MinValue;
                used.Enabled = !ReadOnly;
                edit.Enabled = used.Checked && !ReadOnly;
                edit.Value = value != int.MinValue ? value : 0;
            }
            finally
            {
                unlockEvents();
            }
        }

        private void cbUseActionDiscount_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (ReadOnly || eventsDisabled || ActualItemObject == null)
                    return;
                if (cbUseActionDiscount.Checked)
                {
                    // Checking turns an unset value into 0; unchecking sets an existing discount's
                    // value to 0.
                    if (ActualItemObject.ActionDiscountValue == int.MinValue)
                        ActualItemObject.ActionDiscountValue = 0;
                }
                else if (ActualItemObject.ActionDiscount != null)
                    ActualItemObject.ActionDiscountValue = 0;
                // Shows the discount again from the product so the controls and prices match what
                // was just written.
                ShowProductActionDiscount();
                // The groups are disabled after refreshing because ShowProductActionDiscount
                // enables them whenever a discount object exists, even after unchecking.
                if (!cbUseActionDiscount.Checked)
                {
                    gbActionSeason.Enabled = false;
                    gbDiscountValue.Enabled = false;
                }
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void ceActionDiscount_OnValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (ReadOnly || eventsDisabled || actionDiscount == null)
                    return;
                // An empty value counts as 0, and the rest is clamped to 0..100: 130 becomes 100,
                // −5 becomes 0.
                double value = ceActionDiscount.Value == int.MinValue ? 0 : Math.Max(0, Math.Min(100, ceActionDiscount.Value));
                actionDiscount.Value = value;
                // Events are locked while the derived price fields are updated so their own change
                // handlers do not run.
                lockEvents();
                try
                {
                    double? endPrice = getFinalPrice(false);
                    // The base is derived only below 100 %, which avoids dividing by zero.
                    double? basePrice = getFinalPrice(false).HasValue && value < 100 ? endPrice / (100 - value) * 100 : null;
                    // A field the user is typing in is not overwritten.
                    if (!ceFinallyValue.Focused)
                        ceFinallyValue.Value = endPrice.HasValue ? endPrice.Value : 0;
                    if (!ceDiscountValue.Focused)
                        ceDiscountValue.Value = basePrice.HasValue ? basePrice.Value - endPrice.Value : 0;
                    ShowDiscountPrice();
                }
                finally
                {
                    unlockEvents();
                }
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void dtpActionDiscountValidSince_ValueChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || actionDiscount == null)
                return;
            // A cleared picker is stored as DateTime.MinValue, meaning the discount has no start
            // date.
            actionDiscount.ValidSince = dtpActionDiscountValidSince.IsNull ? DateTime.MinValue : dtpActionDiscountValidSince.Value;
            DataChanged();
        }

        private void dtpActionDiscountValidThru_ValueChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || actionDiscount == null)
                return;
            // A cleared picker means the discount has no end date.
            actionDiscount.ValidThru = dtpActionDiscountValidThru.IsNull ? DateTime.MinValue : dtpActionDiscountValidThru.Value;
            DataChanged();
        }

        private void chbDiscountsDisabled_CheckedChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || ActualItemObject == null)
                return;
            ActualItemObject.DiscountsDisabled = chbDiscountsDisabled.Checked;
            DataChanged();
        }

        private void cbDiscountToRecommendedPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || ActualItemObject == null)
                return;
            // Checked stores the edit's value (0 when empty); unchecked stores int.MinValue, which
            // means no discount. The re-show then updates which controls are enabled and the
            // warning.
            ActualItemObject.DiscountToRecommendedPriceValue = cbDiscountToRecommendedPrice.Checked ? (ceDiscountToRecommendedPrice.Value == int.MinValue ? 0 : ceDiscountToRecommendedPrice.Value) : int.MinValue;
            ShowDiscountToRecommendedPrice();
            DataChanged();
        }

        private void ceDiscountToRecommendedPrice_OnValueChanged(object sender, EventArgs e)
        {
            // Edits only count while the discount is switched on; otherwise the value stays unset.
            if (ReadOnly || eventsDisabled || ActualItemObject == null || !cbDiscountToRecommendedPrice.Checked)
                return;
            ActualItemObject.DiscountToRecommendedPriceValue = ceDiscountToRecommendedPrice.Value == int.MinValue ? 0 : ceDiscountToRecommendedPrice.Value;
            DataChanged();
        }

        private void cbMarginToBuyingPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || ActualItemObject == null)
                return;
            // Same scheme as the recommended price discount: int.MinValue when off, the edit's
            // value (0 when empty) when on.
            ActualItemObject.MarginToBuyingPriceValue = cbMarginToBuyingPrice.Checked ? (ceMarginToBuyingPrice.Value == int.MinValue ? 0 : ceMarginToBuyingPrice.Value) : int.MinValue;
            ShowMarginToBuyingPrice();
            DataChanged();
        }

        private void ceMarginToBuyingPrice_OnValueChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || ActualItemObject == null || !cbMarginToBuyingPrice.Checked)
                return;
            ActualItemObject.MarginToBuyingPriceValue = ceMarginToBuyingPrice.Value == int.MinValue ? 0 : ceMarginToBuyingPrice.Value;
            DataChanged();
        }

        private void cbMinimalMarginToBuyingPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (ReadOnly || eventsDisabled || ActualItemObject == null)
                return;
            // When checked, the margin object is added and the edit's value (0 when empty) is
            // written into it; when unchecked, the margin object is removed.
            if (cbMinimalMarginToBuyingPrice.Checked)
                ActualItemObject.AddMinimalMarginToBuyingPrice().Value = ceMinimalMarginToBuyingPrice.Value == int.MinValue ? 0 : ceMinimalMarginToBuyingPrice.Value;
            else
                ActualItemObject.RemoveMinimalMarginToToBuyingPrice();
            ShowMinimalMarginToBuyingPrice();
            DataChanged();
        }

        private void ceMinimalMarginToBuyingPrice_OnValueChanged(object sender, EventArgs e)
        {
            // Does nothing while the product has no minimal margin object, i.e. while the box is
            // unchecked.
            if (ReadOnly || eventsDisabled || ActualItemObject == null || ActualItemObject.MinimalMarginToBuyingPrice == null)
                return;
            ActualItemObject.MinimalMarginToBuyingPrice.Value = ceMinimalMarginToBuyingPrice.Value == int.MinValue ? 0 : ceMinimalMarginToBuyingPrice.Value;
            DataChanged();
        }

        private void pnlDiscountToRecommendedPriceWarning_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion

        #region Components (assemblies)

        private ComponentGroupForProduct SelectedComponentGroupForProduct
        {
            get
            {
                // Null when nothing is selected or the selection is outside the index map.
                if (lbAssemblies.SelectedIndex < 0 || lbAssemblies.SelectedIndex >= assemblyIndexes.Count)
                    return null;
                return ActualItemObject.ComponentGroupForProducts[assemblyIndexes[lbAssemblies.SelectedIndex]];
            }
        }

        /// <summary>
        /// The product's component that the item at the index of the product list stands for,
        /// null when it is not one of the product's components.
        /// </summary>
        private ComponentOfProduct GetComponentOfProduct(int index)
        {
            if (index < 0 || index >= lbProducts.Items.Count)
                return null;
            IComponentInComponentGroup component = lbProducts.Items[index] as IComponentInComponentGroup;
            if (component == null || component.Product == null)
                return null;
            // A linear search matches the product ID and returns the first of the product's
            // components with that ID.
            for (int i = 0; i < ActualItemObject.ComponentOfProducts.Count; i++)
            {
                if (ActualItemObject.ComponentOfProducts[i].IDProduct == component.Product.IDProduct)
                    return ActualItemObject.ComponentOfProducts[i];
            }
            return null;
        }

        /// <summary>
        /// The positions in the product list of the group's default components.
        /// </summary>
        private List<int> GetDefaultComponentGroupIndexesInListBox()
        {
            List<int> result = new List<int>();
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (group == null)
                return result;
            // The result is used as lbProducts.HighlightedItems to mark the defaults.
            for (int i = 0; i < lbProducts.Items.Count; i++)
            {
                IComponentInComponentGroup component = lbProducts.Items[i] as IComponentInComponentGroup;
                if (component == null)
                    continue;
                ComponentForProductCompGroup inGroup = group.ComponentForProductCompGroups.FindByProduct(component.Product);
                if (inGroup != null && inGroup.IsDefault)
                    result.Add(i);
            }
            return result;
        }

        /// <summary>
        /// Shows the settings of the component selected in the product list.
        /// </summary>
        private void ShowProductInfo()
        {
            bool disabled = disableAssemblyEvents;
            // The previous flag value is kept and restored in finally, so the early return inside
            // try also restores it.
            disableAssemblyEvents = true;
            try
            {
                ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
                // The detail panel is enabled only when the selected row is one of the product's
                // components and the editor is not read-only.
                panel27.Enabled = comp != null && !ReadOnly;
                if (comp == null)
                    return;
                leAmount.Value = comp.Amount;
                lePrice.Value = comp.Price;
                lePriceVAT.Value = comp.PriceWithVAT;
                cbUseGivenPrice.Checked = comp.UseGivenPrice;
                cbIncludeInWeightCalculator.Checked = comp.IncludeInWeightCalculation;
                chkUseComponentVATOnAssembly.Checked = comp.UseComponentVATOnAssembly;
                chkForceAssemblyAsService.Checked = comp.ForceAssemblyAsService;
                // A stored value outside the combo's range shows as -1 (no selection), which the
                // combo's handler ignores.
                cbDiscountApplyWay.SelectedIndex = comp.ComponentDiscountApplyWay >= 0 && comp.ComponentDiscountApplyWay < cbDiscountApplyWay.Items.Count ? comp.ComponentDiscountApplyWay : -1;
                cbPriceRounding.SelectedIndex = comp.PriceRounding >= 0 && comp.PriceRounding < cbPriceRounding.Items.Count ? comp.PriceRounding : -1;
            }
            finally
            {
                disableAssemblyEvents = disabled;
            }
        }

        private void UpdateAssButtonsState()
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            // Groups based on a default fixed or default optional component group are built in,
            // and the delete button stays disabled for them.
            bool builtin = group != null && group.ComponentGroup != null && (group.ComponentGroup.IsDefaultFixed || group.ComponentGroup.IsDefaultOptional);
            btnAddAssembly.Enabled = !ReadOnly;
            btnDeleteAssembly.Enabled = !ReadOnly && group != null && !builtin;
            // Up needs a row above the selection and down needs a row below it.
            btnAssUp.Enabled = !ReadOnly && lbAssemblies.SelectedIndex > 0;
            btnAssDown.Enabled = !ReadOnly && lbAssemblies.SelectedIndex >= 0 && lbAssemblies.SelectedIndex < lbAssemblies.Items.Count - 1;
            btnSetDefaultAssProduct.Enabled = !ReadOnly && GetComponentOfProduct(lbProducts.SelectedIndex) != null;
        }

        /// <summary>
        /// The product's assembly groups may be changed to the type only when a product that is
        /// not an assembly has no components.
        /// </summary>
        private bool CheckAssembliesForProductTypeAssembly(EnumProductType productType)
        {
            bool assembly = productType == EnumProductType.ASSEMBLY || productType == EnumProductType.CONFIGURABLEASSEMBLY;
            // Returns true for either assembly type, or when the product has no components;
            // otherwise it warns and returns false.
            if (assembly || ActualItemObject.ComponentOfProducts.Count == 0)
                return true;
            StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Warning),
                getText("AssemblyHasComponents"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// An assembly needs its required groups to have a component.
        /// </summary>
        private bool CheckAssemblies()
        {
            if (!ActualItemObject.IsAssembly)
                return true;
            for (int i = 0; i < ActualItemObject.ComponentGroupForProducts.Count; i++)
            {
                ComponentGroupForProduct group = ActualItemObject.ComponentGroupForProducts[i];
                // Stops at the first required group with no component, names that group in the
                // message and switches to the components tab.
                if (group.Required && group.ComponentForProductCompGroups.Count == 0)
                {
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(Constants.InfrastructureString.Error),
                        string.Format(getText("RequiredAssemblyEmpty"), group.ComponentGroup != null ? group.ComponentGroup.Name : string.Empty),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tcMain.SelectTab(tpComponents);
                    return false;
                }
            }
            return true;
        }

        private void lbAssemblies_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowActualAssemblyInfo();
            UpdateAssButtonsState();
        }

        private void lbProducts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while ShowProductInfo is filling the controls.
            if (disableAssemblyEvents)
                return;
            ShowProductInfo();
            UpdateAssButtonsState();
        }

        /// <summary>
        /// Checking a product of the group's list makes it a component of the product in this
        /// group, unchecking removes it.
        /// </summary>
        private void lbProducts_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (disableAssemblyEvents || ActualItemObject == null)
                return;
            if (ReadOnly)
            {
                // In read-only mode the click is undone by keeping the current check state.
                e.NewValue = e.CurrentValue;
                return;
            }
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            IComponentInComponentGroup component = lbProducts.Items[e.Index] as IComponentInComponentGroup;
            if (group == null || component == null)
                return;
            // Checked adds the product to the group; unchecking finds its entry and removes it by
            // index, and a product not in the group is left as it is.
            if (e.NewValue == CheckState.Checked)
                group.AddNewComponent(component.Product);
            else
            {
                ComponentForProductCompGroup inGroup = group.ComponentForProductCompGroups.FindByProduct(component.Product);
                if (inGroup != null)
                    group.ComponentForProductCompGroups.Remove(group.ComponentForProductCompGroups.IndexOf(inGroup));
            }
            DataChanged();
        }

        private void lbProducts_CustomDrawItem(object sender, DrawItemEventArgs e)
        {
        }

        private void btnAddAssembly_Click(object sender, EventArgs e)
        {
            if (ReadOnly || ActualItemObject == null)
                return;
            // The menu offers only component groups that the product does not have yet.
            ContextMenuStrip menu = new ContextMenuStrip();
            ComponentGroupCollection groups = infrastructure.BusinessCore.GetComponentGroups();
            for (int i = 0; i < groups.Count; i++)
            {
                // group is declared inside the loop, so each menu item's click handler captures
                // its own group.
                ComponentGroup group = groups[i];
                if (ActualItemObject.ComponentGroupForProducts.FindByComponentGroup(group.IDComponentGroup) != null)
                    continue;
                // Groups with no name are listed by the TextID of their object.
                ToolStripItem item = menu.Items.Add(string.IsNullOrEmpty(group.Name) ? group.ISObject.TextID : group.Name);
                item.Click += delegate
                {
                    ComponentGroupForProduct added = ActualItemObject.AddComponentGroup(group);
                    // The new group goes last: with three groups already present it gets
                    // GroupOrdering 4, the count after adding.
                    added.GroupOrdering = ActualItemObject.ComponentGroupForProducts.Count;
                    DataChanged();
                    ShowProductAssemblies();
                };
            }
            // The menu is shown at the cursor only when at least one group is left to add.
            if (menu.Items.Count > 0)
                menu.Show(Cursor.Position);
        }

        private void btnDeleteAssembly_Click(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (ReadOnly || group == null)
                return;
            // Removal goes through the group's index in the product's collection; the list is then
            // refilled.
            ActualItemObject.ComponentGroupForProducts.Remove(ActualItemObject.ComponentGroupForProducts.IndexOf(group));
            DataChanged();
            ShowProductAssemblies();
        }

        private void btnAssUp_Click(object sender, EventArgs e)
        {
            MoveAssembly(-1);
        }

        private void btnAssDown_Click(object sender, EventArgs e)
        {
            MoveAssembly(1);
        }

        /// <summary>
        /// Swaps the order of the selected group and its neighbour (direction -1 up, 1 down); the
        /// groups are first numbered in their order.
        /// </summary>
        private void MoveAssembly(int direction)
        {
            int index = lbAssemblies.SelectedIndex;
            int other = index + direction;
            // Does nothing at either end of the list or without a selection.
            if (ReadOnly || index < 0 || other < 0 || other >= assemblyIndexes.Count)
                return;
            // All groups are first numbered 0..n−1 in their displayed order, so the swap gives
            // distinct orderings even if the stored ones had gaps or repeats. Moving row 2 up in
            // three rows: 0,1,2, then row 2 gets 1 and row 1 gets 2.
            for (int i = 0; i < assemblyIndexes.Count; i++)
                ActualItemObject.ComponentGroupForProducts[assemblyIndexes[i]].GroupOrdering = i;
            ActualItemObject.ComponentGroupForProducts[assemblyIndexes[index]].GroupOrdering = other;
            ActualItemObject.ComponentGroupForProducts[assemblyIndexes[other]].GroupOrdering = index;
            DataChanged();
            // The list is refilled with the moved group selected at its new position.
            ShowProductAssemblies(other);
        }

        /// <summary>
        /// Makes the selected product the group's default component.
        /// </summary>
        private void btnSetDefaultAssProduct_Click(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            IComponentInComponentGroup component = lbProducts.SelectedItem as IComponentInComponentGroup;
            if (ReadOnly || group == null || component == null)
                return;
            // The entry returned for the selected product becomes the only default in the group;
            // every other entry loses its default mark.
            ComponentForProductCompGroup selected = group.AddNewComponent(component.Product);
            for (int i = 0; i < group.ComponentForProductCompGroups.Count; i++)
                group.ComponentForProductCompGroups[i].IsDefault = group.ComponentForProductCompGroups[i] == selected;
            // Highlights are recomputed and the list repainted so the new default shows at once.
            lbProducts.HighlightedItems = GetDefaultComponentGroupIndexesInListBox();
            lbProducts.Invalidate();
            DataChanged();
        }

        private void chbRequired_CheckedChanged(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (disableAssemblyEvents || ReadOnly || group == null)
                return;
            group.Required = !chbRequired.Checked;
            DataChanged();
        }

        private void cbCanChooseMoreParts_CheckedChanged(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (disableAssemblyEvents || ReadOnly || group == null)
                return;
            group.CanChooseMoreParts = cbCanChooseMoreParts.Checked;
            DataChanged();
        }

        private void cbCanChooseDifferentAmountThanDefault_CheckedChanged(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (disableAssemblyEvents || ReadOnly || group == null)
                return;
            group.CanChooseDifferentAmountThanDefault = cbCanChooseDifferentAmountThanDefault.Checked;
            DataChanged();
        }

        private void cbChoosingType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            if (disableAssemblyEvents || ReadOnly || group == null || cbChoosingType.SelectedIndex < 0)
                return;
            // The selected index is stored as the group's ChoosingMethod, in the order the
            // constructor filled the combo.
            group.ChoosingMethod = (short)cbChoosingType.SelectedIndex;
            DataChanged();
        }

        private void leDefaultAmount_OnValueChanged(object sender, EventArgs e)
        {
            ComponentGroupForProduct group = SelectedComponentGroupForProduct;
            // An empty amount (int.MinValue) is ignored and the stored default stays.
            if (disableAssemblyEvents || ReadOnly || group == null || leDefaultAmount.Value == int.MinValue)
                return;
            group.DefaultAmount = leDefaultAmount.Value;
            DataChanged();
        }

        private void leAmount_OnValueChanged(object sender, EventArgs e)
        {
            ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
            // As with the default amount, an empty value is ignored.
            if (disableAssemblyEvents || ReadOnly || comp == null || leAmount.Value == int.MinValue)
                return;
            comp.Amount = leAmount.Value;
            DataChanged();
        }

        private void cbUseGivenPrice_CheckedChanged(object sender, EventArgs e)
        {
            ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
            if (disableAssemblyEvents || ReadOnly || comp == null)
                return;
            comp.UseGivenPrice = cbUseGivenPrice.Checked;
            DataChanged();
        }

        private void cbIncludeInWeightCalculator_CheckedChanged(object sender, EventArgs e)
        {
            ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
            if (disableAssemblyEvents || ReadOnly || comp == null)
                return;
            comp.IncludeInWeightCalculation = cbIncludeInWeightCalculator.Checked;
            DataChanged();
        }

        private void cbDiscountApplyWay_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
            if (disableAssemblyEvents || ReadOnly || comp == null || cbDiscountApplyWay.SelectedIndex < 0)
                return;
            // The index is stored as the apply way, in the order of the enum names the constructor
            // added.
            comp.ComponentDiscountApplyWay = (short)cbDiscountApplyWay.SelectedIndex;
            DataChanged();
        }

        private void cbPriceRounding_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComponentOfProduct comp = GetComponentOfProduct(lbProducts.SelectedIndex);
            if (disableAssemblyEvents || ReadOnly || comp == null || cbPriceRounding.SelectedIndex < 0)
                return;
            // Index 0..2 is stored as the rounding.
            comp.PriceRounding = (short)cbPriceRounding.SelectedIndex;
            DataChanged();
        }

        #endregion

        #region Parameters

        private void RebindDGParameters()
        {
            List<ProductPropertyRefinement> rows = new List<ProductPropertyRefinement>();
            // The grid shows the same parameters as the list box, in the same order; every item
            // must be a ProductPropertyRefinement or the cast throws.
            foreach (object item in lbParameters.Items)
                rows.Add((ProductPropertyRefinement)item);
            // The data source is cleared before the new list is bound, so the grid drops its old
            // binding and rebuilds its rows.
            dgParameters.DataSource = null;
            dgParameters.DataSource = rows;
        }

        private void RebindDGSelectableParameters()
        {
            List<ProductPropertyRefinement> rows = new List<ProductPropertyRefinement>();
            foreach (object item in lbSelectableParameters.Items)
                rows.Add((ProductPropertyRefinement)item);
            dgSelectableParameters.DataSource = null;
            dgSelectableParameters.DataSource = rows;
        }

        /// <summary>
        /// Adds the properties of the chosen property groups as the product's parameters.
        /// </summary>
        private void btnAddPropFromGroup_Click(object sender, EventArgs e)
        {
            if (ReadOnly || ActualItemObject == null)
                return;
            int selectedPropertyID = 0;
            foreach (Property property in GetPropertiesOfChosenGroups())
            {
                // A property the product already has throws EPropertyRefinementExists and is
                // skipped, so repeats within or across the chosen groups are ignored.
                try
                {
                    selectedPropertyID = ActualItemObject.AddNewProductParameter(property).IDProperty;
                }
                catch (Quaretix.InShop.Misc.Exceptions.EPropertyRefinementExists)
                {
                }
            }
            // The ID of the last property actually added; 0 means nothing was added, so the
            // product is not marked changed.
            if (selectedPropertyID != 0)
            {
                DataChanged();
                ShowProductParameters(selectedPropertyID);
            }
        }

        /// <summary>
        /// Adds the properties of the chosen property groups as the product's selectable
        /// properties.
        /// </summary>
        private void btnAddFromGroup_Click(object sender, EventArgs e)
        {
            if (ReadOnly || ActualItemObject == null)
                return;
            bool added = false;
            foreach (Property property in GetPropertiesOfChosenGroups())
            {
                try
                {
                    ActualItemObject.AddNewSelectableProperty(property);
                    added = true;
                }
                catch (Quaretix.InShop.Misc.Exceptions.EPropertyRefinementExists)
                {
                }
            }
            // Refreshes and marks the product changed only if at least one property was new.
            if (added)
            {
                DataChanged();
                ShowProductSelectableParameters();
            }
        }

        private List<Property> GetPropertiesOfChosenGroups()
        {
            List<Property> result = new List<Property>();
            // The codebook allows choosing several groups; anything chosen that is not a
            // PropertyGroup is skipped, and the properties of all groups are joined in order,
            // repeats included.
            foreach (BaseBusinessObject chosen in CodebookHelper.ShowCodebookForSelection(true, new PropertyGroupsCodebook(), infrastructure, invoker))
            {
                PropertyGroup group = chosen as PropertyGroup;
                if (group == null)
                    continue;
                for (int i = 0; i < group.Properties.Count; i++)
                    result.Add(group.Properties[i]);
            }
            return result;
        }

        private void chbMustChoose_CheckedChanged(object sender, EventArgs e)
        {
            // Applies only while a selectable property is selected and the controls are not being
            // filled.
            if (ReadOnly || eventsDisabled || ActualObjectSelectableProperty == null)
                return;
            ActualObjectSelectableProperty.DB_MustChoose = chbMustChoose.Checked;
            DataChanged();
        }

        #endregion

        #region SEO and keywords

        private ProductBaseLangAttrs SelectedLangAttrs
        {
            // The product base's attributes for the language selected in the strip; this reads
            // ActualItemObject, so callers check it for null first.
            get { return (ProductBaseLangAttrs)tbLangAttrs.GetLanguageAttribute(ActualItemObject.ProductBase.ProductBaseLangAttrs, tbLangAttrs.GetSelectedLanguageID()); }
        }

        private void chbFriendlyNameEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The text box follows the check box even while events are locked; only unchecking by
            // the user clears the name and writes it through the Leave handler.
            tbFriendlyName.Enabled = chbFriendlyNameEnabled.Checked && !ReadOnly;
            if (ReadOnly || eventsDisabled || ActualItemObject == null || chbFriendlyNameEnabled.Checked)
                return;
            tbFriendlyName.Text = string.Empty;
            tbFriendlyName_Leave(sender, e);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Same as the friendly name: unchecking clears the title and saves the empty value.
            tbTitle.Enabled = chbTitleEnabled.Checked && !ReadOnly;
            if (ReadOnly || eventsDisabled || ActualItemObject == null || chbTitleEnabled.Checked)
                return;
            tbTitle.Text = string.Empty;
            tbTitle_Leave(sender, e);
        }

        private void tbFriendlyName_Leave(object sender, EventArgs e)
        {
            ProductBaseLangAttrs attrs = ReadOnly || ActualItemObject == null ? null : SelectedLangAttrs;
            // The trimmed text is compared, so adding only leading or trailing spaces does not
            // mark the product changed.
            if (attrs != null && attrs.FriendlyName != tbFriendlyName.Text.Trim())
            {
                attrs.FriendlyName = tbFriendlyName.Text.Trim();
                DataChanged();
            }
        }

        private void tbTitle_Leave(object sender, EventArgs e)
        {
            ProductBaseLangAttrs attrs = ReadOnly || ActualItemObject == null ? null : SelectedLangAttrs;
            if (attrs != null && attrs.Title != tbTitle.Text.Trim())
            {
                attrs.Title = tbTitle.Text.Trim();
                DataChanged();
            }
        }

        private void tbOldUrl_Leave(object sender, EventArgs e)
        {
            ProductBaseLangAttrs attrs = ReadOnly || ActualItemObject == null ? null : SelectedLangAttrs;
            if (attrs != null && attrs.OldUrl != tbOldUrl.Text.Trim())
            {
                attrs.OldUrl = tbOldUrl.Text.Trim();
                DataChanged();
            }
        }

        private void tbPageDescription_Leave(object sender, EventArgs e)
        {
            ProductBaseLangAttrs attrs = ReadOnly || ActualItemObject == null ? null : SelectedLangAttrs;
            // The page description is stored as typed, without trimming.
            if (attrs != null && attrs.PageDescription != tbPageDescription.Text)
            {
                attrs.PageDescription = tbPageDescription.Text;
                DataChanged();
            }
        }

        private void lbKeyWords_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateKeywordButtons();
        }

        #endregion

        #region Other handlers

        /// <summary>
        /// Own fields' texts are written into the language shown when their tab is left.
        /// </summary>
        private void tbOwnFields_Leave(object sender, EventArgs e)
        {
            if (ReadOnly || ActualItemObject == null)
                return;
            // The own fields write their texts into the attributes of the language currently
            // shown.
            ownfields.UpdateLangAttrs();
        }

        private void leManufacturer_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the manufacturer selection; Delete or Backspace removes the manufacturer
            // when one is set.
            if (e.KeyCode == Keys.Enter)
                btnSelectManufacturer_Click(sender, e);
            else if ((e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) && !ReadOnly && ActualItemObject != null && ActualItemObject.Manufacturer != null)
            {
                ActualItemObject.Manufacturer = null;
                leManufacturer.Text = string.Empty;
                DataChanged();
            }
        }

        private void leSupplier_KeyDown(object sender, KeyEventArgs e)
        {
            // Same keys for the supplier: Enter selects one, Delete or Backspace clears it.
            if (e.KeyCode == Keys.Enter)
                btnSelectSupplier_Click(sender, e);
            else if ((e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) && !ReadOnly && ActualItemObject != null && ActualItemObject.Supplier != null)
            {
                ActualItemObject.Supplier = null;
                leSupplier.Text = string.Empty;
                DataChanged();
            }
        }

        private void leVATRate_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                btnSelectVATRate_Click(sender, e);
        }

        /// <summary>
        /// The picture menu offers making the thumbnail from the big picture only when the product
        /// has one.
        /// </summary>
        private void btnAddPicture_DropDownOpened(object sender, EventArgs e)
        {
            // Enabled only when the product has a picture ID and the editor is not read-only.
            btnGenerateImage.Enabled = !ReadOnly && ActualItemObject != null && !string.IsNullOrEmpty(ActualItemObject.IDPicture);
        }

        /// <summary>
        /// Makes the product's thumbnail from its big picture.
        /// </summary>
        private void btnGenerateImage_Click(object sender, EventArgs e)
        {
            try
            {
                if (ReadOnly || ActualItemObject == null)
                    return;
                // Requires the big picture to be loaded in the file system with its data.
                SQLFile picture = sqlFileSystem.GetFileByID(ActualItemObject.IDPicture);
                if (picture == null || picture.Data == null)
                    return;
                // An existing thumbnail file is deleted before the new one is created.
                if (!string.IsNullOrEmpty(ActualItemObject.IDThumbnail))
                {
                    SQLFile oldThumbnail = sqlFileSystem.GetFileByID(ActualItemObject.IDThumbnail);
                    if (oldThumbnail != null)
                        sqlFileSystem.DeleteFile(oldThumbnail.ID.ToString());
                }
                // The new file is created at the product level under the product's ID.
                SQLFile thumbnail = sqlFileSystem.CreateFile(SQLLevels.Product, ActualItemObject.IDProduct, ActualItemObject.IDProduct);
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // ImageProcessor works from a file, so the picture's data is written to a
                    // temporary file named by its ID and original extension.
                    string tempFile = System.IO.Path.Combine(infrastructure.DesignerPaths.Temp, picture.ID.ToString() + picture.OriginalExtension);
                    System.IO.File.WriteAllBytes(tempFile, picture.Data);
                    int width, height, size;
                    // The thumbnail data is assigned only when creating it succeeds; the file's
                    // data is then taken from the temporary file with the width and height
                    // returned by the processor.
                    if (Quaretix.InShop.Designer.ImageSelector.ImageProcessor.CreateThumbnailFromFile(tempFile, stream, infrastructure, out width, out height, out size))
                        thumbnail.AssignThumbnailFromStream(stream);
                    thumbnail.AssignDataFromFile(tempFile);
                    thumbnail.DataWidth = width;
                    thumbnail.DataHeight = height;
                    // The temporary file is removed once its data has been read.
                    System.IO.File.Delete(tempFile);
                }
                // The new file takes its name, extension and path from the picture.
                thumbnail.OriginalFileName = picture.OriginalFileName;
                thumbnail.OriginalExtension = picture.OriginalExtension;
                thumbnail.OriginalPath = picture.OriginalPath;
                sqlFileSystem.SetFileDescription(thumbnail, thumbnail.OriginalExtension);
                thumbnail.DataAssigned = true;
                ActualItemObject.Thumbnail = ActualItemObject.Picture;
                // The product's thumbnail ID now points to the newly created file, and the image
                // list is refreshed.
                ActualItemObject.IDThumbnail = thumbnail.ID.ToString();
                ShowImagesInListBox();
                DataChanged();
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }

        private void label2_Click(object sender, EventArgs e)
        {
        }

        private void panel21_Paint(object sender, PaintEventArgs e)
        {
        }

        #endregion

        private void TextBoxTextChanged(object sender, EventArgs e)
        {
            // A shared TextChanged handler: typing marks the product changed, but text filled in
            // by code while events are locked does not.
            if (ReadOnly || eventsDisabled)
                return;
            DataChanged();
        }
    }
}
