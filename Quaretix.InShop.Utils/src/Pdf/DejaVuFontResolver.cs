using System.IO;
using PdfSharp.Fonts;

namespace Quaretix.InShop.Utils.Pdf
{
    /// <summary>
    /// Serves every font family as DejaVu Sans (Debian's fonts-dejavu-core) in its bold and
    /// oblique faces.
    /// </summary>
    class DejaVuFontResolver : IFontResolver
    {
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string face = (isBold ? "Bold" : "") + (isItalic ? "Oblique" : "");
            return new FontResolverInfo(face.Length == 0 ? "DejaVuSans" : "DejaVuSans-" + face);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/" + faceName + ".ttf");
        }
    }
}
