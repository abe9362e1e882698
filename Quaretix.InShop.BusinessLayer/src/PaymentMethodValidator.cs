/*
 * Applies the "paymentmethod_select" restriction to payment methods, checking only methods that
 * are usage-enabled and either built in or inherited from a built-in one. A method whose own
 * UniqueID is not allowed still passes when the root method reached through GetRootMethod is
 * allowed.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class PaymentMethodValidator : ISObjectBaseValidator
    {
        public PaymentMethodValidator(BusinessCore core)
            : base(core, "paymentmethod_select")
        {

        }
        protected override bool IsObjectEnabled(ISObjectBase obj)
        {
            var match = obj as PaymentMethod;
            if (match != null)
                return match.UsageEnabled && (match.ISObject.BuiltIn || match.InheritedFromBuiltIn);
            return base.IsObjectEnabled(obj);
        }

        public override bool IsValid(BaseBusinessObject obj)
        {
            PaymentMethod match = obj as PaymentMethod;
            var result = base.IsValid(obj);
            if (!result)
            {
                // Only child methods get the root fallback; a root method that fails stays
                // invalid.
                if (match.ParentPayment != null)
                {
                    match = match.GetRootMethod();
                    if (match != null)
                        result = IsAllowed(match);
                }
            }
            return result;
        }
    }
}
