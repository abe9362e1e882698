/*
 * Narrows AccountGroupCollection to a collection with an owner object, and adds no behaviour
 * beyond its two constructors.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;

namespace Quaretix.InShop.BusinessLayer
{
    public class AccountGroupCollectionForAccount : AccountGroupCollection
    {
        public AccountGroupCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base (inpBussinessCore,inpName, Owner)
        { }

        public AccountGroupCollectionForAccount(BasicCollection inParentCollection) : base(inParentCollection) { }
    }
}
