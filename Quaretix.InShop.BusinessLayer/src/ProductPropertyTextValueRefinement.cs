namespace Quaretix.InShop.BusinessLayer
{
  public partial class ProductPropertyTextValueRefinement : BaseBusinessObject
  {
    /// <summary>
    /// Cached property of the refinement; Refresh drops it with the other cached objects.
    /// </summary>
    private Property _Property;
  }
}
