/*
 * Supplies the designer with the fixed ID, display name and embedded logo for T-Mobile m-platba
 * and a settings list built on first read, while every editing hook returns false or leaves the
 * grid and its values as they are.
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
    /// <summary>
    /// Built-in payment plug-in for T-Mobile m-platba. It has a single identifier setting and no
    /// custom editor tuning.
    /// </summary>
    public class MPlatba : IPaymentInterface
    {
        DesignerInfrastructure infrastructure;
        /// <summary>
        /// Null until PaymentElements is first read; later reads reuse the list, so a
        /// LanguageManager change after that point does not relabel the setting.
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
                // The logo is looked up by its full embedded resource name in the assembly that
                // defines this type, so the name must match the resource file's namespace path
                // exactly.
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.MPLATBA.png");
            }
        }
        public string PaymentID
        {
            get
            {
                return "TMOBILE_MPLATBA";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return "T-Mobile m-platba";
            }
        }
        /// <summary>
        /// Built on first read and cached. Infrastructure must be set before the first read,
        /// because the label comes from its LanguageManager.
        /// </summary>
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    // As the only element, its editor is grid item 0; it starts as an empty
                    // string.
                    paymentElements.Add(new PaymentElement("IdentParam1", infrastructure.LanguageManager.GetString(992), string.Empty, typeof(string), false));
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

        public void OnValueNeeded(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {

        }

        /// <summary>
        /// Entered identifiers are stored as given; no default replaces an empty value.
        /// </summary>
        public void OnSettingNewValue(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {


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
