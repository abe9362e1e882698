using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the users with access to the shop's administration (AccountWithAccessCollection: the
    /// merchants and the members of an access group), the codebook tree's "Users with access": shown, paged,
    /// filtered and deleted from with the right SETUSERRIGHTS; it has no editor of its own.
    /// </summary>
    public class UsersWithAccessCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("SETUSERRIGHTS");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "UsersWithAccessCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(new AccountWithAccessCollection(Infrastructure.BusinessCore, "UsersWithAccess"));
        }

        public override bool SupportAdd()
        {
            return false;
        }

        public override bool SupportEdit()
        {
            return false;
        }

        public override string ModalWindowCaption
        {
            get { return Infrastructure != null ? getText("ModalWindowCaption", "UsersWithAccessCodebook") : string.Empty; }
        }
    }
}
