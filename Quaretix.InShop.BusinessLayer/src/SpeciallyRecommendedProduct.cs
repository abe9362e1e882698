/*
 * Represents a coupling between two products whose significance is SPECIALLYRECOMMENDED (value 4),
 * by forwarding to the CoupledProduct constructors. The object[] path sets significance through
 * the tracked setter, while the key-object and pair paths write it directly into the attributes.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class SpeciallyRecommendedProduct : CoupledProduct
    {
        /// <summary>
        /// Runs the base constructor first and then assigns significance through the setter, so the
        /// change goes through SetAttrribute.
        /// </summary>
        public SpeciallyRecommendedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects)
        {
            this.Significance = (short)EnumCoupledSignficance.SPECIALLYRECOMMENDED;
        }

        public SpeciallyRecommendedProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public SpeciallyRecommendedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// SPECIALLYRECOMMENDED is stored directly by the base constructor.
        /// </summary>
        public SpeciallyRecommendedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects, EnumCoupledSignficance.SPECIALLYRECOMMENDED) { }

        /// <summary>
        /// The literal 4 equals EnumCoupledSignficance.SPECIALLYRECOMMENDED, and the lookup matches
        /// only rows with Autocreated false.
        /// </summary>
        internal SpeciallyRecommendedProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, 4) { }
    }
}
