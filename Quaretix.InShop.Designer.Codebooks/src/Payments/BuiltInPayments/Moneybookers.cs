/*
 * Connects Moneybookers to the designer's payment codebook with a fixed ID and name, a logo from
 * the project resources, and eight localized settings whose labels end in a colon. After the
 * property grid creates its editors, AfterComponentsCreated caps the language and description
 * lengths, forces upper case on the language box, and attaches TextChanged handlers that recolour
 * the e-mail and language boxes. These checks only change colours and show a dialog; stored values
 * are not altered, since OnSettingNewValue is empty. Both handlers, the e-mail check and the setup
 * each catch their own exceptions and log them through ProtocolSender.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using Quaretix.InShop.Designer.GUI.Components;
using System.Text.RegularExpressions;
using Quaretix.InShop.Designer.GUI.Dialogs;
using Quaretix.InShop.Designer.Modules;
using System.Drawing;
using Quaretix.InShop.Designer.Codebooks.Properties;
namespace Quaretix.InShop.Designer.Codebooks.Payments.BuiltInPayments
{
    /// <summary>
    /// Built-in payment plug-in for Moneybookers. It checks the recipient e-mail and the two-letter
    /// language code while the user types.
    /// </summary>
    public class Moneybookers : IPaymentInterface
    {

        /// <summary>
        /// Null until PaymentElements is first read, then reused on every later read.
        /// </summary>
        List<PaymentElement> paymentElements;
        /// <summary>
        /// Supplies LanguageManager for the labels and the language dialog, and is passed to every
        /// exception log call.
        /// </summary>
        DesignerInfrastructure infrastructure;

        const string EmailPattern = @"^[a-zA-Z][\w\.-]*@[a-zA-Z0-9][\w\.-]*\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$";


        public DesignerInfrastructure Infrastructure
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
                return Resources.MONEYBOOKERS;
            }
        }
        public string PaymentID
        {
            get
            {
                return "MONEYBOOKERS";
            }
        }
        public string PaymentFriendlyName
        {
            get
            {
                return "Moneybookers";
            }
        }
        /// <summary>
        /// Built on first read and cached; Infrastructure must already be set. The grid indexes
        /// used in AfterComponentsCreated follow this order: 0 e-mail, 3 language, 4 recipient
        /// description.
        /// </summary>
        public List<PaymentElement> PaymentElements
        {
            get
            {
                if (paymentElements == null)
                {
                    paymentElements = new List<PaymentElement>();
                    paymentElements.Add(new PaymentElement("pay_to_email", infrastructure.LanguageManager.GetString(3679) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("secret_word", infrastructure.LanguageManager.GetString(3725) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("SetOrderAsPaid", infrastructure.LanguageManager.GetString(3726) + ":", false, typeof(bool), false));
                    // Item 3; its editor gets the two-character cap, upper casing and the language
                    // check.
                    paymentElements.Add(new PaymentElement("language", infrastructure.LanguageManager.GetString(3655) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("recipient_description", infrastructure.LanguageManager.GetString(3728) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("return_url_text", infrastructure.LanguageManager.GetString(3727) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("confirmation_note", infrastructure.LanguageManager.GetString(3729) + ":", string.Empty, typeof(string), false));
                    paymentElements.Add(new PaymentElement("logo_url", infrastructure.LanguageManager.GetString(3730) + ":", string.Empty, typeof(string), false));
                }
                return paymentElements;
            }
        }
        public bool OnButtonClick(int elementIndex)
        {
            return false;
        }


        /// <summary>
        /// Any other sender is ignored. A cast failure on an item is logged rather than thrown, and
        /// the handlers attached before the failure stay attached.
        /// </summary>
        public void AfterComponentsCreated(object sender)
        {

            try
            {
                if (sender is AVPropertyGrid)
                {

                    // Each item is cast to TextBox, and the first failing cast ends the block. If
                    // item 3 were not a TextBox, the e-mail handler would stay attached but the
                    // language limits and handler would not be set. No handler runs here, so both
                    // boxes keep their default colour until first edited.
                    AVPropertyGrid grid = sender as AVPropertyGrid;
                    ((TextBox)grid.Items[0].Component).TextChanged += new EventHandler(Email_TextChanged);
                    ((TextBox)grid.Items[3].Component).MaxLength = 2;
                    ((TextBox)grid.Items[3].Component).TextChanged += new EventHandler(Language_TextChanged);
                    ((TextBox)grid.Items[3].Component).CharacterCasing = CharacterCasing.Upper;
                    ((TextBox)grid.Items[4].Component).MaxLength = 30;

                }
            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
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
            try
            {

            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure, "Moneybookers");
            }
        }

        public event EventHandler DataChanged;

        public void SaveData()
        {
        }
        /// <summary>
        /// Leading and trailing spaces are ignored. A null e-mail throws inside the try, is logged
        /// and counts as invalid.
        /// </summary>
        private bool ValidEmail(string email)
        {

            try
            {
                if (Regex.IsMatch(email.Trim(), EmailPattern))
                    return true;
                else
                    return false;

            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
            // Reached only after a logged exception, so any error counts as an invalid address.
            return false;
        }

        #region events

        private void Email_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not a TextBox leaves txt null; reading Text then throws and the
                // catch logs it.
                TextBox txt = sender as TextBox;
                // An emptied box fails the pattern and turns salmon; a valid address restores
                // white.
                if (ValidEmail(txt.Text))
                {
                    txt.BackColor = Color.White;
                }
                else
                {
                    txt.BackColor = Color.LightSalmon;
                }

            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }
        }
        /// <summary>
        /// Only a full two-character code is judged, so a single typed letter is never flagged. An
        /// unknown code shows a dialog and marks the box. Because it runs on each text change, the
        /// dialog appears on every invalid two-letter entry.
        /// </summary>
        private void Language_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The accepted codes are rebuilt on every text change; the check below is an exact
                // match against these upper-case entries.
                string[] lgNr = new string[] { "EN", "DE", "ES", "FR", "IT", "PL", "GR", "RO", "RU", "TR", "CN", "CZ", "NL", "DA", "SV", "FI" };

                List<string> lang = new List<string>(lgNr);

                TextBox txt = sender as TextBox;

                // Examples: 'de' is upper-cased to 'DE' and found, so the box turns white; 'XX'
                // shows the dialog and turns salmon; a single 'E' skips the check and stays white.
                if (txt.Text.Length == 2 && (lang.Contains(txt.Text.ToUpper()) == false))
                {
                    // Both dialog strings come from LanguageManager, so Infrastructure must still
                    // be set while the user types.
                    StandardHTMLDialog.Show(infrastructure.LanguageManager.GetString(0), infrastructure.LanguageManager.GetString(3731), MessageBoxButtons.OK);
                    txt.BackColor = Color.LightSalmon;
                }
                else
                {
                    txt.BackColor = Color.White;
                }



            }
            catch (Exception ex)
            {
                ProtocolSender.Instance.LogException(ex, infrastructure);
            }



        }
        #endregion

    }
}
