using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// The list of the delivery methods (BusinessCore.GetDeliveryMethods): shown, paged, filtered,
    /// added to, edited (DeliveryMethodsCodebookEdit) and deleted from with the right
    /// MANAGER.SETTING.CHANGE.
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

        /// <summary>
        /// The edit form with a DeliveryMethodsCodebookEdit; a method already open is brought to
        /// front instead (null).
        /// </summary>
        public override MasterEditForm GetMasterEditFormForEdit(EditorModes editorMode, int index)
        {
            if (editorMode == EditorModes.Edit)
            {
                MasterEditForm form = GetOpenedMasterForm(DataCollection[index].PrimaryKey);
                if (form != null)
                {
                    if (form.WindowState == FormWindowState.Minimized)
                        form.WindowState = FormWindowState.Normal;
                    form.Activate();
                    return null;
                }
            }
            MasterEditForm masterForm = new MasterEditForm(GetType().Name, Infrastructure, Infrastructure.InterModuleMethodInvoker, editorMode);
            masterForm.Codebook = this;
            masterForm.DataCollection = DataCollection;
            if (editorMode != EditorModes.Insert)
                masterForm.Index = index;
            masterForm.ClientUserControl = new DeliveryMethodsCodebookEdit();
            return masterForm;
        }

        public override string ModalWindowCaption
        {
            get { return Infrastructure != null ? getText("ModalWindowCaption", "DeliveryMethodsCodebook") : string.Empty; }
        }
    }
}
