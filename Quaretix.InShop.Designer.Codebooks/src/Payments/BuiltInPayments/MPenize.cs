/*
 * Plugs mPeníze into the designer's payment codebook through IPaymentInterface, giving a fixed ID,
 * display name and resource logo plus a list of three localized settings built on first read. Once
 * the property grid has created its editors, AfterComponentsCreated makes them left-aligned
 * fields, caps their lengths at 8, 4 and 10 characters, and wires ServiceId_TextChanged to the
 * first box. That handler then recolours the ServiceId box on each edit. Infrastructure must be
 * assigned before the list is read, and both exception paths pass it to ProtocolSender. The other
 * hooks return false or leave values untouched.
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
    /// Built-in payment plug-in for mPeníze. Its three identifiers are typed as strings but start
    /// from int.MinValue.
    /// </summary>
    public class MPenize : IPaymentInterface
    {
        /// <summary>
        /// Assigned through Infrastructure; supplies LanguageManager for the labels and is handed
        /// to the exception logger.
        /// </summary>
        DesignerInfrastructure infrastructure;
        /// <summary>
        /// Null until PaymentElements is first read; every later read returns this same list, so
        /// the label lookups happen only once.
        /// </summary>
        List<PaymentElement> paymentElements;

        public event EventHandler DataChanged;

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
                return Properties.Resources.MPENIZE;
            }
        }
        public string PaymentID
        {
            get
            {
                return "MPENIZE";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return " mPeníze od mBank a Seznamu";
            }
        }
        /// <summary>
        /// Built on first read and cached; Infrastructure must be set first. Order matters: items 0
        /// to 2 are ServiceId, KS and SS, and AfterComponentsCreated addresses them by index.
        /// </summary>
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    paymentElements.Add(new PaymentElement("ServiceId", infrastructure.LanguageManager.GetString(3645), int.MinValue, typeof(string), false));
                    paymentElements.Add(new PaymentElement("KS", infrastructure.LanguageManager.GetString(994), int.MinValue, typeof(string), false));
                    paymentElements.Add(new PaymentElement("SS", infrastructure.LanguageManager.GetString(995), int.MinValue, typeof(string), false));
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
            // Any cast or index failure is logged instead of thrown, for example a sender that is
            // not an AVPropertyGrid or a grid with fewer than three items. Whatever was set before
            // the failure stays applied.
            try
            {
                // Only the first three items are touched, which matches the three elements above.
                // Number editors have decimal handling and formatting removed so they behave like
                // plain digit fields.
                for (int propIndex = 0; propIndex < 3; propIndex++)
                {
                    // The TextBox cast in this branch relies on CurrencyEdit deriving from
                    // TextBox; in that case the check below matches too and sets the same
                    // alignment again.
                    if ((((AVPropertyGrid)sender).Items[propIndex]).Component is CurrencyEdit)
                    {
                        ((TextBox)((AVPropertyGrid)sender).Items[propIndex].Component).TextAlign = HorizontalAlignment.Left;
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[propIndex].Component).IgnoreDecimalSeparator = true;
                        ((CurrencyEdit)((AVPropertyGrid)sender).Items[propIndex].Component).NumberFormat =
                            ((CurrencyEdit)((AVPropertyGrid)sender).Items[propIndex].Component).TruncateNumberFormat = string.Empty;
                    }
                    // Plain text editors get only the left alignment here. The length caps follow
                    // after the loop, and only item 0 gets a TextChanged handler.
                    if ((((AVPropertyGrid)sender).Items[propIndex]).Component is TextBox)
                    {
                        ((TextBox)((AVPropertyGrid)sender).Items[propIndex].Component).TextAlign = HorizontalAlignment.Left;
                    }
                }
                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).MaxLength = 8;
                ((TextBox)((AVPropertyGrid)sender).Items[0].Component).TextChanged += new EventHandler(ServiceId_TextChanged);
                ((TextBox)((AVPropertyGrid)sender).Items[1].Component).MaxLength = 4;
                ((TextBox)((AVPropertyGrid)sender).Items[2].Component).MaxLength = 10;
            }
            catch (System.Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }

        public void OnValueNeeded(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {

        }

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

        public void SaveData()
        {
        }

        #region events

        /// <summary>
        /// The colour is only a hint and does not block saving. An empty box counts as wrong, so it
        /// shows salmon.
        /// </summary>
        private void ServiceId_TextChanged(object sender, EventArgs e)
        {
            // Exceptions in the handler are logged and not rethrown, so a failure never escapes
            // the TextChanged event.
            try
            {
                // A sender that is not a TextBox is ignored and no colour changes.
                if (sender is TextBox)
                {
                    TextBox txt = sender as TextBox;
                    // Item 0 is capped at 8 typed characters, so green appears only at full
                    // length: '1234567' leaves it salmon and the eighth digit turns it green. The
                    // colour updates only on a change, so the box keeps its default colour until
                    // first edited.
                    if (txt.Text.Length == 8)
                        txt.BackColor = Color.LightGreen;
                    else
                        txt.BackColor = Color.Salmon;
                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, Infrastructure);
            }
        }
        #endregion
    }
}
