/*
 * Registers NetBanka with the designer's payment codebook: a fixed ID and name, a logo embedded in
 * the assembly, and ten localized settings built on first read from Infrastructure's
 * LanguageManager. After the property grid creates its editors, AfterComponentsCreated caps two
 * text boxes and turns the csymbol and Expiration editors into short whole-number fields. When a
 * value is committed, OnSettingNewValue replaces a non-positive Expiration with 30 and mirrors it
 * into the grid. The element list, the index casts and the write-back index therefore have to
 * change together. No method here catches exceptions, so a failed cast reaches the caller.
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
    /// <summary>
    /// Built-in payment plug-in for NetBanka. It has ten settings, and the grid indexes in
    /// AfterComponentsCreated and OnSettingNewValue depend on their order.
    /// </summary>
    public class NetBanka : IPaymentInterface
    {
        /// <summary>
        /// Read by PaymentElements for the labels; nothing else in this class uses it.
        /// </summary>
        DesignerInfrastructure infrastructure;
        /// <summary>
        /// Null until PaymentElements is first read; later reads return this same list without new
        /// label lookups.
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
                // defines this type, so that name must match the resource file's path exactly.
                return ResourceHelper.GetImage(this.GetType(), "Quaretix.InShop.Designer.Codebooks.Payments.Logotypes.NETBANKA.png");
            }
        }
        public string PaymentID
        {
            get
            {
                return "NETBANKA";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return "NetBanka, Živnostenská banka";
            }
        }
        /// <summary>
        /// Built on first read and cached; Infrastructure must be set first. Index map: 1
        /// IdentParam1, 5 address4, 7 csymbol, 8 Expiration. Adding or reordering elements shifts
        /// these indexes.
        /// </summary>
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    // ShopIdentity and IdentParam1 are int settings starting at int.MinValue,
                    // while the four address lines and purpose start as empty strings.
                    paymentElements.Add(new PaymentElement("ShopIdentity", infrastructure.LanguageManager.GetString(1080), int.MinValue, typeof(int), false));
                    // Although this setting is typed int, its editor at item 1 is cast to TextBox
                    // for the five-character cap, so the grid must give it a TextBox-derived
                    // editor.
                    paymentElements.Add(new PaymentElement("IdentParam1", infrastructure.LanguageManager.GetString(1081), int.MinValue, typeof(int), false));
                    paymentElements.Add(new PaymentElement("address1", infrastructure.LanguageManager.GetString(1082), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("address2", infrastructure.LanguageManager.GetString(1083), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("address3", infrastructure.LanguageManager.GetString(1084), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("address4", infrastructure.LanguageManager.GetString(1085), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("purpose", infrastructure.LanguageManager.GetString(1086), string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("csymbol", infrastructure.LanguageManager.GetString(994), int.MinValue, typeof(int), false));
                    // Item 8 starts at int.MinValue, which is non-positive, so if that value
                    // reaches OnSettingNewValue as a double it is replaced by 30.
                    paymentElements.Add(new PaymentElement("Expiration", infrastructure.LanguageManager.GetString(996), int.MinValue, typeof(int), false));
                    // Being last, it shifts no other index, and no method addresses it by
                    // position.
                    paymentElements.Add(new PaymentElement("Test", infrastructure.LanguageManager.GetString(991), false, typeof(bool), false));

                }
                return paymentElements;
            }
        }
        public bool OnButtonClick(int elementIndex)
        {
            return false;
        }
        /// <summary>
        /// Sets length limits: IdentParam1 at most 5 characters and address4 at most 10. Expiration
        /// (item 8) and csymbol (item 7) become plain whole-number fields of up to 3 and 4 digits.
        /// The casts assume items 7 and 8 are CurrencyEdit.
        /// </summary>
        public void AfterComponentsCreated(object sender)
        {
            ((TextBox)((AVPropertyGrid)sender).Items[1].Component).MaxLength = 5;
            ((TextBox)((AVPropertyGrid)sender).Items[5].Component).MaxLength = 10;
            ((TextBox)((AVPropertyGrid)sender).Items[8].Component).TextAlign = HorizontalAlignment.Left;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[8].Component).IgnoreDecimalSeparator = true;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[8].Component).NumberFormat =
                ((CurrencyEdit)((AVPropertyGrid)sender).Items[8].Component).TruncateNumberFormat = string.Empty;
            ((TextBoxBase)((AVPropertyGrid)sender).Items[8].Component).MaxLength = 3;
            ((TextBox)((AVPropertyGrid)sender).Items[7].Component).TextAlign = HorizontalAlignment.Left;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[7].Component).IgnoreDecimalSeparator = true;
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[7].Component).NumberFormat =
            ((CurrencyEdit)((AVPropertyGrid)sender).Items[7].Component).TruncateNumberFormat = string.Empty;
            ((TextBoxBase)((AVPropertyGrid)sender).Items[7].Component).MaxLength = 4;
        }

        public void OnValueNeeded(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {

        }

        /// <summary>
        /// A zero or negative expiry becomes 30 and is pushed back to grid item 8 so the editor
        /// shows it. The value is expected as a boxed double.
        /// </summary>
        public void OnSettingNewValue(PaymentElement element, Codebooks.PaymentsCodebookEdit codebook, ref object value)
        {


            // ToLower makes the name check case-insensitive, so 'Expiration' and 'EXPIRATION' both
            // match; for any other element, value is left untouched.
            if (element.ValueName.ToLower().CompareTo("expiration") == 0)
                if ((double)value <= 0)
                {
                    value = Convert.ToDouble(30);
                    // Index 8 is fixed rather than taken from element, so it must follow
                    // Expiration's position in PaymentElements.
                    codebook.PropertyGrid.Items[8].Value = value;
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
