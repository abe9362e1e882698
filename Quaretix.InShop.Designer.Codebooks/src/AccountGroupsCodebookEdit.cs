using System;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The editor of a customer group in the list's edit form: its name (its text id) and kind.
    /// </summary>
    public class AccountGroupsCodebookEdit : CodebookEditControl
    {
        public AccountGroupsCodebookEdit()
        {
            AddField("Name", true);
            AddField("Type", true, typeof(AccountGroup.EnumAccountGroupType));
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
