/*
 * Adds one labelled text box row to the order-number settings editor, exposes its text as
 * UserText, and reports each edit through the base class's change handler.
 */
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs
{
    /// <summary>
    /// The editor of a fixed text of the order number.
    /// </summary>
    public class OrderNumberUserTextSettings : OrderNumberBaseSettings
    {
        private readonly TextBox tbUserText = new TextBox();

        public OrderNumberUserTextSettings()
        {
            tbUserText.Name = "tbUserText";
            AddRow("lblUserText", "Text", tbUserText);
            tbUserText.TextChanged += OnDataChanged;
        }

        public string UserText
        {
            get { return tbUserText.Text; }
            // Setting a different text from code also raises TextChanged, so OnDataChanged fires
            // then too.
            set { tbUserText.Text = value; }
        }
    }
}
