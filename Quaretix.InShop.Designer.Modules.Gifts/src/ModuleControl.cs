/*
 * Edits the shop's order-gift configuration: one OrderGiftSetting and a collection of
 * OrderGiftRange records, each holding either hand-picked gift products or the rules that choose
 * them. LoadData reads everything and fills the grids and lists; MethodInvoker calls it when the
 * module's tree item is selected and nothing is loaded yet. Range handlers write each edit
 * straight into the selected range object, while the Settings tab stays in its controls until
 * SaveData calls ReadSetting. The _loading flag mutes handlers while code fills controls, and
 * SetChanged with _dataChanged drives the Save button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.OrderGifts;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules.Gifts
{
    /// <summary>
    /// The page of the order gifts. Gifts tab: the price ranges of the order (from the range's price
    /// up to the next range's) and, for the selected range, its gift products chosen by hand or the
    /// rules that choose them (level, price limits, ordering, count). Settings tab: which ranges the
    /// customer is offered and the conditions of the gifts (OrderGiftSetting). Texts tab: the
    /// module's tag group and texts. Changes are kept until Save (btnSaveChanges); the tag group's
    /// values are saved as they change.
    /// </summary>
    public partial class ModuleControl : UserControl
    {
        /// <summary>
        /// The name of the tag group and the ID of the text group of the module's texts.
        /// </summary>
        public const string TextsGroupID = "OrderGifts";

        /// <summary>
        /// The product signs the conditions choose from.
        /// </summary>
        private static readonly string[] Signs = { "SIGN1", "SIGN2", "SIGN3", "SIGN4", "SIGN5", "SIGN6", "SIGN7", "SIGN8", "SIGN9", "SIGN10" };

        /// <summary>
        /// The items of cbAutoOrdering with the range's Ordering and IsDesc they stand for.
        /// </summary>
        private const string ByPriceDesc = "ByPriceDesc";
        private const string ByPriceAsc = "ByPriceAsc";
        private const string ByName = "ByName";
        /// <summary>
        /// The Ordering values stored on a range; ShowRange maps any other stored value to no
        /// selection in cbAutoOrdering.
        /// </summary>
        private const string OrderingByPrice = "Price";
        private const string OrderingByName = "Name";

        /// <summary>
        /// Separates the items of the settings that hold several values.
        /// </summary>
        private const char ListSeparator = ';';

        /// <summary>
        /// Disposed with the control in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Null until LoadData runs; IsLoaded tests it, so the module loads its data only on the
        /// first selection of its tree item.
        /// </summary>
        private OrderGiftSetting _setting;
        /// <summary>
        /// The loaded ranges; every dgRanges row keeps one of these objects in its Tag, so grid
        /// edits go into them and SaveCollection writes them.
        /// </summary>
        private OrderGiftRangeCollection _ranges;
        /// <summary>
        /// True while code fills controls. Handlers and SetChanged check it so programmatic changes
        /// are not counted as user edits; ShowRanges and ShowRange save and restore it, so it stays
        /// true when they run inside LoadData.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Whether unsaved edits exist: set by SetChanged, cleared at the end of LoadData and
        /// SaveData; UpdateGui copies it to btnSaveChanges.Enabled.
        /// </summary>
        private bool _dataChanged;

        public ModuleControl()
        {
            // Must run first: it creates the controls the following lines fill.
            InitializeComponent();
            // The enum values themselves are the items: cbSelectionType_Format replaces their
            // shown text and cbSelectionType_SelectedIndexChanged casts SelectedItem back to the
            // enum.
            cbSelectionType.Items.Add(OrderGiftRange.EnumOrderGiftSelection.ENUMERATED);
            cbSelectionType.Items.Add(OrderGiftRange.EnumOrderGiftSelection.BYMAXPRICE);
            // The same sign names fill the enabling combo and both sign lists; ItemKey returns the
            // string itself for them, so the settings store sign names.
            foreach (string sign in Signs)
            {
                cbEnablingSign.Items.Add(sign);
                chklDisablingSigns.Items.Add(sign);
                chklProductSignsNotInLimit.Items.Add(sign);
            }
            tagGroupControl1.InfoPanel = infoPanel1;
            // Runs with no data loaded: with no current range, the range-bound buttons and panels
            // are disabled and the empty manual panel is shown.
            UpdateGui();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The settings and ranges have been read (LoadData).
        /// </summary>
        internal bool IsLoaded
        {
            // Stays true once LoadData has run, so a later tree selection does not reload and
            // replace the objects being edited.
            get { return _setting != null; }
        }

        private BusinessCore Core
        {
            // Read through InstanceInfo each time, so the infrastructure must be set before any
            // data is loaded or saved.
            get { return InstanceInfo.Infrastructure.BusinessCore; }
        }

        /// <summary>
        /// The range of the selected row; null when there is none.
        /// </summary>
        private OrderGiftRange CurrentRange
        {
            // Relies on ShowRanges having stored each row's OrderGiftRange in its Tag.
            get { return dgRanges.CurrentRow == null ? null : (OrderGiftRange)dgRanges.CurrentRow.Tag; }
        }

        #region Load and save

        /// <summary>
        /// Reads the settings, the ranges with their products, the lists the conditions choose from,
        /// and the module's tags and texts.
        /// </summary>
        internal void LoadData()
        {
            // Set before any control is filled, so the CheckedChanged, ItemCheck and
            // SelectionChanged events raised by filling do not mark the data changed.
            _loading = true;
            try
            {
                // New objects on every call, so calling LoadData again drops any unsaved edits of
                // the previous objects.
                _setting = new OrderGiftSetting();
                _setting.Load(Core);
                _ranges = new OrderGiftRangeCollection(Core, "OrderGiftRanges");

                // The lists are cleared before filling so a repeated load does not duplicate
                // items, and they must be filled before ShowSetting, because CheckItems can check
                // only items already present.
                chklAccountGroups.Items.Clear();
                AccountGroupCollection groups = new AccountGroupCollection(Core, "AccountGroups");
                for (int i = 0; i < groups.Count; i++)
                    chklAccountGroups.Items.Add(groups[i]);
                chklManufacturersSelection.Items.Clear();
                ManufacturerCollection manufacturers = new ManufacturerCollection(Core, "Manufacturers");
                for (int i = 0; i < manufacturers.Count; i++)
                    chklManufacturersSelection.Items.Add(manufacturers[i]);

                // ShowRanges(null) rebuilds the grid and selects the first range, if there is one.
                ShowSetting();
                ShowRanges(null);

                // Infrastructure and TagGroupID must be set before LoadTags reads the group's
                // tags.
                tagGroupControl1.Infrastructure = InstanceInfo.Infrastructure;
                tagGroupControl1.TagGroupID = TextsGroupID;
                tagGroupControl1.LoadTags();
                textGroupControl1.TextGroupID = TextsGroupID;
            }
            finally
            {
                // Restored in finally so a failed load does not leave every handler muted; the
                // flag reset and UpdateGui below run only after a successful load.
                _loading = false;
            }
            // Freshly read data starts unchanged, which leaves Save disabled after UpdateGui.
            _dataChanged = false;
            UpdateGui();
        }

        /// <summary>
        /// Saves the settings, the ranges with their products (removed ones are deleted) and the
        /// texts.
        /// </summary>
        private void SaveData()
        {
            // Commits a cell still being edited, so its typed value is in the row before the rows
            // are read.
            dgRanges.EndEdit();
            // Each row's check box and price are copied into its range once more before saving, so
            // values still sitting in the grid are not lost.
            foreach (DataGridViewRow row in dgRanges.Rows)
                ApplyRangeRow(row);
            // The Settings tab lives only in its controls until this call copies it into _setting.
            ReadSetting();
            _setting.Save(Core);
            _ranges.SaveCollection();
            textGroupControl1.Save();
            // Cleared after all three saves so UpdateGui disables Save again.
            _dataChanged = false;
            UpdateGui();
        }

        /// <summary>
        /// Copies _setting into the Settings tab; it must stay the exact reverse of ReadSetting, or
        /// a load and save would change the stored values.
        /// </summary>
        private void ShowSetting()
        {
            chkModuleEnabled.Checked = _setting.Enabled;
            RadioButton ranges;
            // Five radio buttons come from EnableGiftFromPreviousRange and ShowNextRanges:
            // previous off gives current only (next DISABLED) or current and next (any other next
            // mode); previous on gives all ranges when CanShowAllRanges is true, else all previous
            // and one next for ONE, else current and previous.
            if (!_setting.EnableGiftFromPreviousRange)
                ranges = _setting.ShowNextRanges == EnumShowRangesMode.DISABLED ? rbShowOnlyCurrentRange : rbShowOnlyCurrentAndNext;
            else if (_setting.CanShowAllRanges())
                ranges = rbShowAllRanges;
            else
                ranges = _setting.ShowNextRanges == EnumShowRangesMode.ONE ? rbShowAllPrevAndOnNext : rbShowCurrentAndPreviousRanges;
            // The handlers this raises call SetChanged, which ignores them while _loading is true.
            ranges.Checked = true;
            chkUnionPrevAndCurrent.Checked = _setting.UnionCurrentAndPrevRanges;

            chkOnlyForMarkedProducts.Checked = _setting.OnlyForMarkedProducts;
            // The stored sign is matched to Signs ignoring case; an unknown or empty value gives
            // null and leaves the combo with nothing selected.
            cbEnablingSign.SelectedItem = Signs.FirstOrDefault(sign => string.Equals(sign, _setting.EnablingSign, StringComparison.OrdinalIgnoreCase));
            chkDisableForMarkedProducts.Checked = _setting.DisableForMarkedProducts;
            // Several-valued settings are joined strings: "SIGN1;SIGN3" splits into two keys, and
            // CheckItems checks the matching items and refreshes the label beside the list.
            CheckItems(chklDisablingSigns, lblDisablingSigns, SplitList(_setting.DisablingSign));
            chkDisableForProductsWithDiscount.Checked = _setting.DisableForProductsWithDiscount;
            numMaxProductDiscount.Value = (decimal)_setting.MaxProductDiscount;
            chkProductsWithSignNotInLimit.Checked = _setting.ProductsWithSignNotInLimit;
            CheckItems(chklProductSignsNotInLimit, lblProductSignsNotInLimit, SplitList(_setting.ProductSignNotInLimit));
            chkProductsWithDiscountNotInLimit.Checked = _setting.ProductsWithDiscountNotInLimit;
            numMaxProductDiscountForLimit.Value = (decimal)_setting.MaxProductDiscountForLimit;
            // Manufacturers are kept as an array of IDs rather than a joined string; a null array
            // checks nothing.
            CheckItems(chklManufacturersSelection, lblManufacturersSelection, _setting.OnlyForManufacturers ?? new string[0]);

            chkDisableForDealers.Checked = _setting.DisableForDealers;
            chkDisableForCustomersWithDiscount.Checked = _setting.DisableForCustomersWithDiscount;
            numMaxPersonalDiscount.Value = (decimal)_setting.MaxPersonalDiscount;
            chkDisableForAccountGroups.Checked = _setting.DisableForAccountGroups;
            // Account groups are matched by ID, the key ItemKey gives them.
            CheckItems(chklAccountGroups, lblGroupNames, SplitList(_setting.ExcludedAccountGroups));
        }

        /// <summary>
        /// Copies the Settings tab into _setting; SaveData calls it just before _setting.Save.
        /// </summary>
        private void ReadSetting()
        {
            _setting.Enabled = chkModuleEnabled.Checked;
            // Previous ranges are allowed for every radio button except the two current-only ones;
            // for example rbShowAllPrevAndOnNext gives true, ShowPrevRanges ALL and ShowNextRanges
            // ONE.
            _setting.EnableGiftFromPreviousRange = !rbShowOnlyCurrentRange.Checked && !rbShowOnlyCurrentAndNext.Checked;
            // ShowPrevRanges follows only EnableGiftFromPreviousRange: ALL when it is on, DISABLED
            // when it is off.
            _setting.ShowPrevRanges = _setting.EnableGiftFromPreviousRange ? EnumShowRangesMode.ALL : EnumShowRangesMode.DISABLED;
            if (rbShowAllRanges.Checked)
                _setting.ShowNextRanges = EnumShowRangesMode.ALL;
            else if (rbShowOnlyCurrentAndNext.Checked || rbShowAllPrevAndOnNext.Checked)
                _setting.ShowNextRanges = EnumShowRangesMode.ONE;
            else
                _setting.ShowNextRanges = EnumShowRangesMode.DISABLED;
            _setting.UnionCurrentAndPrevRanges = chkUnionPrevAndCurrent.Checked;

            _setting.OnlyForMarkedProducts = chkOnlyForMarkedProducts.Checked;
            // No selected sign is stored as an empty string.
            _setting.EnablingSign = (string)cbEnablingSign.SelectedItem ?? string.Empty;
            _setting.DisableForMarkedProducts = chkDisableForMarkedProducts.Checked;
            // Checked keys are joined in list order: SIGN2 and SIGN5 checked give "SIGN2;SIGN5",
            // none checked gives an empty string.
            _setting.DisablingSign = string.Join(ListSeparator.ToString(), CheckedKeys(chklDisablingSigns));
            _setting.DisableForProductsWithDiscount = chkDisableForProductsWithDiscount.Checked;
            // The stored discount limits are doubles; the controls hold decimals, hence the casts
            // here and in ShowSetting.
            _setting.MaxProductDiscount = (double)numMaxProductDiscount.Value;
            _setting.ProductsWithSignNotInLimit = chkProductsWithSignNotInLimit.Checked;
            _setting.ProductSignNotInLimit = string.Join(ListSeparator.ToString(), CheckedKeys(chklProductSignsNotInLimit));
            _setting.ProductsWithDiscountNotInLimit = chkProductsWithDiscountNotInLimit.Checked;
            _setting.MaxProductDiscountForLimit = (double)numMaxProductDiscountForLimit.Value;
            // Manufacturer IDs are stored as an array, in the list's order.
            _setting.OnlyForManufacturers = CheckedKeys(chklManufacturersSelection).ToArray();

            _setting.DisableForDealers = chkDisableForDealers.Checked;
            _setting.DisableForCustomersWithDiscount = chkDisableForCustomersWithDiscount.Checked;
            _setting.MaxPersonalDiscount = (double)numMaxPersonalDiscount.Value;
            _setting.DisableForAccountGroups = chkDisableForAccountGroups.Checked;
            // Excluded account groups are stored as their IDs joined with the separator.
            _setting.ExcludedAccountGroups = string.Join(ListSeparator.ToString(), CheckedKeys(chklAccountGroups));
        }

        #endregion

        #region Ranges and their gifts

        /// <summary>
        /// One row per range, by its price: whether it is on, its price and the next range's price;
        /// the row of select (else the first) is selected.
        /// </summary>
        private void ShowRanges(OrderGiftRange select)
        {
            // Saves the caller's _loading and restores it in finally, so the flag stays true
            // inside LoadData and returns to false after a call from a handler.
            bool loading = _loading;
            _loading = true;
            try
            {
                // The grid is always rebuilt from _ranges, so edits must already be in the range
                // objects before this runs.
                dgRanges.Rows.Clear();
                List<OrderGiftRange> ranges = new List<OrderGiftRange>();
                for (int i = 0; i < _ranges.Count; i++)
                    ranges.Add(_ranges[i]);
                // Sorted by minimum order price for display only; _ranges keeps its own order.
                // OrderBy is stable, so equal prices keep their collection order.
                ranges = ranges.OrderBy(range => range.MinOrderPriceWithVat).ToList();
                for (int i = 0; i < ranges.Count; i++)
                {
                    // The second price column is the next range's price, empty for the last:
                    // ranges 0, 1000 and 2500 show as 0–1000, 1000–2500 and 2500–(empty).
                    int index = dgRanges.Rows.Add(ranges[i].Enabled, FormatPrice(ranges[i].MinOrderPriceWithVat),
                        i + 1 < ranges.Count ? FormatPrice(ranges[i + 1].MinOrderPriceWithVat) : string.Empty);
                    dgRanges.Rows[index].Tag = ranges[i];
                    // Setting CurrentCell selects the row of the given range, or the first row
                    // when none is given.
                    if (ranges[i] == select || (select == null && i == 0))
                        dgRanges.CurrentCell = dgRanges.Rows[index].Cells[colOrderPriceFrom.Index];
                }
            }
            finally
            {
                _loading = loading;
            }
            // Runs after _loading is restored; the grid's SelectionChanged during the rebuild was
            // ignored, so this call shows the selected range's gifts.
            ShowRange(CurrentRange);
        }

        /// <summary>
        /// The range's gifts: its products chosen by hand, or the rules that choose them.
        /// </summary>
        private void ShowRange(OrderGiftRange range)
        {
            bool loading = _loading;
            _loading = true;
            try
            {
                // Cleared even when range is null, so no selected range shows no products.
                dgProducts.Rows.Clear();
                if (range != null)
                {
                    cbSelectionType.SelectedItem = range.SelectionType;
                    numAutoMinPrice.Value = range.MinProductPriceWithVat;
                    numAutoMaxPrice.Value = range.MaxProductPriceWithVat;
                    // Name maps to ByName whatever IsDesc says; Price maps to ByPriceDesc or
                    // ByPriceAsc by IsDesc; any other value clears the selection.
                    if (range.Ordering == OrderingByName)
                        cbAutoOrdering.SelectedItem = ByName;
                    else if (range.Ordering == OrderingByPrice)
                        cbAutoOrdering.SelectedItem = range.IsDesc ? ByPriceDesc : ByPriceAsc;
                    else
                        cbAutoOrdering.SelectedIndex = -1;
                    chkAutoRandom.Checked = range.Random;
                    chkAutoIncludeHidden.Checked = range.IncludeHidden;
                    chkAutoIncludeForbidden.Checked = range.IncludeForbidden;
                    // A MaxCount equal to int.MinValue is skipped, so the count control is not set
                    // from it.
                    if (range.MaxCount != int.MinValue)
                        numAutoProductsCount.Value = range.MaxCount;
                    // A range without a level shows an empty category.
                    leCategory.Text = range.Level == null ? string.Empty : range.Level.Name;
                    for (int i = 0; i < range.GiftProducts.Count; i++)
                        AddProductRow(range.GiftProducts[i]);
                }
            }
            finally
            {
                _loading = loading;
            }
            // Swaps the manual and automatic panels to the range's selection type.
            UpdateGui();
        }

        /// <summary>
        /// Takes the row's check box and price into its range.
        /// </summary>
        /// <returns>whether the price changed (the rows are then to be sorted again)</returns>
        private bool ApplyRangeRow(DataGridViewRow row)
        {
            OrderGiftRange range = (OrderGiftRange)row.Tag;
            // A null cell value counts as unchecked.
            bool enabled = Convert.ToBoolean(row.Cells[colEnabled.Index].Value ?? false);
            if (range.Enabled != enabled)
            {
                range.Enabled = enabled;
                SetChanged();
            }
            double price;
            // An unparsable price is ignored and the range keeps its price; only a changed price
            // returns true, since only the price moves the row: Enabled switched alone returns
            // false.
            if (TryParsePrice(row.Cells[colOrderPriceFrom.Index].Value, out price) && price != range.MinOrderPriceWithVat)
            {
                range.MinOrderPriceWithVat = price;
                SetChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A new range (its gifts chosen by hand), on; it is selected.
        /// </summary>
        private void AddRange(double minOrderPriceWithVat)
        {
            // Added to _ranges, then ShowRanges rebuilds the grid and selects the new range's row.
            OrderGiftRange range = new OrderGiftRange(Core);
            range.Enabled = true;
            range.MinOrderPriceWithVat = minOrderPriceWithVat;
            _ranges.Add(range);
            ShowRanges(range);
            SetChanged();
        }

        private void AddProductRow(OrderGiftProduct giftProduct)
        {
            Product product = giftProduct.Product;
            int index = dgProducts.Rows.Add(product.CatalogueNumber, product.Name, ProductPrice(product));
            // The Tag holds the OrderGiftProduct, so removing a row can remove that gift from the
            // range.
            dgProducts.Rows[index].Tag = giftProduct;
        }

        /// <summary>
        /// Adds the product to the selected range's gifts, unless it is among them already.
        /// </summary>
        private void AddGiftProduct(Product product)
        {
            OrderGiftRange range = CurrentRange;
            // A count unchanged by AddGiftProduct is taken as a duplicate: no row is added and
            // nothing is marked changed.
            int count = range.GiftProducts.Count;
            OrderGiftProduct giftProduct = range.AddGiftProduct(product);
            if (range.GiftProducts.Count == count)
                return;
            // The new gift's Ordering is its position: with three gifts already present it gets 3.
            giftProduct.Ordering = count;
            AddProductRow(giftProduct);
            SetChanged();
        }

        /// <summary>
        /// The rows of the selected cells of the products.
        /// </summary>
        private List<DataGridViewRow> SelectedProductRows()
        {
            // Distinct collapses several selected cells of one row to that row, so each row is
            // handled once.
            return dgProducts.SelectedCells.Cast<DataGridViewCell>().Select(cell => cell.OwningRow).Distinct().ToList();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The product's end price with VAT in the active currency, as the product editor reads it:
        /// its price in its own end price list, else in the shop profile's default price list.
        /// </summary>
        private string ProductPrice(Product product)
        {
            // Looks up the base price in the active currency in the product's end-price list; no
            // price found shows an empty cell.
            Price price = ((ProductPriceCollection)product.Prices).FindBasePrice(Core.PriceModule.ActiveCurrency.IDCurrency, product.GetPriceListWithEndPrices());
            return price == null ? string.Empty : FormatPrice(price.ValueWithVat);
        }

        private string FormatPrice(double price)
        {
            // int.MinValue is shown as an empty string; otherwise two decimals with grouping in
            // the current culture, e.g. 1234.5 gives "1,234.50" under en-US.
            return price == int.MinValue ? string.Empty : price.ToString("#,##0.00", CultureInfo.CurrentCulture);
        }

        private static bool TryParsePrice(object value, out double price)
        {
            // The value is turned into text and parsed with NumberStyles.Number in the current
            // culture: "1,234.50" under en-US gives 1234.5, and a null cell gives an empty string,
            // which fails.
            return double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Number, CultureInfo.CurrentCulture, out price);
        }

        private static string[] SplitList(string value)
        {
            // Null or empty gives no keys; otherwise the value is split on the separator without
            // trimming, so "SIGN1;SIGN3" gives two keys.
            return string.IsNullOrEmpty(value) ? new string[0] : value.Split(ListSeparator);
        }

        /// <summary>
        /// The key a setting keeps for an item of a list: a sign's name, a manufacturer's or an
        /// account group's ID.
        /// </summary>
        private static string ItemKey(object item)
        {
            // IDs are formatted with the invariant culture, so they match the stored strings
            // whatever the UI culture.
            if (item is Manufacturer)
                return ((Manufacturer)item).IDManufacturer.ToString(CultureInfo.InvariantCulture);
            if (item is AccountGroup)
                return ((AccountGroup)item).IDAccountGroup.ToString(CultureInfo.InvariantCulture);
            // Any other item is taken as a sign name, the only strings the lists hold.
            return (string)item;
        }

        /// <summary>
        /// The text of an item of a list: a sign's text (its name when the language has none), a
        /// manufacturer's or an account group's name.
        /// </summary>
        private string ItemText(object item)
        {
            if (item is Manufacturer)
                return ((Manufacturer)item).Name;
            if (item is AccountGroup)
                return ((AccountGroup)item).Name;
            // Looks up, for example, "Gifts.Sign.SIGN1" through getText; no text falls back to the
            // sign name.
            string text = getText("Sign." + item);
            return string.IsNullOrEmpty(text) ? (string)item : text;
        }

        private static List<string> CheckedKeys(CheckedListBox list)
        {
            // Keys come in the list's order of checked items.
            return list.CheckedItems.Cast<object>().Select(ItemKey).ToList();
        }

        private void CheckItems(CheckedListBox list, Label label, IEnumerable<string> keys)
        {
            // Keys are compared ignoring case; stored keys with no matching item are dropped.
            // SetItemChecked raises ItemCheck, whose handlers call SetChanged, which does nothing
            // while loading.
            HashSet<string> checkedKeys = new HashSet<string>(keys, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < list.Items.Count; i++)
                list.SetItemChecked(i, checkedKeys.Contains(ItemKey(list.Items[i])));
            // A null change reads every item's current check state.
            ShowCheckedItems(list, label, null);
        }

        /// <summary>
        /// The label beside a drop-down list shows the texts of its checked items (change: the
        /// check being made).
        /// </summary>
        private void ShowCheckedItems(CheckedListBox list, Label label, ItemCheckEventArgs change)
        {
            List<string> texts = new List<string>();
            for (int i = 0; i < list.Items.Count; i++)
            {
                // During ItemCheck the list still holds the old state, so the changing item uses
                // NewValue: checking item 2 counts it although GetItemChecked(2) is still false.
                bool isChecked = change != null && change.Index == i ? change.NewValue == CheckState.Checked : list.GetItemChecked(i);
                if (isChecked)
                    texts.Add(ItemText(list.Items[i]));
            }
            // A dash stands for no checked item.
            label.Text = texts.Count == 0 ? "—" : string.Join(", ", texts);
        }

        private void ToggleDropDown(CheckedListBox list)
        {
            // Each checked list acts as a drop-down: its button toggles it visible, and
            // BringToFront draws it over neighbouring controls.
            list.Visible = !list.Visible;
            if (list.Visible)
            {
                list.BringToFront();
                list.Focus();
            }
        }

        private void SetChanged()
        {
            // Changes made while loading are not edits; SetChanged enables Save directly, without
            // a full UpdateGui.
            if (_loading)
                return;
            _dataChanged = true;
            btnSaveChanges.Enabled = true;
        }

        /// <summary>
        /// What can be done with the selected range and the conditions switched on.
        /// </summary>
        private void UpdateGui()
        {
            OrderGiftRange range = CurrentRange;
            // No range counts as manual, so the empty manual panel is shown rather than the rule
            // fields.
            bool manual = range == null || range.SelectionType == OrderGiftRange.EnumOrderGiftSelection.ENUMERATED;
            cbSelectionType.Enabled = range != null;
            panel2.Enabled = range != null;
            pnlManualSelection.Visible = manual;
            pnlAutoSelection.Visible = !manual;
            tsBtnInsertRange.Enabled = range != null;
            tsBtnDeleteRange.Enabled = range != null;
            // Delete product is enabled only while at least one product cell is selected.
            tsBtnDeleteProduct.Enabled = SelectedProductRows().Count > 0;

            // The union option is enabled only when previous ranges give gifts, the same test
            // ReadSetting uses for EnableGiftFromPreviousRange.
            chkUnionPrevAndCurrent.Enabled = !rbShowOnlyCurrentRange.Checked && !rbShowOnlyCurrentAndNext.Checked;
            cbEnablingSign.Enabled = chkOnlyForMarkedProducts.Checked;
            // Each condition's value control is enabled only while its check box is on;
            // ReadSetting still stores the values of disabled controls.
            lblDisablingSigns.Enabled = btnDropDownDisablingSigns.Enabled = chkDisableForMarkedProducts.Checked;
            lblProductSignsNotInLimit.Enabled = btnDropDownFlagsNotInLimit.Enabled = chkProductsWithSignNotInLimit.Checked;
            numMaxProductDiscount.Enabled = chkDisableForProductsWithDiscount.Checked;
            numMaxProductDiscountForLimit.Enabled = chkProductsWithDiscountNotInLimit.Checked;
            numMaxPersonalDiscount.Enabled = chkDisableForCustomersWithDiscount.Checked;
            // Save follows _dataChanged, so it stays disabled after load and save.
            btnSaveChanges.Enabled = _dataChanged;
        }

        /// <summary>
        /// The module's text of the key (the language manager's key texts).
        /// </summary>
        private string getText(string key)
        {
            // Every text of the module is looked up under the "Gifts." prefix; callers treat a
            // null or empty result as no text and keep their own.
            return InstanceInfo.Infrastructure.LanguageManager.GetString("Gifts." + key);
        }

        #endregion

        #region Event handlers

        private void btnSaveChanges_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        private void chkModuleEnabled_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void tsBtnAddRange_Click(object sender, EventArgs e)
        {
            // The new range takes the highest existing minimum price, or 0 with no ranges: prices
            // 0, 1000 and 2500 give 2500.
            double price = 0;
            for (int i = 0; i < _ranges.Count; i++)
                price = Math.Max(price, _ranges[i].MinOrderPriceWithVat);
            AddRange(price);
        }

        /// <summary>
        /// A new range below the selected one (with the price of the range before it).
        /// </summary>
        private void tsBtnInsertRange_Click(object sender, EventArgs e)
        {
            // With no current row the index is 0, which gives price 0.
            int index = dgRanges.CurrentRow == null ? 0 : dgRanges.CurrentRow.Index;
            // The new range takes the price of the row above the selected one: rows 0, 1000 and
            // 2500 with 2500 selected give 1000.
            AddRange(index > 0 ? ((OrderGiftRange)dgRanges.Rows[index - 1].Tag).MinOrderPriceWithVat : 0);
        }

        private void tsBtnDeleteRange_Click(object sender, EventArgs e)
        {
            OrderGiftRange range = CurrentRange;
            if (range == null)
                return;
            // Removed from the collection, which SaveData then saves; ShowRanges(null) selects the
            // first remaining range.
            _ranges.Remove(range);
            ShowRanges(null);
            SetChanged();
        }

        private void dgRanges_SelectionChanged(object sender, EventArgs e)
        {
            // Ignored while rows are being rebuilt; ShowRanges then shows the current range
            // itself.
            if (!_loading)
                ShowRange(CurrentRange);
        }

        private void dgRanges_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            double price;
            // Cancelling keeps the user in the price cell until it holds a number the current
            // culture parses.
            if (!_loading && e.ColumnIndex == colOrderPriceFrom.Index && !TryParsePrice(e.FormattedValue, out price))
                e.Cancel = true;
        }

        /// <summary>
        /// A changed price sorts the ranges again (once the grid has finished leaving the cell).
        /// </summary>
        private void dgRanges_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is not a data row, so nothing is applied.
            if (_loading || e.RowIndex < 0)
                return;
            OrderGiftRange range = (OrderGiftRange)dgRanges.Rows[e.RowIndex].Tag;
            // The grid does not allow its rows to be cleared while it is still moving the current
            // cell, so the rebuild is posted to run after this event, selecting the range then
            // current, else the edited one.
            if (ApplyRangeRow(dgRanges.Rows[e.RowIndex]))
                BeginInvoke(new Action(() => ShowRanges(CurrentRange ?? range)));
        }

        /// <summary>
        /// Only a number can be typed into the price.
        /// </summary>
        private void dgRanges_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through digits, control keys such as backspace, whitespace and the culture's
            // decimal separator; any other typed character, a minus sign included, is dropped.
            if (dgRanges.CurrentCell != null && dgRanges.CurrentCell.ColumnIndex == colOrderPriceFrom.Index
                && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && !char.IsWhiteSpace(e.KeyChar)
                && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.IndexOf(e.KeyChar) < 0)
                e.Handled = true;
        }

        private void cbSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            // The selected enum is stored on the range, and UpdateGui then swaps the manual and
            // automatic panels.
            CurrentRange.SelectionType = (OrderGiftRange.EnumOrderGiftSelection)cbSelectionType.SelectedItem;
            SetChanged();
            UpdateGui();
        }

        private void cbSelectionType_Format(object sender, ListControlConvertEventArgs e)
        {
            // Reads, for example, "Gifts.EnumOrderGiftSelection.ENUMERATED"; with no text the
            // enum's own name stays.
            string text = getText("EnumOrderGiftSelection." + e.ListItem);
            if (!string.IsNullOrEmpty(text))
                e.Value = text;
        }

        /// <summary>
        /// Adds the products picked in the products module's selection list (several at once).
        /// </summary>
        private void tsBtnAddProduct_Click(object sender, EventArgs e)
        {
            if (CurrentRange == null)
                return;
            // Opens the products codebook for multiple selection starting at the level root; only
            // Product objects from the result are added.
            List<BaseBusinessObject> selection = CodebookHelper.ShowCodebookForSelection(true, new ProductsCodebookForSelection(), InstanceInfo.Infrastructure,
                InstanceInfo.Infrastructure.InterModuleMethodInvoker, new CodebookParameter("SourceLevel", Core.GetLevelRoot()));
            foreach (Product product in selection.OfType<Product>())
                AddGiftProduct(product);
        }

        private void tsBtnDeleteProduct_Click(object sender, EventArgs e)
        {
            // The selected rows are collected before the loop, so removing rows does not disturb
            // the iteration; each gift leaves both the range and the grid.
            foreach (DataGridViewRow row in SelectedProductRows())
            {
                CurrentRange.GiftProducts.Remove((OrderGiftProduct)row.Tag);
                dgProducts.Rows.Remove(row);
            }
            SetChanged();
        }

        private void dgProducts_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The gift is removed from the range before the grid drops a row deleted by the Delete
            // key; UserDeletedRow then marks the change.
            CurrentRange.GiftProducts.Remove((OrderGiftProduct)e.Row.Tag);
        }

        private void dgProducts_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            SetChanged();
        }

        private void dgProducts_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Rows.Clear in ShowRange also raises this event; it is ignored while loading.
            if (!_loading)
                UpdateGui();
        }

        private void dgProducts_SelectionChanged(object sender, EventArgs e)
        {
            if (!_loading)
                UpdateGui();
        }

        private void numAutoMinPrice_OnValueChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            CurrentRange.MinProductPriceWithVat = numAutoMinPrice.Value;
            SetChanged();
        }

        /// <summary>
        /// Typing into the price already counts as a change (its value is taken when it is left).
        /// </summary>
        private void numAutoMinPrice_TextChanged(object sender, EventArgs e)
        {
            // Typing marks the data changed before the control commits its value.
            SetChanged();
        }

        private void numAutoMaxPrice_OnValueChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            CurrentRange.MaxProductPriceWithVat = numAutoMaxPrice.Value;
            SetChanged();
        }

        private void cbAutoOrdering_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            // Any item other than ByName stores Price, and IsDesc is true only for ByPriceDesc; no
            // selection stores Price ascending.
            string item = (string)cbAutoOrdering.SelectedItem;
            CurrentRange.Ordering = item == ByName ? OrderingByName : OrderingByPrice;
            CurrentRange.IsDesc = item == ByPriceDesc;
            SetChanged();
        }

        private void chkAutoRandom_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            CurrentRange.Random = chkAutoRandom.Checked;
            SetChanged();
        }

        private void chkAutoIncludeHidden_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            CurrentRange.IncludeHidden = chkAutoIncludeHidden.Checked;
            SetChanged();
        }

        private void chkAutoIncludeForbidden_CheckedChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            CurrentRange.IncludeForbidden = chkAutoIncludeForbidden.Checked;
            SetChanged();
        }

        private void numAutoProductsCount_ValueChanged(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            // The decimal value is truncated to an int for MaxCount.
            CurrentRange.MaxCount = (int)numAutoProductsCount.Value;
            SetChanged();
        }

        /// <summary>
        /// The level (category) the range's gifts are chosen from, picked in the catalogue's tree.
        /// </summary>
        private void btnSelectLevel_Click(object sender, EventArgs e)
        {
            OrderGiftRange range = CurrentRange;
            if (range == null)
                return;
            // The picker dialog is built in code; using disposes the form and, with it, the tree
            // and button it contains.
            using (Form dialog = new Form())
            {
                AVCategoryTreeView tree = new AVCategoryTreeView { Infrastructure = InstanceInfo.Infrastructure, Dock = DockStyle.Fill, HideSelection = false };
                Button ok = new Button { Text = btnSelectLevel.Text, DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Text = leCategory.LabelText;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ClientSize = new Size(320, 420);
                dialog.Controls.Add(tree);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                // The tree is loaded before SelectLevel so the range's level can be found and
                // highlighted.
                tree.LoadTree();
                tree.SelectLevel(range.Level, false);
                // Cancelling, closing or confirming with no level selected leaves the range
                // unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK || tree.GetSelectedLevel() == null)
                    return;
                range.Level = tree.GetSelectedLevel();
                leCategory.Text = range.Level.Name;
                SetChanged();
            }
        }

        private void leCategory_Cleared(object sender, EventArgs e)
        {
            if (_loading || CurrentRange == null)
                return;
            // Clearing the category removes the range's level.
            CurrentRange.Level = null;
            SetChanged();
        }

        private void rbShowOnlyCurrentRange_CheckedChanged(object sender, EventArgs e)
        {
            // Radio buttons also raise CheckedChanged when unchecked; UpdateGui refreshes the
            // union option either way.
            SetChanged();
            UpdateGui();
        }

        private void rbShowCurrentAndPreviousRanges_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
            UpdateGui();
        }

        private void rbShowAllRanges_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
            UpdateGui();
        }

        private void chkUnionPrevAndCurrent_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void chkOnlyForMarkedProducts_CheckedChanged(object sender, EventArgs e)
        {
            // UpdateGui enables or disables the condition's value control with its check box.
            SetChanged();
            UpdateGui();
        }

        private void cbEnablingSign_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void cbComboSign_Format(object sender, ListControlConvertEventArgs e)
        {
            // Signs are shown by their texts while the items stay the sign names ItemKey stores.
            e.Value = ItemText(e.ListItem);
        }

        private void chkDisableForMarkedProducts_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
            UpdateGui();
        }

        private void dbDisablingSign_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void chkDisableForProductsWithDiscount_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
            UpdateGui();
        }

        private void numMaxProductDiscount_ValueChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void chkDisableForDealers_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
        }

        private void chkDisableForCustomersWithDiscount_CheckedChanged(object sender, EventArgs e)
        {
            SetChanged();
            UpdateGui();
        }

        private void btnDropDownDisablingSigns_Click(object sender, EventArgs e)
        {
            // Shows or hides the list; its checks are kept while it is hidden.
            ToggleDropDown(chklDisablingSigns);
        }

        private void btnDropDownCustomersSelection_Click(object sender, EventArgs e)
        {
            // Toggles the manufacturers list.
            ToggleDropDown(chklManufacturersSelection);
        }

        private void btnDropDownFlagsNotInLimit_Click(object sender, EventArgs e)
        {
            ToggleDropDown(chklProductSignsNotInLimit);
        }

        private void btnDropDownGroups_Click(object sender, EventArgs e)
        {
            ToggleDropDown(chklAccountGroups);
        }

        private void chklDisablingSigns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Passes e because the list has not applied the new state yet when ItemCheck runs.
            ShowCheckedItems(chklDisablingSigns, lblDisablingSigns, e);
            SetChanged();
        }

        private void chklProductSignsNotInLimit_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ShowCheckedItems(chklProductSignsNotInLimit, lblProductSignsNotInLimit, e);
            SetChanged();
        }

        private void chklProductSignsNotInLimit_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ItemText(e.ListItem);
        }

        private void chklManufacturersSelection_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ShowCheckedItems(chklManufacturersSelection, lblManufacturersSelection, e);
            SetChanged();
        }

        private void chklManufacturersSelection_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ItemText(e.ListItem);
        }

        private void chklAccountGroups_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ShowCheckedItems(chklAccountGroups, lblGroupNames, e);
            SetChanged();
        }

        private void chklAccountGroups_Format(object sender, ListControlConvertEventArgs e)
        {
            e.Value = ItemText(e.ListItem);
        }

        private void textGroupControl1_DataChangedEvent(object sender, EventArgs e)
        {
            // Text edits are only marked here; SaveData saves them through textGroupControl1.Save.
            SetChanged();
        }

        /// <summary>
        /// The tag group's values are saved as they change (AutoSave): nothing is left for Save.
        /// </summary>
        private void tagGroupControl1_OnValueChanged(object sender, EventArgs e)
        {
        }

        #endregion

        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel avGradientPanel1;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.CheckBox chkModuleEnabled;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpGifts;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Each row keeps its OrderGiftRange in Tag, set by ShowRanges.
        /// </summary>
        private System.Windows.Forms.DataGridView dgRanges;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderPriceFrom;
        /// <summary>
        /// Display only: ApplyRangeRow never reads this column back.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colOrderPriceTo;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton tsBtnInsertRange;
        private System.Windows.Forms.ToolStripButton tsBtnAddRange;
        private System.Windows.Forms.ToolStripButton tsBtnDeleteRange;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlLeftTitle;
        private System.Windows.Forms.Label lblRangesTitle;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Exactly one of the automatic and manual panels is visible, chosen by UpdateGui from the
        /// range's selection type.
        /// </summary>
        private System.Windows.Forms.Panel pnlAutoSelection;
        private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit numAutoMinPrice;
        private Quaretix.InShop.Designer.GUI.Components.CurrencyEdit numAutoMaxPrice;
        private System.Windows.Forms.ComboBox cbAutoOrdering;
        private System.Windows.Forms.Label lblAutoOrdering;
        private System.Windows.Forms.CheckBox chkAutoRandom;
        private System.Windows.Forms.Label lblAutoDescription;
        private System.Windows.Forms.CheckBox chkAutoIncludeForbidden;
        private System.Windows.Forms.CheckBox chkAutoIncludeHidden;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpAutoIncludeSigns;
        private System.Windows.Forms.PictureBox pictureBox2;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpAutoOtherOptions;
        private System.Windows.Forms.PictureBox pictureBox3;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpPriceLimits;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblAutoMaxCount;
        private System.Windows.Forms.Label lblAutoLevelMinPrice;
        private System.Windows.Forms.Label lblAutoLevelMaxPrice;
        private System.Windows.Forms.Label label1;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numAutoProductsCount;
        private System.Windows.Forms.Button btnSelectLevel;
        private Quaretix.InShop.Designer.GUI.Components.AVLabeledEdit leCategory;
        private System.Windows.Forms.Panel pnlManualSelection;
        /// <summary>
        /// Each row keeps its OrderGiftProduct in Tag, set by AddProductRow.
        /// </summary>
        private System.Windows.Forms.DataGridView dgProducts;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCatalogueNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProductName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colProductPriceWithVat;
        private System.Windows.Forms.ToolStrip toolStrip3;
        private System.Windows.Forms.ToolStripButton tsBtnAddProduct;
        private System.Windows.Forms.ToolStripButton tsBtnDeleteProduct;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel pnlRightTitle;
        private System.Windows.Forms.ComboBox cbSelectionType;
        private System.Windows.Forms.Label lblGiftsTitle;
        private System.Windows.Forms.TabPage tpSetting;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gbGeneral;
        private System.Windows.Forms.CheckBox chkUnionPrevAndCurrent;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpGeneralTitle;
        private System.Windows.Forms.PictureBox hlpName;
        private System.Windows.Forms.Label lblShowGiftsFromRanges;
        private System.Windows.Forms.RadioButton rbShowAllPrevAndOnNext;
        private System.Windows.Forms.RadioButton rbShowOnlyCurrentAndNext;
        private System.Windows.Forms.RadioButton rbShowCurrentAndPreviousRanges;
        private System.Windows.Forms.RadioButton rbShowAllRanges;
        private System.Windows.Forms.RadioButton rbShowOnlyCurrentRange;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gbLimitations;
        private System.Windows.Forms.Label lblOnlyForManufacturers;
        private Quaretix.InShop.Designer.GUI.Components.UnderlineLabel underlineLabel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numMaxProductDiscountForLimit;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numMaxProductDiscount;
        private System.Windows.Forms.CheckBox chkProductsWithDiscountNotInLimit;
        private System.Windows.Forms.CheckBox chkDisableForProductsWithDiscount;
        private System.Windows.Forms.Label label2;
        private Quaretix.InShop.Designer.GUI.Components.PKNumericUpDown numMaxPersonalDiscount;
        private System.Windows.Forms.CheckBox chkDisableForCustomersWithDiscount;
        /// <summary>
        /// Hidden until its drop-down button toggles it; lblGroupNames shows the names of the
        /// checked groups.
        /// </summary>
        private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chklAccountGroups;
        private System.Windows.Forms.Button btnDropDownDisablingSigns;
        private System.Windows.Forms.Button btnDropDownManufacturersSelection;
        private System.Windows.Forms.Button btnDropDownFlagsNotInLimit;
        private System.Windows.Forms.Button btnDropDownGroups;
        private System.Windows.Forms.Label lblDisablingSigns;
        private System.Windows.Forms.Label lblManufacturersSelection;
        private System.Windows.Forms.Label lblProductSignsNotInLimit;
        private System.Windows.Forms.Label lblGroupNames;
        private System.Windows.Forms.ComboBox cbEnablingSign;
        private System.Windows.Forms.CheckBox chkDisableForAccountGroups;
        private System.Windows.Forms.CheckBox chkDisableForDealers;
        private System.Windows.Forms.CheckBox chkProductsWithSignNotInLimit;
        private System.Windows.Forms.CheckBox chkDisableForMarkedProducts;
        private System.Windows.Forms.CheckBox chkOnlyForMarkedProducts;
        private System.Windows.Forms.Label lblCustomerConditionsSubtitle;
        private System.Windows.Forms.Label lblExcludedGoodsSubtitle;
        private System.Windows.Forms.Label lblCartConditionsSubtitle;
        private Quaretix.InShop.Designer.GUI.Components.AVGradientPanel gpLimitationsTitle;
        private System.Windows.Forms.PictureBox hlpRegParams;
        private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chklManufacturersSelection;
        private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chklProductSignsNotInLimit;
        private System.Windows.Forms.ComboBox cbDisablingSign;
        private Quaretix.InShop.Designer.GUI.Components.AVCheckedListBox chklDisablingSigns;
        private System.Windows.Forms.ComboBox cbProductSignNotInLimit;
        private System.Windows.Forms.TabPage tpTexts;
        private Quaretix.InShop.Designer.Modules.LayoutModule.TextGroupControl textGroupControl1;
        /// <summary>
        /// Filled by LoadTags in LoadData, once its Infrastructure and TagGroupID are set.
        /// </summary>
        private Quaretix.InShop.Designer.Modules.LayoutModule.TagProperties.TagGroupControl tagGroupControl1;
        private System.Windows.Forms.Panel pnlDescription;
        private System.Windows.Forms.Label lblDesc;
        private System.Windows.Forms.PictureBox pbImage;
        private Quaretix.InShop.Designer.GUI.Components.InfoPanel infoPanel1;
        private Quaretix.InShop.Designer.GUI.Components.AVThickPanel tpText;
        private System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// Enabled by SetChanged and UpdateGui whenever unsaved edits exist.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSaveChanges;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
