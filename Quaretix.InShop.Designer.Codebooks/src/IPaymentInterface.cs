using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// A payment gateway built into the payment methods' editor (Payments/BuiltInPayments): the
    /// settings it needs (PaymentElements, shown in the editor's property grid and kept with the
    /// payment method under their ValueName), its logo and name, and what it does when a setting
    /// is read or written, its grid is built or its button is pressed.
    /// </summary>
    public interface IPaymentInterface
    {
        DesignerInfrastructure Infrastructure { get; set; }

        Image PaymetLogo { get; }

        /// <summary>The payment method's PaymentIdent the gateway serves.</summary>
        string PaymentID { get; }

        string PaymentFriendlyName { get; }

        List<PaymentElement> PaymentElements { get; }

        bool ShowFormButton { get; }

        /// <summary>A button of a setting was pressed; true when the settings changed.</summary>
        bool OnButtonClick(int elementIndex);

        /// <summary>The editor built the settings' controls (sender: its property grid).</summary>
        void AfterComponentsCreated(object sender);

        void OnValueNeeded(PaymentElement element, PaymentsCodebookEdit codebook, ref object value);

        void OnSettingNewValue(PaymentElement element, PaymentsCodebookEdit codebook, ref object value);

        void ShowPaymentForm(PaymentsCodebookEdit codebook);

        void AddOnTabControl(TabControl tabControl);

        event EventHandler DataChanged;

        void SaveData();
    }
}
