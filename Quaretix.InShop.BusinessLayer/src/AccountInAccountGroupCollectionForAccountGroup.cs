/*
 * Holds the account links of one account group, and is created by
 * AccountGroup.AccountInAccountGroups with the group as owner.
 */
namespace Quaretix.InShop.BusinessLayer
{
    public class AccountInAccountGroupCollectionForAccountGroup : AccountInAccountGroupCollection
    {
        public AccountInAccountGroupCollectionForAccountGroup(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public AccountInAccountGroupCollectionForAccountGroup(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
    }
}
