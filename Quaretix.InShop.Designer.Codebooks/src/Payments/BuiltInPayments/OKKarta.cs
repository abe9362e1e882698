/*
 * Describes the OK Karta payment method to the payment codebook: ID, display name, embedded logo
 * and three settings whose labels come from the language manager. Once the grid has created its
 * editors, the Expiration editor is limited to three left-aligned characters without number
 * formatting, and an Expiration of zero or below is replaced by 30. Other interface members are
 * empty or return false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.Utils;
namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments
{
    public class OKKarta : IPaymentInterface
    {
        DesignerInfrastructure infrastructure;
        /// <summary>
        /// Built on the first read of PaymentElements, which needs Infrastructure to be set by
        /// then.
        /// </summary>
        List<PaymentElement> paymentElements;
        public Quaretix.InShop.Designer.Modules.DesignerInfrastructure Infrastructure
        {
            get
            {
                return infrastructure;
            }
            set
            {
                infrastructure = value;
            }
        }
        public Image PaymetLogo
        {
            get
            {
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.OKKARTA.png");
            }
        }
        public string PaymentID
        {
            get
            {
                return "OKKARTA";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return "OK Karta, GE Money";
            }
        }
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    // Expiration is third here, matching grid item 2 used in
                    // AfterComponentsCreated and OnSettingNewValue, so adding an entry before it
                    // would shift that index.
                    paymentElements.Add(new PaymentElement("ShopIdentity", infrastructure.LanguageManager.GetString(1015), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("IdentParam1", infrastructure.LanguageManager.GetString(1016), string.Empty, typeof(string), false));
                    // int.MinValue is only the starting default.
                    paymentElements.Add(new PaymentElement("Expiration", infrastructure.LanguageManager.GetString(996), int.MinValue, typeof(int), false));

                }
                return paymentElements;
            }
        }
        public bool OnButtonClick(int elementIndex)
        {
            return false;
        }
        /// <summary>
        /// The Expiration component is treated both as a TextBox and as a CurrencyEdit, so it must
        /// be a CurrencyEdit deriving from TextBox. NumberFormat and TruncateNumberFormat are both
        /// set to empty by one chained assignment.
        /// </summary>
        public void AfterComponentsCreated(object sender)
        {
            ((TextBox)((AVPropertyGrid)sender).Items[2].Component).TextAlign = HorizontalAlignment.Left;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[2].Component).IgnoreDecimalSeparator = true;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[2].Component).NumberFormat =
                ((CurrencyEdit)((AVPropertyGrid)sender).Items[2].Component).TruncateNumberFormat = string.Empty;
            ((TextBoxBase)((AVPropertyGrid)sender).Items[2].Component).MaxLength = 3;
        }

        public void OnValueNeeded(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {

        }

        public void OnSettingNewValue(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {
            // Changes only Expiration. A value like -1 becomes 30.0 for the caller and is pushed
            // into grid item 2, so the displayed value matches.
            if (element.ValueName.ToLower().CompareTo("expiration") == 0)
                if ((double)value <= 0)
                {
                    value = Convert.ToDouble(30);
                    codebook.PropertyGrid.Items[2].Value = value;
                }
        }
        public void ShowPaymentForm(Codebooks.PaymentsCodebookEdit codebook)
        {

        }
        public bool ShowFormButton
        {
            get
            {

                return false;
            }
        }
        public void AddOnTabControl(TabControl tabControl)
        {
        }

        public event EventHandler DataChanged;

        public void SaveData()
        {
        }
    }
}
