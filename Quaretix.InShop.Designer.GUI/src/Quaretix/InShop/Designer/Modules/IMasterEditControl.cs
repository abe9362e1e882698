using System.Windows.Forms;
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The editor of one item shown in a master edit form: the form hands it the item to edit
    /// (ActualItem, or CreateNewItem for a new one), tells it of a change of record, language or
    /// currency, and asks it to save (UpdateObject) and whether its data changed.
    /// </summary>
    public interface IMasterEditControl
    {
        DesignerInfrastructure Infrastructure { get; set; }

        BaseBusinessObject ActualItem { get; set; }

        /// <summary>
        /// The item the editor created and saved, for the list to select.
        /// </summary>
        BaseBusinessObject CreatedItem { get; }

        UserControl ClientUserControl { get; }

        EditorModes EditorMode { set; }

        IMasterEditForm MasterEditForm { set; }

        bool IsDataChanged { get; }

        string CurrentWindowText { get; }

        void IndexChanged();

        void ActiveLanguageChanged();

        void DefaultCurrencyChanged();

        /// <summary>
        /// Saves the changes; false when they were not saved.
        /// </summary>
        bool UpdateObject(bool showMessage, bool checkVersion);

        void DataChanged();

        void UpdateGUI();

        BaseBusinessObject CreateNewItem();

        void FocusDefaultControl();

        BaseBusinessObject OnActualItemChanging(BaseBusinessObject item);

        /// <summary>
        /// Refreshes the item at index of dataCollection in the editor's list; false when the
        /// editor does not do that.
        /// </summary>
        bool RefreshItemInCollection(int index, SortedCollection dataCollection);

        void BeforeMasterFormClosing();

        void MasterFormClosing();
    }
}
