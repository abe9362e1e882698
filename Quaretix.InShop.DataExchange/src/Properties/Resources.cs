using System.Drawing;

namespace Quaretix.InShop.DataExchange.Properties
{
    /// <summary>
    /// The images of the data exchange: none48, the picture stored instead of a file that cannot
    /// be read as an image (a blank 48 x 48 placeholder; the original image is not in the tree).
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap none48
        {
            get { return new Bitmap(48, 48); }
        }
    }
}
