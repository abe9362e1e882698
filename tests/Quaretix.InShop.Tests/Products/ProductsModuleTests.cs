/*
 * Drives the Designer's products module through its own controls, as a user would. Each test opens
 * a fresh MainForm, seeds categories and products through BusinessCore or plain SQL, shows the
 * window, and then works the category tree, the product list or the ProductsCodebookEdit editor.
 * It checks both what the controls show and what the database holds, the latter read through
 * ProductsDesigner.Scalar. Dialogs that an action raises are answered in advance with
 * AnswerNextQuestion or AnswerQuestions, set up before the click or Save that raises them. The
 * xUnit "WinForms" collection keeps these tests from running in parallel with others in that
 * collection.
 */
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules;
using Xunit;
using ModuleControl = Quaretix.InShop.Designer.Modules.Products.ModuleControl;

namespace Quaretix.InShop.Tests.Products
{
    /// <summary>
    /// The products module as the Designer shows it, on the stand-in: its category tree, the list of a
    /// category's products and the product editor.
    /// </summary>
    [Xunit.Collection("WinForms")]
    public class ProductsModuleTests
    {
        /// <summary>
        /// A parent of null places a category directly under the single root node "Katalog".
        /// Top-level categories are listed in the order they were added, and a child category is
        /// read only after its parent node has been expanded.
        /// </summary>
        [Fact]
        public void CategoryTree_ShowsTheCategoriesUnderTheRoot()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                Level books = ProductsDesigner.AddCategory(window.BusinessCore, null, "Knihy");
                ProductsDesigner.AddCategory(window.BusinessCore, books, "Romány");
                ProductsDesigner.AddCategory(window.BusinessCore, null, "Hudba");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);

                TreeView tree = view.CategoryTreeViewControl.CategoryTreeView;
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single();
                Assert.Equal("Katalog", root.Text);
                Assert.Equal(new[] { "Knihy", "Hudba" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode booksNode = root.Nodes[0];
                booksNode.Expand();
                Assert.Equal(new[] { "Romány" }, booksNode.Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        /// <summary>
        /// The list is ordered by catalogue number, not by the order products were added: K-2 is
        /// added first but K-1 comes first. Each row reads as "number name".
        /// </summary>
        [Fact]
        public void ClickedCategory_ListsItsProducts()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Level music = ProductsDesigner.AddCategory(core, null, "Hudba");
                ProductsDesigner.AddProduct(core, books, "K-2", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-1", "Krakatit");
                ProductsDesigner.AddProduct(core, music, "H-1", "Má vlast");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);

                ProductsDesigner.SelectCategory(view, "Knihy");
                Assert.Equal(new[] { "K-1 Krakatit", "K-2 Babička" }, ProductsDesigner.ListedProducts(view));
                // Switching categories must replace the list's contents rather than add to them,
                // so only H-1 remains.
                ProductsDesigner.SelectCategory(view, "Hudba");
                Assert.Equal(new[] { "H-1 Má vlast" }, ProductsDesigner.ListedProducts(view));
            }
        }
    
        /// <summary>
        /// Covers the editor's round trip for a changed name and a changed end price.
        /// </summary>
        [Fact]
        public void OpenedProduct_ChangedNameAndPrice_AreSaved()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babicka");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                Assert.Equal("Babicka", ProductsDesigner.Field<Control>(editor, "leProductName").Text);
                ProductsDesigner.Type(editor, "leProductName", "Babička");
                // The end price is set through the control's Value, not by typing, so that no text
                // parsing is involved.
                ProductsDesigner.Field<Quaretix.InShop.Designer.GUI.Components.CurrencyEdit>(editor, "ceEndPrice").Value = 299;
                // OK asks whether to save the changes (the editor asks it whenever it is told to save
                // a changed product with messages)
                ProductsDesigner.AnswerNextQuestion(DialogResult.Yes);
                // The Yes answer was queued above, before Save raises the question, because the
                // dialog is modal and would otherwise block the call.
                ProductsDesigner.Save(editor);

                // The name is stored on the product base, so it is looked up through the Product
                // to ProductBaseLangAttrs join. The price is read from price list 1.
                Assert.Equal("Babička", ProductsDesigner.Scalar(core, "SELECT a.strName FROM ProductBaseLangAttrs a JOIN Product p USING (intIDProductBase) WHERE p.intIDProduct = " + product.IDProduct));
                Assert.Equal(299.0, ProductsDesigner.Scalar(core, "SELECT numValue FROM Price WHERE intIDProduct = " + product.IDProduct + " AND intIDPriceList = 1"));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }
    
