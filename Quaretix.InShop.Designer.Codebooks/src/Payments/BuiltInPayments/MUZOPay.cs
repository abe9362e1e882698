/*
 * Registers MUZO with the designer's payment codebook through IPaymentInterface: a fixed ID and
 * name, a logo from the project resources, and six settings built once from Infrastructure's
 * LanguageManager. Two settings are booleans that start false and four are strings that start
 * empty. The hooks that could adjust editors, rewrite values or add tabs are empty here, so the
 * designer's default editors decide how each value is entered.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Codebooks.Properties;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments
{
    /// <summary>
    /// Built-in payment plug-in for MUZO, shown with the GPWebPay logo. It collects the shop
    /// identity, certificate file and password, and a provider code.
    /// </summary>
    public class MUZOPay : IPaymentInterface
    {
        /// <summary>
        /// Set through Infrastructure and read only by PaymentElements for its labels.
        /// </summary>
        private DesignerInfrastructure infrastructure;
        /// <summary>
        /// Null until the first read of PaymentElements; afterwards the same list is returned, so
        /// the labels are looked up only once.
        /// </summary>
        private List<PaymentElement> paymentElements;

        #region IPaymentInterface Members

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
                return Resources.GPWebPay;
            }
        }

        public string PaymentID
        {
            get 
            {
                return "MUZOPAY";
            }
        }

        public string PaymentFriendlyName
        {
            get
            {
                return "MUZO";
            }
        }

        /// <summary>
        /// Built on first read and cached; Infrastructure must be set before that. Entry checks
        /// come only from the value mask on the provider code, since AfterComponentsCreated does
        /// nothing here.
        /// </summary>
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    paymentElements.Add(new PaymentElement("ShopIdentity", infrastructure.LanguageManager.GetString(1000), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("DEPOSIT_FLAG", infrastructure.LanguageManager.GetString(1001), false, typeof(bool), false));
                    paymentElements.Add(new PaymentElement("Test", infrastructure.LanguageManager.GetString(991), false, typeof(bool), false));
                    // File name and password are plain strings with empty defaults; nothing here
                    // checks that the file exists or that the password fits it.
                    paymentElements.Add(new PaymentElement("CERT_FILE_NAME", infrastructure.LanguageManager.GetString(1002), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("CERT_PASSWORD", infrastructure.LanguageManager.GetString(1003), string.Empty, typeof(string), false));
                    // Built in a local so its ValueMask can be set before it is added as the sixth
                    // and last item, grid index 5.
                    var providerCodeElement = new PaymentElement("PROVIDER_CODE", infrastructure.LanguageManager.GetString(1004), string.Empty, typeof(string), false);
                    // The mask allows exactly four placeholder characters for the provider code.
                    providerCodeElement.ValueMask = "####";
                    paymentElements.Add(providerCodeElement);
                }
                return paymentElements;
            }
        }

        public bool OnButtonClick(int elementIndex)
        {
            return false;
        }

        public void AfterComponentsCreated(object sender)
        {
        }


        public void OnValueNeeded(PaymentElement element, PaymentsCodebookEdit codebook, ref object value)
        {

        }

        /// <summary>
        /// Incoming values pass through unchanged, so an empty certificate name or password is kept
        /// as it is.
        /// </summary>
        public void OnSettingNewValue(PaymentElement element, PaymentsCodebookEdit codebook, ref object value)
        {
        }


        public void ShowPaymentForm(PaymentsCodebookEdit codebook)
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

        #endregion
    }
}
