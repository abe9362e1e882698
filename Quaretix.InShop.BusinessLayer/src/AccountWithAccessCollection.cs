/*
 * Narrows the account list to accounts meeting one extra condition added after the standard
 * account conditions.
 */
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.BusinessLayer
{
    public class AccountWithAccessCollection : AccountCollection
    {
        public AccountWithAccessCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public AccountWithAccessCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // Runs after the base conditions, so the PROTOTYP username exclusion still applies,
            // with a condition on ismerchant and hasaccessgroup set to true.
            this.setOrFilterCondition("ismerchant", "hasaccessgroup", true);
        }
    }
}
