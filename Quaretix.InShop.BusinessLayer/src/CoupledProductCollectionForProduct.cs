/*
 * Gives CoupledProductCollection a subtype whose owner constructor takes a Product.
 * getProductBindType in the parent probes this exact type alongside CoupledProductCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class CoupledProductCollectionForProduct : CoupledProductCollection
    {
        /// <summary>
        /// The owner parameter is typed as Product, so only products can own collections built this
        /// way.
        /// </summary>
        public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, string inpName, Product Owner) 
            : base(inpBussinessCore, inpName, Owner) {}
 
        public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName) { }

        public CoupledProductCollectionForProduct(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        public CoupledProductCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }

    } //CoupledProductCollectionForProduct
}
