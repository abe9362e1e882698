using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.DataExchange;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules.Exchange;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The catalogue upload's scheme (SetupCatalogueUploadScheme of the exchange module).
    /// </summary>
    [Collection("WinForms")]
    public class UploadSchemeTests
    {
        [Fact]
        public void WritesTheFieldsModeIntoTheCataloguesTemplate()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                string values = null;
                ExchangeDesigner.WhenShown<ExchangeSchemaSetuperForm>(form =>
                {
                    DropDownTreeView tree = ExchangeDesigner.Find<DropDownTreeView>(form, "treeView");
                    DropDownTreeNode name = All(tree.Nodes).OfType<DropDownTreeNode>().Single(n => n.Text == "Name");
                    values = string.Join(",", name.PatternNode.AvailableValues.Cast<ImportSchemaSetuperUIHelper.ItemObject>().Select(v => v.Item));
                    tree.SetupNodeValue(name, name.PatternNode.AvailableValues.Cast<ImportSchemaSetuperUIHelper.ItemObject>().Single(v => "None".Equals(v.Item)));
                    ExchangeDesigner.Find<Button>(form, "btnOK").PerformClick();
                });
                designer.Invoke("SetupCatalogueUploadScheme");

                System.Xml.XmlDocument template = new System.Xml.XmlDocument();
                template.Load(Path.Combine(InshopInstaller.GetRoot(), "ExchangeClient", "catalogue_cfg.xml"));
                Assert.True("None" == template.SelectSingleNode("/EXCHANGE/LANGUAGE/Name/@ItemImportMode")?.Value, values);
            }
        }

        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in All(node.Nodes))
                    yield return child;
            }
        }
    }
}
