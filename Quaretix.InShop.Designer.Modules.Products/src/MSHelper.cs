using System.Drawing;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Conversions of the Designer's settings values.
    /// </summary>
    public class MSHelper
    {
        private static readonly MSHelper instance = new MSHelper();

        public static MSHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The font a settings value describes (as FontConverter writes it, e.g. "Tahoma, 8.25pt,
        /// style=Bold"); the default font when it describes none.
        /// </summary>
        public Font ValueToFont(string value)
        {
            if (string.IsNullOrEmpty(value))
                return SystemFonts.DefaultFont;
            try
            {
                return (Font)new FontConverter().ConvertFromInvariantString(value) ?? SystemFonts.DefaultFont;
            }
            catch (System.ArgumentException)
            {
                return SystemFonts.DefaultFont;
            }
        }
    }
}
