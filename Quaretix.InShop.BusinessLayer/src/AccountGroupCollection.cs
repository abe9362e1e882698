/*
 * Holds a pageable list of account groups, filtered by group type. OnlyType and ExcludeType both
 * write the same AccountGroupType filter key, so whichever is set last decides the filter. The
 * search helpers read items already in the list, in index order, and return the first match or
 * null. GetNamesList turns group names into shorter display labels.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Accounts;

namespace Quaretix.InShop.BusinessLayer
{
    public class AccountGroupCollection : BasicCollection
    {
        public AccountGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public AccountGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public AccountGroupCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }

        private AccountGroup.EnumAccountGroupType? _OnlyType;

        /// <summary>
        /// Null removes the AccountGroupType condition, even if ExcludeType had set it.
        /// </summary>
        public AccountGroup.EnumAccountGroupType? OnlyType
        {
            get { return _OnlyType; }
            set
            {
                _OnlyType = value;
                if (value.HasValue)
                    setFilterCondition("AccountGroupType", (short)_OnlyType.Value);
                else
                    removeFilterCondition("AccountGroupType");
            }
        }

        private AccountGroup.EnumAccountGroupType? _ExcludeType;
        public AccountGroup.EnumAccountGroupType? ExcludeType
        {
            get { return _ExcludeType; }
            set
            {
                _ExcludeType = value;
                // The shared condition is removed first, so an earlier OnlyType filter is replaced
                // and not combined with this one.
                this.removeFilterCondition("AccountGroupType");
                if (value.HasValue)
                    setFilterCondition("AccountGroupType", (short)_ExcludeType.Value, EnumCompareOperator.notEqual);
            }
        }

        #region Others

        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
        }

        public AccountGroup this[int index]
        {
            get
            {
                return (AccountGroup)GetObject(index);
            }
        }
        /// <summary>
        /// Only PRICEACCOUNT groups are considered, and discounts must match exactly as doubles. A
        /// group with no discount reports int.MinValue, so it can match only that value.
        /// </summary>
        public AccountGroup FindAccountGroupByDiscount(double Discount)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Type == (short)AccountGroup.EnumAccountGroupType.PRICEACCOUNT)
                {
                    if (this[i].AccountGroupDiscount == Discount)
                    {
                        return this[i];
                    }
                }
            }
            return null;

        }

        public AccountGroup FindAccountGroupByType(AccountGroup.EnumAccountGroupType enumAccountGroupType)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Type == (short)enumAccountGroupType)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// A name starting with "Dealerská skupina" loses those 17 characters, so "Dealerská
        /// skupina Gold" becomes "Gold". Other names lose every occurrence of "skupina", so "VIP
        /// skupina" becomes "VIP". Results are trimmed and keep the list order.
        /// </summary>
        public List<string> GetNamesList()
        {
            List<string> stringList = new List<string>();
            for (int i = 0; i < this.Count; i++)
            {
                AccountGroup account = this[i];
                string accName = account.ISObject.TextID;
                if (accName.StartsWith("Dealerská skupina"))
                    accName = accName.Substring(17).Trim();
                else
                    accName = accName.Replace("skupina", "").Trim();
                stringList.Add(accName);
            }

            return stringList;
        }

        #endregion
    }
}
