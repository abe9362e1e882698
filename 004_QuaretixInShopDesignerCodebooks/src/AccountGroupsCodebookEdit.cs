using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a customer group in the list's edit form: its code, name, kind and discount.
    /// </summary>
    public class AccountGroupsCodebookEdit : CodebookEditControl
    {
        public AccountGroupsCodebookEdit()
        {
            AddField("TextID", true);
            AddField("Name", true);
            AddField("Type", true, typeof(AccountGroup.EnumAccountGroupType));
            AddField("AccountGroupDiscount", false);
        }

        protected override Type ItemType
        {
            get { return typeof(AccountGroup); }
        }

        protected override BaseBusinessObject NewItem()
        {
            return new AccountGroup(Infrastructure.BusinessCore);
        }
    }
}
