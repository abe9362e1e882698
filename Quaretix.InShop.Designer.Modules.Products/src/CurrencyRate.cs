using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Mass conversion of the prices of the selected products into another currency (the target
    /// currency) by a rate (or its reverse); prices already in the target currency are kept with
    /// NotOverWritePrices.
    /// </summary>
    public class CurrencyRate : MassPriceChangeForm
    {
        private readonly ComboBox cbTargetCurrency = new ComboBox();
        private readonly CurrencyEdit ceRate = new CurrencyEdit();
        private readonly CheckBox chkReverseRate = new CheckBox();
        private readonly CheckBox chkNotOverWritePrices = new CheckBox();

        public CurrencyRate()
        {
            cbTargetCurrency.DropDownStyle = ComboBoxStyle.DropDownList;
            chkReverseRate.AutoSize = chkNotOverWritePrices.AutoSize = true;
            chkReverseRate.Name = "chkReverseRate";
            chkNotOverWritePrices.Name = "chkNotOverWritePrices";
            ceRate.Value = 1;
            panel.Controls.AddRange(new Control[] { cbTargetCurrency, ceRate, chkReverseRate, chkNotOverWritePrices });
        }

        protected override void OnInfrastructureSet()
        {
            cbTargetCurrency.Items.Clear();
            for (int i = 0; i < Currencies.Count; i++)
                cbTargetCurrency.Items.Add(Currencies[i].Name);
            if (cbTargetCurrency.Items.Count > 0)
                cbTargetCurrency.SelectedIndex = 0;
            chkReverseRate.Text = Infrastructure.LanguageManager.GetString("CurrencyRate.chkReverseRate");
            chkNotOverWritePrices.Text = Infrastructure.LanguageManager.GetString("CurrencyRate.chkNotOverWritePrices");
        }

        public Currency TargetCurrency
        {
            get { return cbTargetCurrency.SelectedIndex < 0 ? null : Currencies[cbTargetCurrency.SelectedIndex]; }
        }

        public int TargetCurrencyID
        {
            get { return TargetCurrency == null ? int.MinValue : TargetCurrency.IDCurrency; }
        }

        public double Rate
        {
            get { return ceRate.Value; }
        }

        public bool ReverseRate
        {
            get { return chkReverseRate.Checked; }
        }

        public bool NotOverWritePrices
        {
            get { return chkNotOverWritePrices.Checked; }
        }
    }
}
