using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// An edit form saved its item (a new one or a changed one).
    /// </summary>
    public delegate void ObjectUpdatedDelegate(MasterEditForm sender, BaseBusinessObject updatedObject);
}
