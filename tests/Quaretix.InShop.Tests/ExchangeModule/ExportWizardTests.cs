/*
 * Runs the exchange module's export wizard the way a list's export button opens it, and checks the
 * files it writes. Each test registers a handler with ExchangeDesigner.WhenShown before calling
 * designer.Invoke("ExportData", …), so Export drives the wizard as soon as it appears. Export
 * stores the finished page's result text in the static Result, which the assertion messages
 * include. Products added with AddProduct are removed in finally blocks, so a failing test does
 * not leave them to the next one. One test instead checks that an ExportProfile written to XML
 * reads its output encoding back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Quaretix.InShop.Designer;
using Quaretix.InShop.Designer.Modules.Exchange;
using Xunit;

namespace Quaretix.InShop.Tests.ExchangeModule
{
    /// <summary>
    /// The export wizard as a list's export button opens it (ExportData of the exchange module).
    /// </summary>
    [Collection("WinForms")]
    public class ExportWizardTests
    {
        /// <summary>
        /// Runs the export wizard through its pages to the folder: the settings, the template's
        /// fields, no filter, the run; the wizard is closed once the export has finished.
        /// </summary>
        public static void Export(WizzForm wizard, string folder)
        {
            // The folder must be entered while the first page is current, before any Next click
            // moves the wizard on.
            ExchangeDesigner.Find<TextBox>((Control)wizard.CurrentPage, "txFileName").Text = folder;
            wizard.NextButton.PerformClick();
            wizard.NextButton.PerformClick();
            wizard.NextButton.PerformClick();
            // When waits for the current page to hold an ExportFinished control, then reads its
            // lbResult text and closes the wizard.
            ExchangeDesigner.When(() => ((Control)wizard.CurrentPage).Controls.OfType<ExportFinished>().FirstOrDefault(), finished =>
            {
                Result = finished.Controls.Find("lbResult", true).Single().Text;
                wizard.Close();
            });
        }

        /// <summary>
        /// Static, so it outlives the wizard and is shared by all tests; if an export never
        /// finishes, it still holds the text from an earlier test, or null.
        /// </summary>
        public static string Result;

        [Fact]
        public void ExportsTheProductsToXml()
        {
            // The product must exist before the Designer opens, and RemoveProducts in finally
            // removes it even when an assertion fails.
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    ExchangeDesigner.WhenShown<WizzForm>(wizard => Export(wizard, designer.Dir));
                    // The arguments give the list type, a fresh GUID, null and the format; the
                    // file that follows is named after the list type with the format's extension,
                    // here PRODUCT.xml.
                    designer.Invoke("ExportData", "PRODUCT", Guid.NewGuid().ToString(), null, "XML");

                    string file = Path.Combine(designer.Dir, "PRODUCT.xml");
                    // On failure, the message carries the wizard's result text and the folder's
                    // files, showing what was written instead.
                    Assert.True(File.Exists(file), Result + " " + string.Join(", ", Directory.GetFiles(designer.Dir)));
                    XmlDocument document = new XmlDocument();
                    document.Load(file);
                    // The product is found under DATA by its UniqueID attribute X-1, with NAME and
                    // EAN as child elements.
                    XmlNode product = document.SelectSingleNode("/DATA/PRODUCT[@UniqueID='X-1']");
                    Assert.Equal("Hrnek", product.SelectSingleNode("NAME").InnerText);
                    Assert.Equal("123", product.SelectSingleNode("EAN").InnerText);
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// With an XSLT template chosen on the settings page, the exported file is transformed in
        /// place (the transformation's input and output are the one file).
        /// </summary>
        [Fact]
        public void TransformsTheExportedFileWithAnXslt()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    // The stylesheet outputs text, writing UniqueID=NAME; for each DATA/PRODUCT,
                    // so the single product yields X-1=Hrnek;.
                    string xslt = Path.Combine(designer.Dir, "names.xslt");
                    File.WriteAllText(xslt, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/>"
                        + "<xsl:template match='/'><xsl:for-each select='DATA/PRODUCT'><xsl:value-of select='@UniqueID'/>=<xsl:value-of select='NAME'/>;</xsl:for-each></xsl:template></xsl:stylesheet>");
                    ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                    {
                        // The transform options are set on the first page before Export enters the
                        // folder and moves on.
                        ExchangeDesigner.Find<CheckBox>((Control)wizard.CurrentPage, "chkTransform").Checked = true;
                        ExchangeDesigner.Find<TextBox>((Control)wizard.CurrentPage, "tbXsltTemplate").Text = xslt;
                        Export(wizard, designer.Dir);
                    });
                    designer.Invoke("ExportData", "PRODUCT", Guid.NewGuid().ToString(), null, "XML");

                    string file = Path.Combine(designer.Dir, "PRODUCT.xml");
                    Assert.True(File.Exists(file), Result);
                    // The file keeps its .xml name but now holds only the transformation's text
                    // output.
                    Assert.Equal("X-1=Hrnek;", File.ReadAllText(file));
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// The products list's export of the whole catalogue (Export dat → Celý katalog): its
        /// lists in one file.
        /// </summary>
        [Fact]
        public void ExportsTheWholeCatalogue()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    ExchangeDesigner.WhenShown<WizzForm>(wizard => Export(wizard, designer.Dir));
                    // CATALOGUE gathers several lists into one file; the assertions find entries
                    // in its LANGUAGES and PRODUCTS sections by ISObjectType and UniqueID, and ?.
                    // turns a missing node into a failed comparison instead of an exception.
                    designer.Invoke("ExportData", "CATALOGUE", Guid.NewGuid().ToString(), null, "XML");

                    string file = Path.Combine(designer.Dir, "CATALOGUE.xml");
                    Assert.True(File.Exists(file), Result + " " + string.Join(", ", Directory.GetFiles(designer.Dir)));
                    XmlDocument document = new XmlDocument();
                    document.Load(file);
                    Assert.Equal("Čeština", document.SelectSingleNode("/DATA/LANGUAGES/*[@ISObjectType='LANGUAGE' and @UniqueID='CS']/NAME")?.InnerText);
                    Assert.Equal("Hrnek", document.SelectSingleNode("/DATA/PRODUCTS/*[@ISObjectType='PRODUCT' and @UniqueID='X-1']/NAME")?.InnerText);
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        /// <summary>
        /// A saved profile keeps the CSV's output encoding: it is read back from what was stored.
        /// </summary>
        [Fact]
        public void AProfileKeepsItsOutputEncoding()
        {
            // The designer is opened around the profile round trip and is not otherwise used here.
            using (ExchangeDesigner designer = new ExchangeDesigner())
            {
                ExportData data = new ExportData();
                data.OutputEncoding = System.Text.Encoding.UTF8;
                XmlDocument document = new XmlDocument();
                XmlNode node = document.AppendChild(document.CreateElement("ExportProfile"));
                // The profile writes the data's settings into the ExportProfile element, and a
                // second profile built from that node must return UTF8.
                new ExportProfile(data).ToXml(node);

                Assert.Equal(System.Text.Encoding.UTF8, new ExportProfile(node).OutputEncoding);
            }
        }

        /// <summary>
        /// A text export with the columns separated by "tabulátor", chosen in its options group.
        /// </summary>
        [Fact]
        public void ExportsTheProductsToTextSeparatedByTabs()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    bool enabled = false;
                    ExchangeDesigner.WhenShown<WizzForm>(wizard =>
                    {
                        // The CSV options group's Enabled state is read as the page opens and
                        // checked after the export, and the expected tab-separated lines depend on
                        // entry 2 of cbColumnSeparator.
                        enabled = ExchangeDesigner.Find<GroupBox>((Control)wizard.CurrentPage, "gbFormatCSV").Enabled;
                        ExchangeDesigner.Find<ComboBox>((Control)wizard.CurrentPage, "cbColumnSeparator").SelectedIndex = 2;
                        Export(wizard, designer.Dir);
                    });
                    designer.Invoke("ExportData", "PRODUCT", Guid.NewGuid().ToString(), null, "TXT");

                    Assert.True(enabled);
                    // A header of column names comes first, then one line per product, with tabs
                    // between columns and no quotes.
                    Assert.Equal(new[] { "UniqueID\tCATALOGUENUMBER\tNAME\tEAN", "X-1\tX-1\tHrnek\t123" }, File.ReadAllLines(Path.Combine(designer.Dir, "PRODUCT.txt")));
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }

        [Fact]
        public void ExportsTheProductsToCsv()
        {
            ExchangeDesigner.AddProduct("X-1", "Hrnek", "123");
            try
            {
                using (ExchangeDesigner designer = new ExchangeDesigner())
                {
                    ExchangeDesigner.WhenShown<WizzForm>(wizard => Export(wizard, designer.Dir));
                    designer.Invoke("ExportData", "PRODUCT", Guid.NewGuid().ToString(), null, "CSV");

                    // The separator is left at its default here, and the expected lines quote
                    // every value and separate columns with semicolons.
                    Assert.Equal(new[] { "\"UniqueID\";\"CATALOGUENUMBER\";\"NAME\";\"EAN\"", "\"X-1\";\"X-1\";\"Hrnek\";\"123\"" },
                        File.ReadAllLines(Path.Combine(designer.Dir, "PRODUCT.csv")));
                }
            }
            finally
            {
                ExchangeDesigner.RemoveProducts();
            }
        }
    }
}
