using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the manufacturers (BusinessCore.GetManufacturers): shown, paged, filtered and deleted from with the
    /// right MANAGER.CATALOGUE.CHANGE; it has no editor of its own.
    /// </summary>
    public class ManufacturersCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.CATALOGUE.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "ManufacturersCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetManufacturers());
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "ManufacturersCodebook") : string.Empty; }
        }
    }
}
