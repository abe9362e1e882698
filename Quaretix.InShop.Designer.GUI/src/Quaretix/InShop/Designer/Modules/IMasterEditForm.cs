using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The form around an IMasterEditControl, as the editor sees it.
    /// </summary>
    public interface IMasterEditForm
    {
        /// <summary>
        /// Whether the new item is made from a copy of another one.
        /// </summary>
        bool AddingByTemplate { get; }

        /// <summary>
        /// The form's button that accepts (saves) the item.
        /// </summary>
        IButtonControl AcceptButton { get; }

        /// <summary>
        /// Told by the editor that its data changed.
        /// </summary>
        void DataChanged();

        void DisableCancel();

        void EnableCancel();

        void RefreshActualItem();

        /// <summary>
        /// A collection the editor registered with the business layer's event listener, to be
        /// unregistered when the form closes.
        /// </summary>
        void AddRegisteredCollection(BasicCollection collection);

        void RemoveRegisteredCollection(BasicCollection collection);
    }
}
