using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules.EETSettings
{
    /// <summary>
    /// The states of an order's payment (OrderPaymentMethod.PaymentState, EnumPaymentState's
    /// numbers) in which a card payment has been taken: accepted (the amount held) and finished
    /// (charged).
    /// </summary>
    public enum OrderPaymentState
    {
        DepositCreditCard = EnumPaymentState.ACCEPTED,
        FinalCreditCard = EnumPaymentState.FINISHED
    }
}
