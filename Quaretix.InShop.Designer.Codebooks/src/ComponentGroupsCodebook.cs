using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the groups of product components (BusinessCore.GetComponentGroups): shown, paged, filtered and deleted from with the
    /// right MANAGER.CATALOGUE.CHANGE; it has no editor of its own.
    /// </summary>
    public class ComponentGroupsCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.CATALOGUE.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "ComponentGroupsCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetComponentGroups());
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "ComponentGroupsCodebook") : string.Empty; }
        }
    }
}
