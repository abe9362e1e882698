// Stand-in for HtmlRenderer.PdfSharp's PdfGenerator (the library is not served by NuGet). It hands
// the rendering to the Debian program weasyprint (package "weasyprint", found on PATH), with the
// page size of the config as a user stylesheet, and opens the PDF it writes with PDFsharp.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    public static class PdfGenerator
    {
        public static PdfDocument GeneratePdf(string html, PdfGenerateConfig config)
        {
            XSize size = config.ManualPageSize;
            if (config.PageSize != PageSize.Undefined)
            {
                size = PageSizeConverter.ToSize(config.PageSize);
                if (config.PageOrientation == PageOrientation.Landscape)
                    size = new XSize(size.Height, size.Width);
            }
            string dir = Path.Combine(Path.GetTempPath(), "htmlrenderer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string htmlFile = Path.Combine(dir, "in.html"), cssFile = Path.Combine(dir, "page.css"), pdfFile = Path.Combine(dir, "out.pdf");
                File.WriteAllText(htmlFile, html, Encoding.UTF8);
                // The config's margins are ignored in this stub, so each page has margin 0 and the
                // content uses the whole page. HtmlRenderer.PdfSharp instead lays the content
                // inside the MarginTop, MarginBottom, MarginLeft and MarginRight of
                // PdfGenerateConfig.
                File.WriteAllText(cssFile, string.Format(CultureInfo.InvariantCulture, "@page {{ size: {0}pt {1}pt !important; margin: 0 }}", size.Width, size.Height));
                var psi = new ProcessStartInfo("weasyprint", $"-e utf-8 -s \"{cssFile}\" \"{htmlFile}\" \"{pdfFile}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                };
                using (Process p = Process.Start(psi))
                {
                    p.StandardOutput.ReadToEndAsync();
                    string errors = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                        throw new InvalidOperationException("weasyprint failed: " + errors);
                }
                return PdfReader.Open(new MemoryStream(File.ReadAllBytes(pdfFile)), PdfDocumentOpenMode.Modify);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
