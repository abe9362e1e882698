/*
 * Checks PdfUtils by reopening its output with PdfSharp. htmlToPdf must produce a one-page
 * document of the requested size, and writeToPdf must add text only to the pages that its
 * AddPdfTextSetting chooses.
 */
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Quaretix.InShop.Utils.Pdf;
using Xunit;

namespace Quaretix.InShop.Tests.Utils
{
    public class PdfUtilsTests
    {
        /// <summary>
        /// Sizes are compared in rounded points. 100x150 in millimetres gives 100/25.4*72 = 283.46
        /// and 150/25.4*72 = 425.20, so 283 by 425. The leading minus on A5 makes the page wider
        /// than high, 595 by 420.
        /// </summary>
        [Theory]
        [InlineData("-A5", 595, 420)]
        [InlineData("100x150", 283, 425)]
        public void HtmlToPdf_RendersOnTheGivenPageSize(string pageSize, int width, int height)
        {
            byte[] pdf = PdfUtils.htmlToPdf("<html><body><p>Příliš žluťoučký kůň</p></body></html>", pageSize);

            PdfDocument doc = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
            Assert.Equal(1, doc.PageCount);
            Assert.Equal(width, (int)System.Math.Round(doc.Pages[0].Width.Point));
            Assert.Equal(height, (int)System.Math.Round(doc.Pages[0].Height.Point));
        }

        [Fact]
        public void WriteToPdf_StampsOnlyThePagesTheSettingChooses()
        {
            string file = Path.GetTempFileName();
            using (var source = new PdfDocument())
            {
                for (int i = 0; i < 3; i++)
                    source.AddPage();
                source.Save(file);
            }
            var setting = new AddPdfTextSetting("Position=BOTTOMRIGHT;TextColor=#FF0000;UseBackground=True;OnPages=EACHSECOND");

            byte[] pdf = PdfUtils.writeToPdf(file, "LIC-123\nsecond line", setting);

            PdfDocument doc = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import);
            Assert.Equal(3, doc.PageCount);
            // Tj is the PDF operator that shows text, so finding it in a page's merged content
            // stream marks a stamped page. EACHSECOND stamps the first and third of the three
            // pages.
            Assert.Equal(new[] { true, false, true }, new[] { 0, 1, 2 }.Select(i => System.Text.Encoding.ASCII.GetString(doc.Pages[i].Contents.CreateSingleContent().Stream.UnfilteredValue).Contains("Tj")));
            File.Delete(file);
        }
    }
}
