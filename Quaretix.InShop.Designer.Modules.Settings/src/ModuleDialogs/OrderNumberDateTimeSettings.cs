using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Dialogs.ModuleDialogs
{
    /// <summary>
    /// The editor of the date in the order number: its .NET date format (offered: yyyyMMdd, yyyy,
    /// yy, yyMM, yyMMdd; or typed).
    /// </summary>
    public class OrderNumberDateTimeSettings : OrderNumberBaseSettings
    {
        private readonly ComboBox cbDateFormat = new ComboBox();

        public OrderNumberDateTimeSettings()
        {
            cbDateFormat.Name = "cbDateFormat";
            cbDateFormat.Items.AddRange(new object[] { "yyyyMMdd", "yyyy", "yy", "yyMM", "yyMMdd" });
            AddRow("lblDateFormat", "Formát data", cbDateFormat);
            cbDateFormat.TextChanged += OnDataChanged;
        }

        public string DateFormat
        {
            get { return cbDateFormat.Text; }
            set { cbDateFormat.Text = value; }
        }
    }
}
