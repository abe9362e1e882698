/*
 * A URL-reference collection that only forwards its three constructors to URLReferenceCollection
 * and switches segmentation off.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class ProductURLReferenceCollectionForExchange : URLReferenceCollection
    {
        public ProductURLReferenceCollectionForExchange(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName) { }

        public ProductURLReferenceCollectionForExchange(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }

        public ProductURLReferenceCollectionForExchange(BasicCollection ParentCollection)
            : base(ParentCollection) { }

        /// <summary>
        /// Returning false here is the one behaviour this class changes from its base.
        /// </summary>
        protected override bool getSegmentationPossible() { return false; }
    }
}
