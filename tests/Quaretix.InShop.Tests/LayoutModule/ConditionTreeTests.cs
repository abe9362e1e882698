/*
 * Builds a two-level AND/OR condition tree in memory and saves it from the root. It then clears
 * the core's cache so the reload goes to the database, and compares the loaded operators,
 * conditions and parent link.
 */
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Tests.Database;
using Xunit;

namespace Quaretix.InShop.Tests.LayoutModule
{
    /// <summary>
    /// Persisted AND/OR condition trees (SelectConditionNode, SelectCondition) on the stand-in.
    /// </summary>
    public class ConditionTreeTests
    {
        [Fact]
        public void ConditionTree_IsSavedAndReadBack()
        {
            BusinessCore core = StandIn.Login();
            using (core.DBEngineMod)
            {
                // Sign1=1 AND (Weight<5 OR Weight>10)
                var root = new SelectConditionNode(core) { Operator = (short)EnumBindOperator.And };
                root.SelectConditions.Add(new SelectCondition(core, root) { Constraint = "Sign1", PossibleValues = "1" });
                // The child node is linked both ways: it names root as its parent and is added to
                // root's nodes.
                var or = new SelectConditionNode(core) { Operator = (short)EnumBindOperator.Or, SelectConditionNodeParent = root };
                root.SelectConditionNodes.Add(or);
                or.SelectConditions.Add(new SelectCondition(core, or) { Constraint = "Weight", PossibleValues = "5", SearchOperator = (int)EnumCompareOperator.Less });
                or.SelectConditions.Add(new SelectCondition(core, or) { Constraint = "Weight", PossibleValues = "10", SearchOperator = (int)EnumCompareOperator.Greater });
                // Save is called on the root only. The asserts below show the child node and all
                // its conditions were stored along with it.
                root.Save();
                // Clearing the cache makes the constructor that takes an ID read the tree from the
                // database rather than return the objects built above.
                core.Cache.Clear();

                var loaded = new SelectConditionNode(core, root.IDSelectConditionNode);
                Assert.Equal((short)EnumBindOperator.And, loaded.Operator);
                Assert.Equal("Sign1=1", Text((SelectCondition)Assert.Single(loaded.SelectConditions.GetItems())));
                var loadedOr = (SelectConditionNode)Assert.Single(loaded.SelectConditionNodes.GetItems());
                Assert.Equal((short)EnumBindOperator.Or, loadedOr.Operator);
                Assert.Equal(root.IDSelectConditionNode, loadedOr.SelectConditionNodeParent.IDSelectConditionNode);
                // The loaded order is not relied on, so the texts are sorted. "Weight=10 …" comes
                // before "Weight=5 …" because "1" sorts before "5".
                Assert.Equal(new[] { "Weight=10 " + (int)EnumCompareOperator.Greater, "Weight=5 " + (int)EnumCompareOperator.Less },
                    loadedOr.SelectConditions.GetItems().Cast<SelectCondition>().Select(c => Text(c) + " " + c.SearchOperator).OrderBy(t => t));
            }
        }

        /// <summary>
        /// Formats a condition as constraint=value, for example "Sign1=1".
        /// </summary>
        private static string Text(SelectCondition condition) => condition.Constraint + "=" + condition.PossibleValues;
    }
}
