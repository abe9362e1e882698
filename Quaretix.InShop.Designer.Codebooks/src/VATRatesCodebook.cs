using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the VAT rates (BusinessCore.GetVatRates): shown, paged, filtered and deleted from with the
    /// right MANAGER.SETTING.CHANGE; it has no editor of its own.
    /// </summary>
    public class VATRatesCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "VATRatesCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetVatRates());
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "VATRatesCodebook") : string.Empty; }
        }
    }
}
