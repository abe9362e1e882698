using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Exchange;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The import wizard as a list's import buttons open it (ImportXmlData, ImportCSVData of the
    /// exchange module), on the files the export wizard wrote.
    /// </summary>
    [Collection("WinForms")]
    public class ImportWizardTests
    {
        /// <summary>
        /// Runs the import wizard through its pages: the file, the kind's settings, the run; once the
        /// import has finished, its protocol is opened from the last page and the wizard is closed.
        /// </summary>
        public static void Import(WizzForm wizard, string file)
        {
            ((ImportUserControl)wizard.CurrentPage).SetFile(file);
            for (int i = 0; i < wizard.Pages.Count && !(wizard.CurrentPage is ImportUserFinish); i++)
                wizard.NextButton.PerformClick();
            Stopped = wizard.CurrentPage.GetType().Name;
            ExchangeDesigner.When(() => ((Control)wizard.CurrentPage).Controls.OfType<ImportFinished>().FirstOrDefault(), finished =>
            {
                ExchangeDesigner.WhenShown<ProtocolForm>(form =>
                {
                    // the protocol shown, as "Odeslat protokol" sends it
                    Protocol = form.Protocol;
                    form.Close();
                });
                ExchangeDesigner.Find<Button>(finished, "btnShowProtocol").PerformClick();
                wizard.Close();
            });
        }

        static string Stopped, Protocol;

        static void RoundTrip(string format, string file)
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    ExchangeDesigner.WhenShown<WizzForm>(wizard => ExportWizardTests.Export(wizard, designer.Dir));
                    designer.Invoke("ExportData", "PRODUCT", Guid.NewGuid().ToString(), null, format);
                    ExchangeDesigner.RemoveProducts();
                    // under a name of its own (the import reads the file it is given, not its kind's)
                    string renamed = Path.Combine(designer.Dir, "vyrobky" + Path.GetExtension(file));
                    File.Move(Path.Combine(designer.Dir, file), renamed);

                    ExchangeDesigner.WhenShown<WizzForm>(wizard => Import(wizard, renamed));
                    designer.Invoke(format == "XML" ? "ImportXmlData" : "ImportCSVData", "PRODUCT");

                    Assert.True(Stopped == "ImportUserFinish", Stopped);
                    Assert.Equal(new[] { "X-1 Hrnek 123" }, ExchangeDesigner.Products());
                    Assert.Contains("<METHOD>ONLYIMPORT</METHOD>", Protocol);
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        [Fact]
        public void ImportsTheExportedProductsFromXml()
        {
            RoundTrip("XML", "PRODUCT.xml");
        }

        [Fact]
        public void ImportsTheExportedProductsFromCsv()
        {
            RoundTrip("CSV", "PRODUCT.csv");
        }

        /// <summary>
        /// A CSV file without the column of the products' key (the field of their list): the wizard
        /// says so and stays on the file's page.
        /// </summary>
        [Fact]
        public void ReportsTheMissingColumnOfACsvFile()
        {
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                string file = Path.Combine(designer.Dir, "PRODUCT.csv");
                File.WriteAllLines(file, new[] { "\"CATALOGUENUMBER\";\"NAME\";\"EAN\"", "\"X-1\";\"Hrnek\";\"123\"" });
                string report = null;
                ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                {
                    ((ImportUserControl)wizard.CurrentPage).SetFile(file);
                    ExchangeDesigner.WhenShown<Quaretix.InShop.Designer.GUI.Dialogs.HTMLDialog>(dialog =>
                    {
                        report = AllTexts(dialog);
                        dialog.Close();
                    });
                    wizard.NextButton.PerformClick();
                    Stopped = wizard.CurrentPage.GetType().Name;
                    wizard.Close();
                });
                designer.Invoke("ImportCSVData", "PRODUCT");

                Assert.Equal("ImportUserControl", Stopped);
                Assert.Contains("chybí sloupec pole Výrobky", report);
                Assert.Empty(ExchangeDesigner.Products());
            }
        }

        static string AllTexts(Control control)
        {
            return control.Text + " " + string.Join(" ", control.Controls.Cast<Control>().Select(AllTexts));
        }
    }
}
