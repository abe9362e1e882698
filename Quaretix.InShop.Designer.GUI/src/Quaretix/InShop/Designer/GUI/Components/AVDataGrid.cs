/*
 * Builds a virtual-mode grid whose columns come from a GridDefinition, and lets its owner supply
 * cell images, approve sorting and select rows through check boxes.
 * LoadStructureFromGridDefinition loads the definition and rebuilds the columns, and every sort
 * change, from a header click or from the SortedColumn and SortDirection setters, ends in
 * UpdateSortGlyphs. A header click asks OnSortedColumnChanging first, and only if that is not
 * refused does it store the new sort state and raise OnSortedColumnChanged. Cell painting asks up
 * to three handlers for images and layers them over the normally painted cell. OnRowPostPaint and
 * OnCellMouseDown together turn row headers into check boxes that mirror and toggle row selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Grid of a codebook: its columns come from a GridDefinition (the properties named in
    /// VisibleColumns with the ColumnHeaders, or the item type's own simple properties); the owner
    /// fills the cells (virtual mode) and is asked for the images of the cells. A click on a header
    /// sorts by that column when EnableSorting is on; the owner may refuse it in
    /// OnSortedColumnChanging. EmptyText is shown when there are no rows; with CheckBoxesEnabled the
    /// row headers are check boxes that add rows to the selection.
    /// </summary>
    public class AVDataGrid : DataGridView
    {
        public delegate void PaintCellBitmap(object sender, PaintCellBitmapEventArgs e);
        public delegate void PaintCellStateBitmap(object sender, PaintCellBitmapEventArgs e);
        public delegate void SortedColumnChanged(object sender, SortedColumnChangedEventArgs e);
        public delegate void SortedColumnChanging(object sender, SortedColumnChangingEventArgs e);

        public event PaintCellBitmap OnPaintCellBitmap;
        public event PaintCellStateBitmap OnPaintCellStateBitmap;
        /// <summary>
        /// The overlay event shares the state delegate type, so both are served by the second Ask
        /// overload.
        /// </summary>
        public event PaintCellStateBitmap OnPaintCellOverlayBitmap;
        public event SortedColumnChanged OnSortedColumnChanged;
        public event SortedColumnChanging OnSortedColumnChanging;

        /// <summary>
        /// Created once in the constructor with this grid, so it lives exactly as long as the grid.
        /// </summary>
        private readonly GridDefinition gridDefinition;
        /// <summary>
        /// One tooltip is reused for every refusal reason and is disposed with the grid.
        /// </summary>
        private readonly ToolTip sortToolTip = new ToolTip();
        private bool checkBoxesEnabled;
        /// <summary>
        /// -1 and None mean the rows are unsorted.
        /// </summary>
        private int sortedColumn = -1;
        private SortDirection sortDirection = SortDirection.None;

        public AVDataGrid()
        {
            gridDefinition = new GridDefinition(this);
            DoubleBuffered = true;
        }

        public GridDefinition GridDefinition
        {
            get { return gridDefinition; }
        }

        /// <summary>The collection the grid shows; its item type gives the columns' types.</summary>
        public BasicCollection Collection { get; set; }

        /// <summary>Property names of the columns, in order (null = the item type's properties).</summary>
        public string[] VisibleColumns { get; set; }

        /// <summary>Headers of the VisibleColumns, by position.</summary>
        public string[] ColumnHeaders { get; set; }

        /// <summary>Text drawn in the middle of the grid when it has no rows.</summary>
        public string EmptyText { get; set; }

        public bool EnableSorting { get; set; }

        /// <summary>Rows the owner loads at once when it pages the collection.</summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Turning the check boxes on forces row headers and multi-select on; turning them off
        /// leaves both as they are.
        /// </summary>
        public bool CheckBoxesEnabled
        {
            get { return checkBoxesEnabled; }
            set
            {
                checkBoxesEnabled = value;
                if (value)
                {
                    RowHeadersVisible = true;
                    MultiSelect = true;
                }
                Invalidate();
            }
        }

        /// <summary>Index of the column the rows are sorted by, -1 when none.</summary>
        public new int SortedColumn
        {
            get { return sortedColumn; }
            set
            {
                sortedColumn = value;
                UpdateSortGlyphs();
            }
        }

        public SortDirection SortDirection
        {
            get { return sortDirection; }
            set
            {
                sortDirection = value;
                UpdateSortGlyphs();
            }
        }

        public void LoadStructureFromGridDefinition()
        {
            LoadStructureFromGridDefinition(Collection);
        }

        /// <summary>
        /// Rebuilds the grid's columns from the definition, loading the definition first when it
        /// is not loaded yet; bool properties get check box columns.
        /// </summary>
        public void LoadStructureFromGridDefinition(BasicCollection collection)
        {
            Collection = collection;
            // The definition is loaded the first time, and again on every call that has explicit
            // VisibleColumns. Otherwise, the columns of the first load are kept.
            if (!gridDefinition.Loaded || VisibleColumns != null)
                gridDefinition.Load(VisibleColumns, ColumnHeaders, GetItemType(collection));

            // Columns are rebuilt from scratch on every call, so changes made directly to grid
            // columns are lost.
            Columns.Clear();
            foreach (GridColumn column in gridDefinition.Columns)
            {
                DataGridViewColumn dgColumn = column.PropertyType == typeof(bool)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                    : new DataGridViewTextBoxColumn();
                dgColumn.Name = column.Name;
                dgColumn.HeaderText = column.HeaderText;
                dgColumn.DataPropertyName = column.PropertyFullName;
                // Programmatic mode keeps the grid from sorting its rows itself, because the
                // header click handler and the owner do the sorting.
                dgColumn.SortMode = EnableSorting ? DataGridViewColumnSortMode.Programmatic : DataGridViewColumnSortMode.NotSortable;
                dgColumn.Visible = column.Visible;
                // A width of zero or less keeps the grid's default column width.
                if (column.Width > 0)
                    dgColumn.Width = column.Width;
                Columns.Add(dgColumn);
            }
            // Display indices are set in a second pass, after all columns exist, because a
            // DisplayIndex must lie within the column count; out-of-range values are skipped.
            foreach (GridColumn column in gridDefinition.Columns)
                if (column.DisplayIndex >= 0 && column.DisplayIndex < Columns.Count)
                    Columns[column.Index].DisplayIndex = column.DisplayIndex;
            // A sort index beyond the new column count is dropped, so no glyph is looked up on a
            // missing column.
            if (sortedColumn >= Columns.Count)
                sortedColumn = -1;
            UpdateSortGlyphs();
        }

        /// <summary>
        /// Returns null when there is no collection or when reading SubItemType throws, and the
        /// definition is then loaded without an item type.
        /// </summary>
        private static Type GetItemType(BasicCollection collection)
        {
            if (collection == null)
                return null;
            try
            {
                return collection.SubItemType;
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnColumnHeaderMouseClick(e);
            if (!EnableSorting || e.Button != MouseButtons.Left || e.ColumnIndex < 0)
                return;

            // Only a click on the column already sorted ascending flips it to descending; every
            // other click sorts ascending. For example, clicking column 2 gives ascending,
            // clicking it again gives descending, a third click gives ascending again, and
            // clicking column 3 at any point gives ascending.
            SortDirection direction = (e.ColumnIndex == sortedColumn && sortDirection == SortDirection.Ascending)
                ? SortDirection.Descending : SortDirection.Ascending;
            string constraintName = ConstraintNameOf(e.ColumnIndex);

            // A handler may set SortDisabled; then the sort state stays unchanged and any reason
            // shows for 3000 ms at the cursor.
            SortedColumnChangingEventArgs changing = new SortedColumnChangingEventArgs(e.ColumnIndex, constraintName, direction);
            if (OnSortedColumnChanging != null)
                OnSortedColumnChanging(this, changing);
            if (changing.SortDisabled)
            {
                if (!string.IsNullOrEmpty(changing.SortDisabledReason))
                    sortToolTip.Show(changing.SortDisabledReason, this, PointToClient(Cursor.Position), 3000);
                return;
            }

            // State and glyphs are updated before OnSortedColumnChanged, so its handlers read the
            // new SortedColumn and SortDirection.
            sortedColumn = e.ColumnIndex;
            sortDirection = direction;
            UpdateSortGlyphs();
            if (OnSortedColumnChanged != null)
                OnSortedColumnChanged(this, new SortedColumnChangedEventArgs(sortedColumn, constraintName, sortDirection));
        }

        /// <summary>
        /// Prefers the definition's PropertyFullName, falls back to the grid column's Name when the
        /// definition has fewer columns, and returns an empty string for any other index.
        /// </summary>
        private string ConstraintNameOf(int columnIndex)
        {
            if (columnIndex >= 0 && columnIndex < gridDefinition.Columns.Count)
                return gridDefinition.Columns[columnIndex].PropertyFullName;
            if (columnIndex >= 0 && columnIndex < Columns.Count)
                return Columns[columnIndex].Name;
            return string.Empty;
        }

        /// <summary>
        /// Every sortable column is reset to no glyph except the sorted one, and a None direction
        /// shows no glyph even on that column.
        /// </summary>
        private void UpdateSortGlyphs()
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i].SortMode == DataGridViewColumnSortMode.NotSortable)
                    continue;
                SortOrder order = SortOrder.None;
                if (i == sortedColumn)
                    order = sortDirection == SortDirection.Ascending ? SortOrder.Ascending
                        : sortDirection == SortDirection.Descending ? SortOrder.Descending : SortOrder.None;
                Columns[i].HeaderCell.SortGlyphDirection = order;
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            // Header cells (index -1) and cells a CellPainting subscriber already painted keep
            // their default painting.
            if (e.Handled || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            if (OnPaintCellBitmap == null && OnPaintCellStateBitmap == null && OnPaintCellOverlayBitmap == null)
                return;

            PaintCellBitmapEventArgs image = Ask(OnPaintCellBitmap, e);
            PaintCellBitmapEventArgs state = Ask(OnPaintCellStateBitmap, e);
            PaintCellBitmapEventArgs overlay = Ask(OnPaintCellOverlayBitmap, e);
            if (image == null && state == null && overlay == null)
                return;

            // The cell is painted normally first, then the image, state and overlay bitmaps are
            // drawn in that order, so the overlay ends on top; cells without any valid image keep
            // the default painting.
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            DrawImage(e, image);
            DrawImage(e, state);
            DrawImage(e, overlay);
            e.Handled = true;
        }

        /// <summary>
        /// Each handler gets fresh arguments, and its answer counts only when it names an ImageList
        /// and an index inside it, so an invalid index draws nothing instead of failing.
        /// </summary>
        private PaintCellBitmapEventArgs Ask(PaintCellBitmap handler, DataGridViewCellPaintingEventArgs e)
        {
            if (handler == null)
                return null;
            PaintCellBitmapEventArgs args = new PaintCellBitmapEventArgs(e, null);
            handler(this, args);
            return HasImage(args) ? args : null;
        }

        private PaintCellBitmapEventArgs Ask(PaintCellStateBitmap handler, DataGridViewCellPaintingEventArgs e)
        {
            if (handler == null)
                return null;
            PaintCellBitmapEventArgs args = new PaintCellBitmapEventArgs(e, null);
            handler(this, args);
            return HasImage(args) ? args : null;
        }

        private static bool HasImage(PaintCellBitmapEventArgs args)
        {
            return args.ImageList != null && args.ImageIndex >= 0 && args.ImageIndex < args.ImageList.Images.Count;
        }

        private static void DrawImage(DataGridViewCellPaintingEventArgs e, PaintCellBitmapEventArgs args)
        {
            if (args == null)
                return;
            Image img = args.ImageList.Images[args.ImageIndex];
            // The image is placed at ImageXPos and ImageYPos from the cell's top-left corner and
            // drawn at its own size.
            e.Graphics.DrawImage(img, e.CellBounds.Left + args.ImageXPos, e.CellBounds.Top + args.ImageYPos, img.Width, img.Height);
        }

        protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // With check boxes on, a left click on a row header flips only that row's selection
            // and skips base handling, so the other selected rows stay selected.
            if (checkBoxesEnabled && e.ColumnIndex == -1 && e.RowIndex >= 0 && e.Button == MouseButtons.Left)
            {
                Rows[e.RowIndex].Selected = !Rows[e.RowIndex].Selected;
                InvalidateRow(e.RowIndex);
                return;
            }
            base.OnCellMouseDown(e);
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!checkBoxesEnabled || !RowHeadersVisible)
                return;
            Size glyph = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
            // The box is centred in the row header; for example, a 41-pixel header and a 13-pixel
            // glyph put it 14 pixels from the row's left edge.
            Point location = new Point(e.RowBounds.Left + (RowHeadersWidth - glyph.Width) / 2,
                e.RowBounds.Top + (e.RowBounds.Height - glyph.Height) / 2);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            // The box shows the row's selection, so it needs no check state of its own.
            CheckBoxRenderer.DrawCheckBox(e.Graphics, location, selected ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // EmptyText is drawn below the column headers, centred and wrapped, only while the
            // grid has no rows.
            if (RowCount == 0 && !string.IsNullOrEmpty(EmptyText))
            {
                Rectangle area = DisplayRectangle;
                if (ColumnHeadersVisible)
                {
                    area.Y += ColumnHeadersHeight;
                    area.Height -= ColumnHeadersHeight;
                }
                TextRenderer.DrawText(e.Graphics, EmptyText, Font, area, SystemColors.GrayText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip belongs to this grid, so it is released together with it.
            if (disposing)
                sortToolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
