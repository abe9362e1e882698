using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the currencies (BusinessCore.GetCurrencies): shown, paged, filtered and deleted from with the
    /// right MANAGER.SETTING.CHANGE; it has no editor of its own.
    /// </summary>
    public class CurrenciesCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "CurrenciesCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetCurrencies());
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "CurrenciesCodebook") : string.Empty; }
        }
    }
}
