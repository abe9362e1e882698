/*
 * WinForms tests of the BaseCodebook list screen, run through the packing-box list: paging, text
 * search that selects a row, and user filters saved through FilterManager and switched on from the
 * filter tool bar. Each test uses a CodebookHost for its core and infrastructure, adds numbered
 * boxes with AddBoxes, opens the list with host.Open, and drives it by clicking tool bar items
 * found by name through Item and Strips. Codes reads the shown boxes back in grid order.
 * CodeConstraint registers the box code as a filterable constraint before any filter is built on
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Codebooks;
using Quaretix.InShop.UserFilters;
using Filter = Quaretix.InShop.UserFilters.Filter;
using SelectCondition = Quaretix.InShop.UserFilters.SelectCondition;
using EnumSearchOperator = Quaretix.InShop.UserFilters.EnumSearchOperator;
using Xunit;

namespace Quaretix.InShop.Tests.Codebooks
{
    /// <summary>
    /// The list screen's own rules (BaseCodebook): paging and the user's filters.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class BaseCodebookTests
    {
        static void AddBoxes(CodebookHost host, int count)
        {
            // Codes are zero-padded, B01 to B12, so the prefix "B1" matches only B10 upward and
            // text order equals number order.
            for (int i = 1; i <= count; i++)
            {
                PackingBox box = new PackingBox(host.Core);
                box.Code = "B" + i.ToString("00");
                box.Save();
            }
        }

        /// <summary>The item of the list's tool bars (or of their menus) of that name.</summary>
        static ToolStripItem Item(Control list, string item)
        {
            // This searches every tool bar at any depth, plus one level of drop-down items. Single
            // fails if the name is missing or used twice.
            return Strips(list).SelectMany(s => s.Items.Cast<ToolStripItem>())
                .SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem ? ((ToolStripDropDownItem)i).DropDownItems.Cast<ToolStripItem>() : new ToolStripItem[0]))
                .Single(i => i.Name == item);
        }

        static IEnumerable<ToolStrip> Strips(Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child is ToolStrip)
                    yield return (ToolStrip)child;
                foreach (ToolStrip strip in Strips(child))
                    yield return strip;
            }
        }

        static List<string> Codes(BaseCodebook list)
        {
            // It reads as many items as the grid has rows, which on a paged list is the current
            // page: 10 on page 1, 5 on page 3.
            return Enumerable.Range(0, list.DataGrid.RowCount).Select(i => ((PackingBox)list.DataCollection[i]).Code).ToList();
        }

        /// <summary>The user filters' manager, with the box code as a constraint of the list's filters.</summary>
        static FilterManager CodeConstraint(CodebookHost host, Guid module)
        {
            // The constraint row is inserted before the manager is built, so GetConstraints later
            // finds exactly this one constraint for the module.
            host.Core.DBEngineMod.ExecuteNonQuery(CommandType.Text,
                "INSERT INTO DSG_Filters_Constraints (guidModuleID, strConstraintName, strDataType, bitParamSearch) VALUES (@m, 'PackingBoxCode', 'System.String', false)",
                new SqlParameter("@m", module));
            return new FilterManager(host.Infrastructure);
        }

        [Fact]
        public void Paging_ShowsTheItemsPageByPage()
        {
            using (CodebookHost host = new CodebookHost())
            {
                AddBoxes(host, 25);
                PackingBoxesCodebook list = host.Open(new PackingBoxesCodebook());
                Assert.Equal(25, list.DataGrid.RowCount);
                // 25 rows at 10 per page make three pages of 10, 10 and 5.
                list.PageSize = 10;

                // Paging takes effect only once the mode is switched to always; before that, all
                // 25 rows were shown.
                Item(list, "tsPagingModeAlways").PerformClick();
                Assert.True(list.IsPagingActive);
                List<string> seen = Codes(list);
                Assert.Equal(10, seen.Count);
                Assert.Equal("Strana 1/3", Item(list, "tsCurrentPage").Text);
                Assert.False(Item(list, "tsPrevPage").Enabled);

                Item(list, "tsNextPage").PerformClick();
                seen.AddRange(Codes(list));
                Item(list, "tsLastPage").PerformClick();
                Assert.Equal(5, list.DataGrid.RowCount);
                Assert.Equal("Strana 3/3", Item(list, "tsCurrentPage").Text);
                Assert.False(Item(list, "tsNextPage").Enabled);
                seen.AddRange(Codes(list));
                // Pages 1, 2 and 3 together give 25 distinct codes, so the pages neither overlap
                // nor skip rows.
                Assert.Equal(25, seen.Distinct().Count());

                // without paging all rows again, and the mode stays in the list's settings
                Item(list, "tsPagingModeDisabled").PerformClick();
                Assert.Equal(25, list.DataGrid.RowCount);
                // A second list instance reads back the paging mode and page size stored by the
                // first.
                PackingBoxesCodebook reopened = host.Open(new PackingBoxesCodebook());
                Assert.Equal(BaseCodebook.EnumPagingMode.Disabled, reopened.PagingMode);
                Assert.Equal(10, reopened.PageSize);
            }
        }

        [Fact]
        public void Search_SelectsTheRowHoldingTheTypedText()
        {
            using (CodebookHost host = new CodebookHost())
            {
                AddBoxes(host, 12);
                PackingBoxesCodebook list = host.Open(new PackingBoxesCodebook());
                ToolStripTextBox search = (ToolStripTextBox)Item(list, "tbSearch");
                // the box is laid out beside its button, wide enough to type in
                Assert.True(search.Visible && search.Width > 50, "search box " + search.Bounds);

                search.Text = "B07";
                Item(list, "btnSearch").PerformClick();
                // The search selects exactly one object, the box whose code matches the typed
                // text.
                Assert.Equal("B07", ((PackingBox)list.GetSelectedObjects().Single()).Code);
            }
        }

        [Fact]
        public void UserFilter_ShowsOnlyTheMatchingItemsWhileItIsOn()
        {
            using (CodebookHost host = new CodebookHost())
            {
                AddBoxes(host, 12);
                // The module ID is derived from the list type, the same ID the opened list uses to
                // find its filters.
                Guid module = BaseCodebook.TypeModuleID(typeof(PackingBoxesCodebook));
                FilterManager manager = CodeConstraint(host, module);
                Filter filter = new Filter { ModuleID = module, Name = "Jedničky" };
                FilterLevel level = new FilterLevel { LogicalOperator = EnumLogicalOperator.AND };
                // StartsWith "B1" matches B10, B11 and B12 but not B01.
                level.SelectConditions.Add(new SelectCondition { Constraint = manager.GetConstraints(module).Single(), SearchOperator = EnumSearchOperator.StartsWith, Value = "B1" });
                filter.Levels.Add(level);
                manager.SaveFilter(filter);

                PackingBoxesCodebook list = host.Open(new PackingBoxesCodebook());
                // The saved filter is offered by name but not applied until activated, so all 12
                // rows still show.
                Assert.Equal(new List<string> { "Jedničky" }, list.FilterToolbarControl.Filters);
                Assert.Equal(12, list.DataGrid.RowCount);
                list.FilterToolbarControl.SelectedFilter = 0;

                // The same button toggles: the first click applies the filter and the second
                // removes it.
                Item(list, "btnActivateFilter").PerformClick();
                Assert.Equal(new[] { "B10", "B11", "B12" }, Codes(list).OrderBy(c => c));
                Item(list, "btnActivateFilter").PerformClick();
                Assert.Equal(12, list.DataGrid.RowCount);
            }
        }

        [Fact]
        public void UserFilter_WithTwoLevels_KeepsEachLevelsConditionsTogether()
        {
            using (CodebookHost host = new CodebookHost())
            {
                AddBoxes(host, 12);
                Guid module = BaseCodebook.TypeModuleID(typeof(PackingBoxesCodebook));
                FilterManager manager = CodeConstraint(host, module);
                Filter filter = new Filter { ModuleID = module, Name = "B11 nebo B05, z nich B1*" };
                // The first level requires the code to equal B11 or B05, and the second requires
                // it to start with B1. A row is shown only if it passes both levels.
                FilterLevel either = new FilterLevel { LogicalOperator = EnumLogicalOperator.OR };
                foreach (string code in new[] { "B11", "B05" })
                    either.SelectConditions.Add(new SelectCondition { Constraint = manager.GetConstraints(module).Single(), SearchOperator = EnumSearchOperator.Equal, Value = code });
                FilterLevel startsB1 = new FilterLevel { LogicalOperator = EnumLogicalOperator.AND };
                startsB1.SelectConditions.Add(new SelectCondition { Constraint = manager.GetConstraints(module).Single(), SearchOperator = EnumSearchOperator.StartsWith, Value = "B1" });
                filter.Levels.Add(either);
                filter.Levels.Add(startsB1);
                manager.SaveFilter(filter);

                PackingBoxesCodebook list = host.Open(new PackingBoxesCodebook());
                list.FilterToolbarControl.SelectedFilter = 0;
                Item(list, "btnActivateFilter").PerformClick();
                // B05 fails the second level, while B10 and B12 fail the first, so only B11 is
                // left.
                Assert.Equal(new[] { "B11" }, Codes(list));
            }
        }
    }
}
