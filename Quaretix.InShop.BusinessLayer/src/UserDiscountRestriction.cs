/*
 * A restriction that applies by the account alone. It matches dealers, accounts with a personal
 * discount, or members of listed account groups, as ForUser chooses when
 * DiscountRestriction.Create builds it.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
    public class UserDiscountRestriction : DiscountRestriction
    {
        public EnumUserDiscountType ForUser
        {
            get;
            private set;
        }        
        public string GroupUniqueID
        {
            get;
            private set;
        }

        internal UserDiscountRestriction(EnumUserDiscountType type, string groupuid)
        {
            ForUser = type;
            GroupUniqueID = groupuid;
        }

        public override bool IsCase(Account account, ICartContentAnalyzer cart)
        {
            // Anonymous accounts never match, whatever ForUser is, because this check runs before
            // the switch.
            if (account.IsAnonymous)
                return false;

            switch (ForUser)
            {
                case EnumUserDiscountType.DEALER:
                    return account.IsDealer;
                case EnumUserDiscountType.INGROUP:
                    if (string.IsNullOrEmpty(GroupUniqueID))
                        return false;

                    // GroupUniqueID may hold several IDs separated by ';'. The first one found
                    // among the account's groups returns true; for example "a;b" matches an
                    // account that is in group b.
                    string[] uniqueIDs = GroupUniqueID.Split(';');
                    foreach (string uid in uniqueIDs)
                    {
                        AccountGroup group = account.AccountGroupCollection.FindByUniqueID(uid) as AccountGroup;
                        if (group != null)
                            return true;
                    }
                    return false;
                case EnumUserDiscountType.PERSONALDISCOUNT:
                    return account.PersonalDiscount > 0.0;
            }

            return false;
        }
    }
}
