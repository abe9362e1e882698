using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the suppliers (BusinessCore.GetSuppliers): shown, paged, filtered and deleted from with the
    /// right MANAGER.CATALOGUE.CHANGE; it has no editor of its own.
    /// </summary>
    public class SuppliersCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.CATALOGUE.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "SuppliersCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetSuppliers());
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "SuppliersCodebook") : string.Empty; }
        }
    }
}
