using System.Collections.Generic;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Xunit;

namespace Quaretix.InShop.Tests.GUI
{
    [Collection("WinForms")]
    public class FilterToolbarControlTests
    {
        [Fact]
        public void TheUsersFilterChoiceRaisesEventsAndTheCodebooksDoesNot()
        {
            using (FilterToolbarControl bar = new FilterToolbarControl())
            {
                int changed = 0;
                bool? activated = null;
                bar.OnFilterChanged += delegate { changed++; };
                bar.OnActivateFilterClicked += delegate(object sender, bool state) { activated = state; };

                bar.Filters = new List<string> { "new", "in stock", "cheap" };
                bar.SelectedFilter = 2;
                bar.ActivateFilterButtonState = true;
                Assert.Equal(0, changed);
                Assert.Null(activated);

                ((ToolStripComboBox)bar.ToolBar.Items["cbFilters"]).SelectedIndex = 1;
                Assert.Equal(1, changed);
                Assert.Equal(1, bar.SelectedFilter);
                ((ToolStripButton)bar.ToolBar.Items["btnActivateFilter"]).PerformClick();
                Assert.False(activated);
                Assert.False(bar.ActivateFilterButtonState);

                bar.SetFilterName(1, "in stock now");
                Assert.Equal("in stock now", bar.Filters[1]);
                Assert.Equal("in stock now", ((ToolStripComboBox)bar.ToolBar.Items["cbFilters"]).Items[1]);

                bar.Filters = new List<string> { "new" };
                Assert.Equal(-1, bar.SelectedFilter);
                Assert.Equal(1, changed);
            }
        }
    }
}
