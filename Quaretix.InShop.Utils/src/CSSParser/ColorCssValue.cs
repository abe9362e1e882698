using System.Drawing;

namespace Quaretix.InShop.Utils.CSSParser
{
    /// <summary>
    /// A CSS colour value: a colour name or #RRGGBB (#RGB is read too); alpha is not kept.
    /// </summary>
    public class ColorCssValue
    {
        public ColorCssValue(Color color)
        {
            Color = color;
            RawValue = ColorTranslator.ToHtml(color);
        }

        public ColorCssValue(string css)
        {
            RawValue = css;
            Color = ColorTranslator.FromHtml(css.Trim());
        }

        public string RawValue { get; }
        public Color Color { get; }
    }
}
