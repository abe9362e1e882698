/*
 * Describes one payment method to the designer's payment codebook: its ID, display name, embedded
 * logo and a list of four settings built once, with labels from the language manager. After the
 * property grid creates its editors, the Expiration editor is made a left-aligned whole-number
 * box, and values of zero or below entered there become 30. The other interface members are empty
 * or return false.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using Quaretix.InShop.Designer.Modules;
using Quaretix.Utils;
using Quaretix.InShop.Designer.GUI.Dialogs;
namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments
{
    public class ISU : IPaymentInterface
    {
        /// <summary>
        /// Must be assigned before PaymentElements is first read, because the labels are fetched
        /// through its LanguageManager.
        /// </summary>
        DesignerInfrastructure infrastructure;
        /// <summary>
        /// Filled on first access and reused afterwards, so the labels are looked up only once.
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
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.ISU.png");
            }
        }
        public string PaymentID
        {
            get
            {
                return "ISU";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return "Internetový spotřebitelský úvěr, GE Money";
            }
        }
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    // AfterComponentsCreated and OnSettingNewValue reach Expiration as grid item
                    // 3, its position here, so inserting or reordering entries would make them act
                    // on another setting.
                    paymentElements.Add(new PaymentElement("ShopIdentity", infrastructure.LanguageManager.GetString(1058), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("EnforcePriceRounding", infrastructure.LanguageManager.GetString(1059), false, typeof(bool), false));
                    paymentElements.Add(new PaymentElement("Test", infrastructure.LanguageManager.GetString(991), false, typeof(bool), false));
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
        /// One component is cast to TextBox, CurrencyEdit and TextBoxBase in turn, so the
        /// Expiration editor must be a CurrencyEdit deriving from TextBox. The chained assignment
        /// clears both number formats, and MaxLength 3 allows at most three characters, such as
        /// 999.
        /// </summary>
        public void AfterComponentsCreated(object sender)
        {
            ((TextBox)((AVPropertyGrid)sender).Items[3].Component).TextAlign = HorizontalAlignment.Left;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[3].Component).IgnoreDecimalSeparator = true;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[3].Component).NumberFormat = 
                ((CurrencyEdit)((AVPropertyGrid)sender).Items[3].Component).TruncateNumberFormat = string.Empty;
            ((TextBoxBase)((AVPropertyGrid)sender).Items[3].Component).MaxLength = 3;
        }

        public void OnValueNeeded(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {

        }

        public void OnSettingNewValue(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {
            // Only Expiration is checked, matched by lowercased name. For example, 0 or -5 becomes
            // 30.0 through the ref parameter and is written to grid item 3 so the editor shows it.
            if (element.ValueName.ToLower().CompareTo("expiration") == 0)
                if ((double)value <= 0)
                {
                    value = Convert.ToDouble(30);
                    codebook.PropertyGrid.Items[3].Value = value;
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
