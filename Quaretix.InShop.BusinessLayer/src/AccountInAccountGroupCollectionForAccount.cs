/*
 * Holds an account's group links, with helpers that find the first link or group by group type or
 * by discount. Both helpers read each link's AccountGroup in index order.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class AccountInAccountGroupCollectionForAccount : AccountInAccountGroupCollection
    {
        public AccountInAccountGroupCollectionForAccount(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public AccountInAccountGroupCollectionForAccount(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        /// <summary>
        /// Returns the link, not the group, for the first group of the requested type, or null if
        /// there is none.
        /// </summary>
        public AccountInAccountGroup FindFirstAccountGroupByType(AccountGroup.EnumAccountGroupType type)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].AccountGroup.Type == (short)type)
                    return this[i];
            }
            return null;
        }


        /// <summary>
        /// Unlike the same method on AccountGroupCollection, this one looks through the linked
        /// groups and returns the first PRICEACCOUNT group whose discount equals Discount exactly.
        /// </summary>
        public AccountGroup FindAccountGroupByDiscount(double Discount)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].AccountGroup.Type == (short)AccountGroup.EnumAccountGroupType.PRICEACCOUNT)
                {
                    if (this[i].AccountGroup.AccountGroupDiscount == Discount)
                    {
                        return this[i].AccountGroup;
                    }
                }
            }
            return null;

        }
    }
}
