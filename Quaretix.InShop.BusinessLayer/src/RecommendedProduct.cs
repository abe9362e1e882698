/*
 * Represents a coupling between two products whose significance is RECOMMENDED (value 3), by
 * forwarding to the CoupledProduct constructors. Unlike the other subclasses it offers a public
 * product-pair constructor. That constructor never creates a record: it only loads an existing
 * one.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class RecommendedProduct : CoupledProduct
    {

        public RecommendedProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public RecommendedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// This overload writes RECOMMENDED straight into the attributes, in contrast with the
        /// object[] overload below.
        /// </summary>
        public RecommendedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects, EnumCoupledSignficance.RECOMMENDED) { }

        /// <summary>
        /// This path sets Significance through the tracked setter to RECOMMENDED, which makes
        /// it count as a change.
        /// </summary>
        public RecommendedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            this.Significance = (short)EnumCoupledSignficance.RECOMMENDED;
        }

        /// <summary>
        /// CreateNewIfNotExists is false here, so products without stored IDs cause
        /// EObjectNotInserted. A missing row leaves the object unloaded rather than new.
        /// </summary>
        public RecommendedProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct)
            : base(inBusinessCore, inProduct, inCoupledProduct, false, 3) { }

        /// <summary>
        /// The literal 3 equals EnumCoupledSignficance.RECOMMENDED.
        /// </summary>
        internal RecommendedProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, 3) { }
    }
}
