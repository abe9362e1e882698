using Quaretix.InShop.Misc.General;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Collection of text values refinements. In this collection is IDPropertyTextValue unique
    /// </summary>
    public class ProductPropertyTextValueRefinementForProductCollection : ProductPropertyTextValueRefinementCollection
    {
        /// <summary>
        /// Adds no members. The only constructor passes straight through to the base class.
        /// </summary>
        public ProductPropertyTextValueRefinementForProductCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        
        }
    }
}
