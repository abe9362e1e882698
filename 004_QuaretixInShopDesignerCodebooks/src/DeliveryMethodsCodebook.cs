using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the delivery methods (BusinessCore.GetDeliveryMethods): shown, paged, filtered and deleted from with the
    /// right MANAGER.SETTING.CHANGE; it has no editor of its own.
    /// </summary>
    public class DeliveryMethodsCodebook : BaseCodebook
    {
        public override void PrepareGUI()
        {
            ReadOnly = !Infrastructure.IsAccessGranted("MANAGER.SETTING.CHANGE");
            base.PrepareGUI();
            HeaderText = getText("HeaderText", "DeliveryMethodsCodebook");
        }

        public override void PrepareData()
        {
            DataCollection = new SortedCollection(Infrastructure.BusinessCore.GetDeliveryMethods(false));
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
            get { return Infrastructure != null ? getText("ModalWindowCaption", "DeliveryMethodsCodebook") : string.Empty; }
        }
    }
}
