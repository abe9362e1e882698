using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs
{
    /// <summary>
    /// The editor of the customer number in the order number: its .NET number format (e.g. 00000
    /// for five digits with leading zeros).
    /// </summary>
    public class OrderNumberCustomerNumberSettings : OrderNumberBaseSettings
    {
        private readonly ComboBox cbFormat = new ComboBox();

        public OrderNumberCustomerNumberSettings()
        {
            cbFormat.Name = "cbFormat";
            cbFormat.Items.AddRange(new object[] { "0", "00000", "000000" });
            AddRow("lblFormat", "Formát čísla", cbFormat);
            cbFormat.TextChanged += OnDataChanged;
        }

        public string Format
        {
            get { return cbFormat.Text; }
            set { cbFormat.Text = value; }
        }
    }
}
