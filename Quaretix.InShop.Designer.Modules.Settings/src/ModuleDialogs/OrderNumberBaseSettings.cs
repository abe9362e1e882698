using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.Modules.Settings.SettingsControls;

namespace Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs
{
    /// <summary>
    /// The editor of one part of the order number (beside the list of parts on the order settings
    /// page): it raises DataChanged when the user changes the part, unless DisabledEvents is set
    /// while the page fills it.
    /// </summary>
    public class OrderNumberBaseSettings : UserControl
    {
        public DesignerInfrastructure Infrastructure { get; set; }

        public bool DisabledEvents { get; set; }

        public event DataChangedEventHandler DataChanged;

        protected void OnDataChanged(object sender, System.EventArgs e)
        {
            if (!DisabledEvents && DataChanged != null)
                DataChanged(this);
        }

        private int _nextTop = 4;

        /// <summary>
        /// A label above an editor, the rows from top to bottom in the order they are added.
        /// </summary>
        protected void AddRow(string labelName, string text, Control editor)
        {
            Label label = new Label();
            label.Name = labelName;
            label.Text = text;
            label.SetBounds(4, _nextTop, 200, 16);
            editor.SetBounds(4, _nextTop + 18, 200, editor.Height);
            Controls.Add(label);
            Controls.Add(editor);
            _nextTop = editor.Bottom + 8;
        }
    }
}