        /// <summary>
        /// Checks each tab of the editor in order (Parametry, Ceny, Vazby, DPH), and then checks
        /// that a value chosen on the last tab survives a save and a reopen.
        /// </summary>
        [Fact]
        public void OpenedProduct_EachTabShowsItsValues_AndKeepsThemWhenReopened()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                // The warranty is written through the business object before the window is shown,
                // so the editor has to load 24 into leWarranty by itself.
                product.Guarantee = 24;
                product.Save();
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                // Parametry: the type and kind lists, then the fields after them
                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                Assert.Equal("STANDARDPRODUCT", ProductsDesigner.Field<ComboBox>(editor, "cbType").Text);
                Assert.Equal("PRODUCT", ProductsDesigner.Field<ComboBox>(editor, "cbKind").Text);
                Assert.Equal("Základní sazba", ProductsDesigner.Field<Control>(editor, "leVATRate").Text);
                Assert.Equal(24.0, ProductsDesigner.Field<Quaretix.InShop.Designer.GUI.Components.LabeledCurrencyEdit>(editor, "leWarranty").Value);

                // Ceny: the buying price goes to the default buying price list
                TabControl tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                // The buying-price field must be enabled once the prices tab is selected,
                // otherwise the value could not be entered.
                tabs.SelectedTab = tabs.TabPages["tpPrices"];
                Quaretix.InShop.Designer.GUI.Components.CurrencyEdit buying = ProductsDesigner.Field<Quaretix.InShop.Designer.GUI.Components.CurrencyEdit>(editor, "ceBuyingPrice");
                Assert.True(buying.Enabled);
                buying.Focus();
                buying.Value = 150;

                // Vazby: the related products of the tab's relation type
                tabs.SelectedTab = tabs.TabPages["tpRelations"];
                // "label5" would mean the caption was never replaced by the text of the tab's
                // relation type.
                Assert.NotEqual("label5", ProductsDesigner.Field<Label>(editor, "lblRelationsCaption").Text);

