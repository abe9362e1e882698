using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// An editor that takes tabs of integrated modules (IIntegrableEditControl) for its item.
    /// </summary>
    public interface IAcceptIntegratedModuleEditor
    {
        BaseBusinessObject ActualItem { get; set; }

        BaseBusinessObject CreatedItem { get; }
    }
}
