/*
 * Base list of account-to-group links, shared by the per-account and per-group variants. It can
 * check membership by group ID and replace an account's memberships from a list of ID strings.
 */
using System.Collections;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class AccountInAccountGroupCollection : BasicCollection
    {
        public AccountInAccountGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public AccountInAccountGroupCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
        #region Core Overrides

        internal override MicroCore.BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Users.Accounts.AccountGroup;
        }

        public AccountInAccountGroup this[int index]
        {
            get
            {
                return (AccountInAccountGroup)GetObject(index);
            }
        }

        /// <summary>
        /// Compares group IDs rather than object references. Each link's AccountGroup is loaded to
        /// read its ID, and grp must not be null.
        /// </summary>
        public bool ContainsGroup(AccountGroup grp)
        {
            bool rc = false;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].AccountGroup.IDAccountGroup == grp.IDAccountGroup)
                {
                    rc = true;
                    break;
                }
            }
            return rc;
        }

        /// <summary>
        /// The existing links are cleared and saved before the new ones are added, so old
        /// memberships are persisted as removed first. Each entry must be a string holding an
        /// integer, such as "12", or int.Parse throws.
        /// </summary>
        public void UpdateItems(Account acc, System.Collections.ArrayList grpIDList)
        {
            this.ClearItems();
            this.SaveCollection();
            foreach (string grpID in grpIDList)
            {
                acc.AddAccountGroup(_BusinessCore.GetAccountGroup(int.Parse(grpID)));
            }

        }

        #endregion

    }
}
