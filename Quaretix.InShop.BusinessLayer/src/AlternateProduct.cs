/*
 * Represents a coupling between two products whose significance is ALTERNATIVE, by forwarding to
 * the CoupledProduct constructors and fixing the significance value. When it is loaded by primary
 * key or from ObjectData, the significance is whatever the stored row holds. The key-object and
 * product-pair paths set it to ALTERNATIVE.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class AlternateProduct : CoupledProduct
    {
        /// <summary>
        /// Sets ALTERNATIVE through the tracked setter after the base constructor has run.
        /// </summary>
        public AlternateProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            this.Significance = (short)EnumCoupledSignficance.ALTERNATIVE;
        }

        public AlternateProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public AlternateProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// Passes ALTERNATIVE so the base constructor writes it straight into the attributes field,
        /// not through the tracked Significance setter used by the object[] overload above.
        /// </summary>
        public AlternateProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects, CoupledProduct.EnumCoupledSignficance.ALTERNATIVE) { }


        /// <summary>
        /// The literal 5 equals EnumCoupledSignficance.ALTERNATIVE. The pair is looked up with
        /// Autocreated false, and a new record is prepared only when CreateNewIfNotExists is true.
        /// </summary>
        internal AlternateProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, 5)
        { }
       
    }
}
