using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.GUI.Dialogs
{
    /// <summary>
    /// Asks the user for one text in an InputQueryForm: caption is the window's title, the header
    /// bar shows panelCaption (or headerCaption when that is empty), editCaption is the edit's
    /// caption and value its first text. Returns true with the text when the user confirms.
    /// </summary>
    public static class InputQuery
    {
        /// <summary>Numbered texts of the OK and Cancel captions.</summary>
        private const int OkTextId = 10;
        private const int CancelTextId = 13;

        public static bool Show(string caption, string headerCaption, string panelCaption, string editCaption, string value,
            DesignerInfrastructure infrastructure, out string result)
        {
            using (InputQueryForm form = new InputQueryForm())
            {
                form.Text = caption ?? string.Empty;
                form.ThinPanel.Text = string.IsNullOrEmpty(panelCaption) ? headerCaption : panelCaption;
                form.LabeledEdit.LabelText = editCaption;
                form.LabeledEdit.Text = value ?? string.Empty;
                if (infrastructure != null && infrastructure.LanguageManager != null)
                {
                    string ok = infrastructure.LanguageManager.GetString(OkTextId);
                    string cancel = infrastructure.LanguageManager.GetString(CancelTextId);
                    if (!string.IsNullOrEmpty(ok))
                        form.ButtonOK.Text = ok;
                    if (!string.IsNullOrEmpty(cancel))
                        form.ButtonCancel.Text = cancel;
                }
                bool confirmed = form.ShowDialog(Form.ActiveForm) == DialogResult.OK;
                result = confirmed ? form.LabeledEdit.Text : value;
                return confirmed;
            }
        }
    }
}