                // DPH: the international sale chosen is saved and shown again
                tabs.SelectedTab = tabs.TabPages["tpInternationalSale"];
                // Index 3 is chosen here and checked again after reopening, so it must make the
                // round trip through Save and the database.
                ProductsDesigner.Field<ComboBox>(editor, "cbInternationalSale").SelectedIndex = 3;
                // Every question that Save raises is answered Yes.
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);
                // The default buying price list is found through its ISObject external id, not
                // through a fixed list number, so the check does not depend on how lists are
                // numbered.
                Assert.Equal(150.0, ProductsDesigner.Scalar(core, "SELECT p.numValue FROM Price p JOIN PriceList l USING (intIDPriceList) JOIN ISObject o USING (intIDISObject)"
                    + " WHERE o.strExternalID = 'PRICELIST_DEFAULTBUYING' AND p.intIDProduct = " + product.IDProduct));

                // A fresh editor is opened, so the index it shows comes from what was stored, not
                // from the earlier form.
                editor = ProductsDesigner.OpenProduct(view, "K-1");
                tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                tabs.SelectedTab = tabs.TabPages["tpInternationalSale"];
                Assert.Equal(3, ProductsDesigner.Field<ComboBox>(editor, "cbInternationalSale").SelectedIndex);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// A NUMERICINTERVAL property from 1 to 10 is attached to the product as selectable by a
        /// direct insert. The properties tab must then pick it up as ActualObjectSelectableProperty
        /// with its step of 2 and extra charge of 50.
        /// </summary>
        [Fact]
        public void OpenedProduct_SelectablePropertyWithCharges_KeepsThemWhenShown()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                Property length = core.CreateProperty();
                length.TypeEnum = EnumPropertyType.NUMERICINTERVAL;
                length.Name = "Délka";
                length.NumberFrom = 1;
                length.NumberTo = 10;
                length.Save();
                // the product's selectable property: a charge of 50 for every 2 units chosen
                core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO ProductPropertyRefinement (intIDProduct, intIDProperty, intOrdering, bitSelectable,"
                    + " numIntervalStep, numIntervalStepExtraCharge) VALUES (" + product.IDProduct + ", " + length.IDProperty + ", 1, true, 2, 50)");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                // Vlastnosti: the first selectable property is shown
                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                TabControl tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                tabs.SelectedTab = tabs.TabPages["tpProperties"];
                Assert.Equal(length.IDProperty, editor.ActualObjectSelectableProperty.IDProperty);
                Assert.Equal(2.0, editor.ActualObjectSelectableProperty.IntervalStep);
                Assert.Equal(50.0, editor.ActualObjectSelectableProperty.IntervalStepExtraCharge);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// The price history is read from the shop side, so the test also opens the shop database
        /// through ShopServerStand. It points the connection's WWWAddress at the server's prefix,
        /// trimmed of its trailing '/'. Products created locally are copied into the shop under the
        /// same UniqueID so the two sides can be matched.
        /// </summary>
        [Fact]
        public void PriceHistory_ShowsThePricesAsTheyChangedOnTheShopsSide()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            using (Quaretix.InShop.DatabaseLayer.DBEngine shop = Quaretix.InShop.Tests.ShopServer.ShopServerStand.OpenShop())
            {
                BusinessCore core = window.BusinessCore;
                window.Infrastructure.ConfigManager.WriteValue("Shop.Connection.1", "WWWAddress", Quaretix.InShop.Tests.ShopServer.ShopServerStand.Server.Prefix.TrimEnd('/'));
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                // Collects the shop-side product ids for the finally block, so the shop's rows are
                // removed even when an assertion fails part way.
                System.Collections.Generic.List<object> ids = new System.Collections.Generic.List<object>();
                try
                {
                    // the shop's copies of the products (by their unique ids): K-1's price set ten days ago, then changed today;
                    // K-2's set today
                    foreach (string catalogueNumber in new[] { "K-1", "K-2" })
                    {
                        Product product = core.CreateNewProduct();
                        product.PrefillValues();
                        // The local ExternalID is set before saving. The shop copy below is keyed
                        // by product.UniqueID.
                        product.ISObject.ExternalID = catalogueNumber + "-UID";
                        product.CatalogueNumber = catalogueNumber;
                        product.AddNewLevel(books);
                        product.Save();
                        // A single statement chains ISObject, ProductBase and Product inserts
                        // through CTEs and returns the new shop product id, which is kept in ids.
                        ids.Add(shop.ExecuteScalar(System.Data.CommandType.Text, "WITH o AS (INSERT INTO ISObject (intIDISObjectType, strExternalID) VALUES (4, @uid) RETURNING intIDISObject),"
                            + " b AS (INSERT INTO ProductBase (strCatalogueNumber) VALUES (@number) RETURNING intIDProductBase)"
                            + " INSERT INTO Product (intIDProductBase, intIDVATRate, intIDISObject) SELECT intIDProductBase, 1, intIDISObject FROM o, b RETURNING intIDProduct",
                            new System.Data.SqlClient.SqlParameter("@uid", product.UniqueID), new System.Data.SqlClient.SqlParameter("@number", catalogueNumber)));
                    }
                    // Gives K-1 a price of 200 (242 with VAT) and K-2 a price of 400 (484). K-1's
                    // history rows are then moved ten days back, and K-1's price is raised to 250
                    // with its stored VAT value set to int.MinValue. An expected 302.5 is
                    // therefore 250 × 1.21 and cannot come from that stored column.
                    shop.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO Price (intIDProduct, intIDCurrency, intIDPriceList, numMinAmount, numValue, numValueWithVat) VALUES ("
                        + ids[0] + ", 1, 1, 0, 200, 242), (" + ids[1] + ", 1, 1, 0, 400, 484);"
                        + " UPDATE SVR_PriceHistory SET datChangedOn = now() - interval '10 days' WHERE intIDProduct = " + ids[0] + ";"
                        + " UPDATE Price SET numValue = 250, numValueWithVat = -2147483648 WHERE intIDProduct = " + ids[0]);
                    window.Show();
                    ModuleControl view = ProductsDesigner.ShowProducts(window);
                    ProductsDesigner.SelectCategory(view, "Knihy");

                    ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                    TabControl tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                    tabs.SelectedTab = tabs.TabPages["tpPrices"];
                    TabControl priceTabs = ProductsDesigner.Field<TabControl>(editor, "tcPriceLists");
                    System.Windows.Forms.DataVisualization.Charting.Chart chart = ProductsDesigner.Field<System.Windows.Forms.DataVisualization.Charting.Chart>(editor, "chart1");
                    Control error = ProductsDesigner.Field<Control>(editor, "lblPriceHistoryError");
                    // the prices the window draws, as each drawing of the chart shows them
                    System.Collections.Generic.List<double[]> drawn = new System.Collections.Generic.List<double[]>();
                    // Records the first series' distinct Y values at every paint. Distinct folds a
                    // price repeated across many days into one value, so K-1's ten days at 242
                    // followed by 302.5 reduce to {242, 302.5}.
                    chart.Paint += (sender, e) => drawn.Add(chart.Series[0].Points.Select(p => p.YValues[0]).Distinct().ToArray());
                    // Selecting the history tab is what makes the editor load and draw the chart.
                    priceTabs.SelectedTab = priceTabs.TabPages["tpPriceHistory"];
                    // Waits until some drawing has points or until the error label appears. The
                    // check below passes the label's text as its message, so a failure shows why.
                    Quaretix.InShop.Tests.EET.EETDesigner.WaitFor(() => drawn.Any(d => d.Length > 0) || error.Visible);
                    Assert.False(error.Visible, error.Text);
                    // the day's prices with VAT: 242, then 250 with the product's 21 %
                    Assert.True(chart.Visible);
                    // Only the latest drawing counts, since earlier paints may show partial data.
                    Assert.Equal(new[] { 242.0, 302.5 }, drawn.Last());
                    // The maximum-price label must have had its placeholder filled in.
                    Assert.DoesNotContain("{0}", ProductsDesigner.Field<Control>(editor, "lblMaxPriceInPeriod").Text);

                    // the editor's next product: its own history
                    ((Button)editor.FindForm().Controls.Find("btnNext", true).Single()).PerformClick();
                    Quaretix.InShop.Tests.EET.EETDesigner.WaitFor(() => drawn.Last().SequenceEqual(new[] { 484.0 }) || error.Visible);
                    Assert.False(error.Visible, error.Text);
                    ProductsDesigner.AssertNoWindowErrors();
                }
                finally
                {
                    // With no ids the delete is skipped, because an empty list would turn into "IN
                    // ()", which is not valid SQL.
                    string shopIds = string.Join(", ", ids);
                    if (ids.Count > 0)
                        shop.ExecuteNonQuery(System.Data.CommandType.Text, "DELETE FROM SVR_PriceHistory WHERE intIDProduct IN (" + shopIds + "); DELETE FROM ISObject WHERE intIDISObject IN "
                            + "(SELECT intIDISObject FROM Product WHERE intIDProduct IN (" + shopIds + ")); DELETE FROM Product WHERE intIDProduct IN (" + shopIds + ")");
                }
            }
        }

        /// <summary>
        /// K-2 already has a recommended relation to K-3, so moving between products can show
        /// whether the grid reloads for each product.
        /// </summary>
        [Fact]
        public void RelationAddedInVazby_IsSavedAndListedWithTheProductsNameAndCatalogueNumber()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product first = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                Product second = ProductsDesigner.AddProduct(core, books, "K-2", "Krakatit");
                Product third = ProductsDesigner.AddProduct(core, books, "K-3", "R.U.R.");
                second.AddNewCoupledProduct(third, CoupledProduct.EnumCoupledSignficance.RECOMMENDED);
                second.Save();
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                // Vazby's Add: the products' selection list, K-2 picked
                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                TabControl tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                tabs.SelectedTab = tabs.TabPages["tpRelations"];
                // The handler is registered before the Add click, because the selection dialog is
                // modal. It selects only the K-2 row, matching grid rows to DataCollection by
                // index, and then presses OK.
                ProductsDesigner.WhenShown<Quaretix.InShop.Designer.Codebooks.MasterModalDialog>(dialog =>
                {
                    Quaretix.InShop.Designer.Codebooks.BaseCodebook list = dialog.Codebook;
                    list.DataGrid.ClearSelection();
                    for (int i = 0; i < list.DataCollection.Count; i++)
                        list.DataGrid.Rows[i].Selected = ((Product)list.DataCollection[i]).CatalogueNumber == "K-2";
                    ((Button)dialog.Controls.Find("btnOK", true).Single()).PerformClick();
                });
                ProductsDesigner.Field<ToolStrip>(editor, "tsRelations").Items["btnAddRelation"].PerformClick();
                // The new relation must show up in the grid before saving.
                Assert.Equal(new[] { "Krakatit K-2" }, ListedRelations(editor));
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);
                // Exactly one row must link K-1 to K-2 with significance 3.
                Assert.Equal(1, ProductsDesigner.Scalar(core, "SELECT count(*) FROM CoupledProduct WHERE intIDProduct = " + first.IDProduct
                    + " AND intIDCoupledProduct = " + second.IDProduct + " AND intSignificance = 3"));

                // reopened, then the next product and back: each lists its own relations
                editor = ProductsDesigner.OpenProduct(view, "K-1");
                tabs = ProductsDesigner.Field<TabControl>(editor, "tcMain");
                tabs.SelectedTab = tabs.TabPages["tpRelations"];
                Assert.Equal(new[] { "Krakatit K-2" }, ListedRelations(editor));
                ((Button)editor.FindForm().Controls.Find("btnNext", true).Single()).PerformClick();
                Assert.Equal(new[] { "R.U.R. K-3" }, ListedRelations(editor));
                ((Button)editor.FindForm().Controls.Find("btnPrev", true).Single()).PerformClick();
                Assert.Equal(new[] { "Krakatit K-2" }, ListedRelations(editor));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// The relations the Vazby grid shows as "name catalogue number" (its last, empty row is for adding).
        /// </summary>
        static string[] ListedRelations(ProductsCodebookEdit editor)
        {
            // Rows are read by position up to RowCount. Rows without a Tag are skipped, which
            // drops the empty row, and cells 1 and 2 are joined with a space.
            DataGridView grid = ProductsDesigner.Field<DataGridView>(editor, "dgRelations");
            return Enumerable.Range(0, grid.RowCount).Select(i => grid.Rows[i]).Where(r => r.Tag != null)
                .Select(r => r.Cells[1].FormattedValue + " " + r.Cells[2].FormattedValue).ToArray();
        }

        /// <summary>
        /// The first-letter menu is built from the names in the list. Babička, Bylinky and Krakatit
        /// give "*", "B" and "K".
        /// </summary>
        [Fact]
        public void FirstLetter_FiltersTheList()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-2", "Bylinky");
                ProductsDesigner.AddProduct(core, books, "K-3", "Krakatit");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                // The button is searched for across every tool strip in the codebook, not in one
                // named strip.
                ToolStripDropDownButton letters = ProductsDesigner.AllControls(view.ProductsCodebook).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripItem>()).OfType<ToolStripDropDownButton>().Single(i => i.Name == "ddFirstChar");
                Assert.Equal(new[] { "*", "B", "K" }, letters.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                // "B" keeps only the names starting with B.
                letters.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "B").PerformClick();
                Assert.Equal(new[] { "K-1 Babička", "K-2 Bylinky" }, ProductsDesigner.ListedProducts(view));
                // "*" clears the filter, so all three products are back.
                letters.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "*").PerformClick();
                Assert.Equal(3, ProductsDesigner.ListedProducts(view).Length);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// AddItem opens a blank editor inside the selected category, and saving must link the new
        /// product to that category in Inlevels.
        /// </summary>
        [Fact]
        public void NewProduct_AddedInACategory_IsSavedThere()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                view.ProductsCodebook.AddItem();
                ProductsCodebookEdit editor = ProductsDesigner.OpenedEditor();
                ProductsDesigner.Type(editor, "leCatalogueNumber", "K-9");
                ProductsDesigner.Type(editor, "leProductName", "Nová kniha");
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);

                Assert.Equal("Nová kniha", ProductsDesigner.Scalar(core, "SELECT a.strName FROM ProductBaseLangAttrs a JOIN ProductBase b USING (intIDProductBase) WHERE b.strCatalogueNumber = 'K-9'"));
                Assert.Equal(1, ProductsDesigner.Scalar(core, "SELECT count(*) FROM Inlevels i JOIN Product p USING (intIDProduct) JOIN ProductBase b USING (intIDProductBase)"
                    + " WHERE b.strCatalogueNumber = 'K-9' AND i.intIDLevel = " + books.IDLevel));
                // The category is selected again so the list reloads and includes the new product.
                ProductsDesigner.SelectCategory(view, "Knihy");
                Assert.Contains("K-9 Nová kniha", ProductsDesigner.ListedProducts(view));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// The record menu's copy opens an editor filled from the selected product. Giving it a new
        /// catalogue number must store a second product with the same name, leaving the original in
        /// place.
        /// </summary>
        [Fact]
        public void CopiedProduct_IsSavedUnderItsOwnCatalogueNumber()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsDesigner.SelectProducts(view, "K-1");
                view.ProductsCodebook.RecordMenu.DropDownItems["tsCopyItem"].PerformClick();
                ProductsCodebookEdit editor = ProductsDesigner.OpenedEditor();
                Assert.Equal("Babička", ProductsDesigner.Field<Control>(editor, "leProductName").Text);
                ProductsDesigner.Type(editor, "leCatalogueNumber", "K-1B");
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                ProductsDesigner.Save(editor);

                Assert.Equal(new object[] { "Babička", "Babička" }, new[] { "K-1", "K-1B" }.Select(number => ProductsDesigner.Scalar(core,
                    "SELECT a.strName FROM ProductBaseLangAttrs a JOIN ProductBase b USING (intIDProductBase) WHERE b.strCatalogueNumber = '" + number + "'")));
                ProductsDesigner.SelectCategory(view, "Knihy");
                // Sorted by catalogue number, K-1 comes before K-1B.
                Assert.Equal(new[] { "K-1 Babička", "K-1B Babička" }, ProductsDesigner.ListedProducts(view));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// The Yes answer is queued before DeleteItem because the delete's question is modal.
        /// </summary>
        [Fact]
        public void DeletedProduct_LeavesTheList()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product deleted = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                ProductsDesigner.AddProduct(core, books, "K-2", "Krakatit");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsDesigner.SelectProducts(view, "K-1");
                // the question: delete the product (Yes), or only take it out of the category (No)
                ProductsDesigner.AnswerQuestions(DialogResult.Yes);
                view.ProductsCodebook.DeleteItem();

                // The deleted product is gone from the category's list.
                Assert.Equal(new[] { "K-2 Krakatit" }, ProductsDesigner.ListedProducts(view));
                // nor the root's list of every product: the product stays, its shop object marked deleted and the
                // deletion logged (change type 2), as the feeds' export and the exchange read a deleted product
                view.CategoryTreeViewControl.CategoryTreeView.SelectedNode = view.CategoryTreeViewControl.CategoryTreeView.Nodes[0];
                // Selecting the root node lists every product, and the deleted one must still be
                // missing there.
                Assert.Equal(new[] { "K-2 Krakatit" }, ProductsDesigner.ListedProducts(view));
                // Scalar returns one string: PostgreSQL's text of the boolean joined with the
                // count, so "true 1" means the object is marked deleted and has exactly one change
                // of type 2.
                Assert.Equal("true 1", ProductsDesigner.Scalar(core, "SELECT o.bitIsDeleted || ' ' || (SELECT count(*) FROM ISObjectChange c"
                    + " WHERE c.intIDISObject = o.intIDISObject AND c.intChangeType = 2) FROM Product p JOIN ISObject o USING (intIDISObject)"
                    + " WHERE p.intIDProduct = " + deleted.IDProduct));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// The source gets a price without VAT only, and a grid column for the price with VAT is
        /// added through DSG_GridColumn before the window opens, so the list's grid definition
        /// includes it. Mass replace then copies K-1's value to the selected rows, and K-2 must
        /// store 100 × 1.21 = 121.
        /// </summary>
        [Fact]
        public void MassReplacedPriceWithVat_IsCalculatedFromTheSourcesPrice()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                // the source's price without VAT only (the other one is calculated)
                Product source = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                source.EndPriceValue = 100;
                source.Save();
                Product other = ProductsDesigner.AddProduct(core, books, "K-2", "Krakatit");
                // the list shows the price with VAT (a column the user adds)
                core.DBEngineMod.ExecuteNonQuery(System.Data.CommandType.Text, "INSERT INTO DSG_GridColumn (strGridName, strName, strPropertyFullName, intOrdering, intWidth)"
                    + " VALUES ('CODEBOOK_GRID_ProductsCodebook', 'endpricewithvat', 'EndPriceValueWithVat', 7, 80)");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                // the list's mass replace of the price with VAT, from K-1's row to the selected rows
                ProductsCodebook codebook = view.ProductsCodebook;
                ProductsDesigner.SelectProducts(view, "K-1", "K-2");
                // Finds K-1's row index through DataCollection, so the call does not depend on how
                // the grid is sorted.
                int row = Enumerable.Range(0, codebook.DataCollection.Count).Single(i => ((Product)codebook.DataCollection[i]).CatalogueNumber == "K-1");
                // The column is matched by lower-cased name, since the stored name is lower case
                // and may not match the definition's case.
                int column = Enumerable.Range(0, codebook.DataGrid.GridDefinition.Columns.Count).Single(i => codebook.DataGrid.GridDefinition.Columns[i].Name.ToLower() == "endpricewithvat");
                // Answers in advance the confirmation that the mass replace raises.
                ProductsDesigner.AnswerNextQuestion(DialogResult.OK);
                // MassFieldReplace is non-public, so it is called through reflection with the
                // source row, the column and true.
                typeof(ProductsCodebook).GetMethod("MassFieldReplace", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(codebook, new object[] { row, column, true });

                // K-2 gets K-1's price with the product's 21 %
                Assert.Equal(121.0, ProductsDesigner.Scalar(core, "SELECT numValueWithVat FROM Price WHERE intIDProduct = " + other.IDProduct));
                ProductsDesigner.AssertNoWindowErrors();
            }
        }

        /// <summary>
        /// An empty catalogue number must be refused without changing the stored product.
        /// </summary>
        [Fact]
        public void EmptyCatalogueNumber_IsRefusedByTheEditor()
        {
            using (MainForm window = ProductsDesigner.Open())
            using (window.BusinessCore.DBEngineMod)
            {
                BusinessCore core = window.BusinessCore;
                Level books = ProductsDesigner.AddCategory(core, null, "Knihy");
                Product product = ProductsDesigner.AddProduct(core, books, "K-1", "Babička");
                window.Show();
                ModuleControl view = ProductsDesigner.ShowProducts(window);
                ProductsDesigner.SelectCategory(view, "Knihy");

                ProductsCodebookEdit editor = ProductsDesigner.OpenProduct(view, "K-1");
                ProductsDesigner.Type(editor, "leCatalogueNumber", "");
                // Two answers are queued, Yes to the save question and OK to the editor's message.
                // The returned list collects the texts of the questions that were actually asked.
                System.Collections.Generic.List<string> asked = ProductsDesigner.AnswerQuestions(DialogResult.Yes, DialogResult.OK);
                ProductsDesigner.Save(editor);

                // the save question, then the editor's message; the product keeps its number, the editor stays open
                Assert.Equal(2, asked.Count);
                Assert.Equal("K-1", ProductsDesigner.Scalar(core, "SELECT b.strCatalogueNumber FROM ProductBase b JOIN Product p USING (intIDProductBase) WHERE p.intIDProduct = " + product.IDProduct));
                // The editor's form stays visible, so the user can correct the number.
                Assert.True(editor.FindForm().Visible);
                ProductsDesigner.AssertNoWindowErrors();
            }
        }
    }
}
