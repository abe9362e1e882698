// Stand-in for HtmlRenderer.PdfSharp's PdfGenerateConfig (the library is not served by NuGet):
// only the members the project calls.
using PdfSharp;
using PdfSharp.Drawing;

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    /// <summary>
    /// Page setup for PdfGenerator: a named PageSize (turned by PageOrientation), or, while
    /// PageSize is Undefined, ManualPageSize in points.
    /// </summary>
    public class PdfGenerateConfig
    {
        public PageSize PageSize { get; set; }
        public PageOrientation PageOrientation { get; set; }
        public XSize ManualPageSize { get; set; }

        public static XSize MilimitersToUnits(double width, double height)
        {
            return new XSize(width / 25.4 * 72, height / 25.4 * 72);
        }
    }
}
