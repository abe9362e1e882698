using System.Windows.Forms;
using Quaretix.InShop.Designer.Languages;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
    /// <summary>
    /// Shows an HTMLDialog with the usual buttons and icon and returns the user's choice. With a
    /// language manager, OK and Cancel get their captions from its numbered texts.
    /// </summary>
    public static class StandardHTMLDialog
    {
        /// <summary>Numbered texts of the OK and Cancel captions.</summary>
        private const int OkTextId = 10;
        private const int CancelTextId = 13;

        public static DialogResult Show(string caption, string message, MessageBoxButtons buttons)
        {
            return Show(caption, message, buttons, MessageBoxIcon.None, null);
        }

        public static DialogResult Show(string caption, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(caption, message, buttons, icon, null);
        }

        public static DialogResult Show(string caption, string message, MessageBoxButtons buttons, MessageBoxIcon icon, LanguageManager languageManager)
        {
            return Show(caption, message, buttons, icon, null, languageManager);
        }

        /// <summary>
        /// The dialog with the image as its icon.
        /// </summary>
        public static DialogResult Show(string caption, string message, MessageBoxButtons buttons, System.Drawing.Image image)
        {
            return Show(caption, message, buttons, MessageBoxIcon.None, image, null);
        }

        /// <summary>
        /// The dialog with the first image of images as its icon.
        /// </summary>
        public static DialogResult Show(string caption, string message, MessageBoxButtons buttons, ImageList images, LanguageManager languageManager)
        {
            return Show(caption, message, buttons, MessageBoxIcon.None, images != null && images.Images.Count > 0 ? images.Images[0] : null, languageManager);
        }

        private static DialogResult Show(string caption, string message, MessageBoxButtons buttons, MessageBoxIcon icon, System.Drawing.Image image, LanguageManager languageManager)
        {
            using (HTMLDialog dialog = new HTMLDialog())
            {
                dialog.MessageBoxIcon = icon;
                if (image != null)
                    dialog.IconImage = image;
                if (languageManager != null)
                    dialog.ButtonText = delegate(DialogResult result)
                    {
                        if (result == DialogResult.OK)
                            return languageManager.GetString(OkTextId);
                        if (result == DialogResult.Cancel)
                            return languageManager.GetString(CancelTextId);
                        return null;
                    };
                return dialog.Show(caption, message, buttons);
            }
        }
    }
}
