using System;
using System.Drawing;
using System.IO;

namespace Quaretix.Utils
{
    /// <summary>
    /// Reads resources embedded in an assembly by their manifest name.
    /// </summary>
    public static class ResourceHelper
    {
        /// <summary>
        /// The image embedded under the name in the assembly of the type; null when there is none.
        /// </summary>
        public static Image GetImage(Type type, string resourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return null;
                return new Bitmap(Image.FromStream(stream));
            }
        }
    }
}
