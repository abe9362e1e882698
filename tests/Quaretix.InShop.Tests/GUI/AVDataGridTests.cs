using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Xunit;

namespace Quaretix.InShop.Tests.GUI
{
    [Collection("WinForms")]
    public class AVDataGridTests
    {
        /// <summary>The user clicks a column header.</summary>
        private class ClickedGrid : AVDataGrid
        {
            public void ClickHeader(int column)
            {
                OnColumnHeaderMouseClick(new DataGridViewCellMouseEventArgs(column, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            }
        }

        [Fact]
        public void BuildsItsColumnsFromTheVisibleColumnsAndSortsByHeaderClicks()
        {
            using (ClickedGrid grid = new ClickedGrid())
            {
                grid.EnableSorting = true;
                grid.VisibleColumns = new[] { "RowNo", "Name", "Price" };
                grid.ColumnHeaders = new[] { "No.", "Name" };
                grid.LoadStructureFromGridDefinition(null);

                Assert.True(grid.GridDefinition.Loaded);
                Assert.Equal(3, grid.Columns.Count);
                Assert.Equal("Price", grid.GridDefinition.Columns[2].PropertyFullName);
                Assert.Equal("No.", grid.Columns[0].HeaderText);
                Assert.Equal("Price", grid.Columns[2].HeaderText);

                string changed = null;
                grid.OnSortedColumnChanged += delegate(object sender, SortedColumnChangedEventArgs e) { changed = e.ConstraintName + " " + e.Direction; };
                grid.ClickHeader(1);
                Assert.Equal("Name Ascending", changed);
                grid.ClickHeader(1);
                Assert.Equal("Name Descending", changed);
                Assert.Equal(1, grid.SortedColumn);

                grid.OnSortedColumnChanging += delegate(object sender, SortedColumnChangingEventArgs e) { e.SortDisabled = e.ConstraintName == "Price"; };
                changed = null;
                grid.ClickHeader(2);
                Assert.Null(changed);
                Assert.Equal(1, grid.SortedColumn);
                Assert.Equal(SortDirection.Descending, grid.SortDirection);
            }
        }
    }
}
