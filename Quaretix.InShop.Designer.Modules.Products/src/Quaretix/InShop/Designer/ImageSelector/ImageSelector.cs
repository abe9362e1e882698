using System;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.ImageSelector
{
    /// <summary>
    /// Lets the user choose a picture: a file of this computer, or an address of a picture on the
    /// web typed into the file name box.
    /// </summary>
    public static class ImageSelector
    {
        /// <summary>
        /// False when the user cancelled; multiSelect lets the dialog take several files (the
        /// first is returned).
        /// </summary>
        public static bool SelectImage(DesignerInfrastructure infrastructure, out string fileName, out bool isUrl, out ImageSelectorReturnType returnType, bool multiSelect)
        {
            fileName = null;
            isUrl = false;
            returnType = ImageSelectorReturnType.Path;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "*.jpg;*.jpeg;*.png;*.gif;*.bmp|*.jpg;*.jpeg;*.png;*.gif;*.bmp|*.*|*.*";
                dialog.Multiselect = multiSelect;
                dialog.CheckFileExists = false;
                dialog.ValidateNames = false;
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                fileName = dialog.FileName;
            }
            string name = System.IO.Path.GetFileName(fileName);
            if (name.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || name.StartsWith("https:", StringComparison.OrdinalIgnoreCase)
                || fileName.StartsWith("http:", StringComparison.OrdinalIgnoreCase) || fileName.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
            {
                fileName = fileName.Substring(fileName.IndexOf("http", StringComparison.OrdinalIgnoreCase));
                isUrl = true;
                returnType = ImageSelectorReturnType.Url;
            }
            return true;
        }
    }
}
