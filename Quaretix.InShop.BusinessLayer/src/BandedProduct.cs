/*
 * Represents a coupling between two products whose significance is BANDED, by forwarding to the
 * CoupledProduct constructors. The key-object and product-pair paths force significance 1. The
 * primary-key and ObjectData paths take it from stored data.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class BandedProduct : CoupledProduct
    {        
        public BandedProduct(BusinessCore inBusinessCore, int PrimaryKey) 
            : base(inBusinessCore, PrimaryKey) {}

        public BandedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property) 
            : base(inBusinessCore, Data, Property) {}

        /// <summary>
        /// BANDED is written directly into the attributes by the base constructor, so it is not
        /// recorded as a tracked change.
        /// </summary>
        public BandedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) 
            : base(inBusinessCore, propertyInfos, KeyObjects, CoupledProduct.EnumCoupledSignficance.BANDED) {}

        /// <summary>
        /// The literal 1 equals EnumCoupledSignficance.BANDED. Lookup by foreign keys or creation
        /// follows the base constructor's rules.
        /// </summary>
        internal BandedProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, 1)
        {}
        
    }
}
