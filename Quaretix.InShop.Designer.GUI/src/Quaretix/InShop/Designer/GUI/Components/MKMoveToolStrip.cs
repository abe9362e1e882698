/*
 * Toolbar button that, on click, moves one entry of an attached list one step up or down and keeps
 * it selected. OnClick turns Direction into a step of -1 or +1 and hands it to MoveListItem when
 * ListBox is set, otherwise to MoveGridRow when DataGrid is set; ListBox wins when both are set.
 * Each look property re-runs UpdateLook, which copies the image and text for the current direction
 * onto the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Tool strip button moving the selected item of its ListBox, or the selected row of its
    /// DataGrid, one place up or down (Direction), the selection moving with it. It shows UpImage
    /// and UpText or DownImage and DownText by its direction.
    /// </summary>
    public class MKMoveToolStrip : ToolStripButton
    {
        public enum EnumDirection
        {
            Up,
            Down,
        }

        private EnumDirection direction;
        private Image upImage, downImage;
        private string upText, downText;

        public MKMoveToolStrip()
        {
        }

        public MKMoveToolStrip(IContainer container)
        {
            // Registering with the container lets the designer's component container dispose the
            // button with the form.
            if (container != null)
                container.Add(this);
        }

        public ListBox ListBox { get; set; }

        public DataGridView DataGrid { get; set; }

        public EnumDirection Direction
        {
            get { return direction; }
            set { direction = value; UpdateLook(); }
        }

        public Image UpImage { get { return upImage; } set { upImage = value; UpdateLook(); } }

        public Image DownImage { get { return downImage; } set { downImage = value; UpdateLook(); } }

        public string UpText { get { return upText; } set { upText = value; UpdateLook(); } }

        public string DownText { get { return downText; } set { downText = value; UpdateLook(); } }

        private void UpdateLook()
        {
            Image image = direction == EnumDirection.Up ? upImage : downImage;
            string text = direction == EnumDirection.Up ? upText : downText;
            // A null image or text leaves the button's current one in place rather than clearing
            // it.
            if (image != null)
                Image = image;
            if (text != null)
                Text = text;
        }

        protected override void OnClick(EventArgs e)
        {
            // The base click runs first, so Click subscribers see the list before the move.
            base.OnClick(e);
            int step = direction == EnumDirection.Up ? -1 : 1;
            if (ListBox != null)
                MoveListItem(ListBox, step);
            else if (DataGrid != null)
                MoveGridRow(DataGrid, step);
        }

        private static void MoveListItem(ListBox list, int step)
        {
            int index = list.SelectedIndex;
            int target = index + step;
            // Moves past either end do nothing, e.g. index 0 with step -1 gives target -1 and
            // returns; no selection (index -1) also returns.
            if (index < 0 || target < 0 || target >= list.Items.Count)
                return;
            object item = list.Items[index];
            list.BeginUpdate();
            // Remove then insert at the target: moving down from index 2 in five items removes it
            // (four left) and inserts at 3, so it lands after its former neighbour.
            list.Items.RemoveAt(index);
            list.Items.Insert(target, item);
            list.SelectedIndex = target;
            list.EndUpdate();
        }

        private static void MoveGridRow(DataGridView grid, int step)
        {
            // Only one selected row of an unbound, non-virtual grid is moved, because the Rows
            // collection of a data-bound grid cannot be edited directly.
            if (grid.SelectedRows.Count != 1 || grid.VirtualMode || grid.DataSource != null)
                return;
            DataGridViewRow row = grid.SelectedRows[0];
            int target = row.Index + step;
            // The target may not be the grid's new-row placeholder, so a row never moves below it.
            if (target < 0 || target >= grid.Rows.Count || grid.Rows[target].IsNewRow)
                return;
            grid.Rows.Remove(row);
            grid.Rows.Insert(target, row);
            // Clearing first leaves only the moved row selected after re-insertion.
            grid.ClearSelection();
            row.Selected = true;
        }
    }
}
