/*
 * Represents a coupling between two products whose significance is GROUPED, by forwarding to the
 * CoupledProduct constructors. CoupledProductCollection.IsValidItemType lets grouped collections
 * hold these together with AUTOGROUPED items.
 */
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.BusinessLayer
{
    //Pokud se mění typování enmCoupledSignififance, je nutné udělat totéž v Utils.StaticFunctions
    public class GroupedProduct : CoupledProduct
    {
        public GroupedProduct(BusinessCore inBusinessCore, int PrimaryKey)
            : base(inBusinessCore, PrimaryKey) { }

        public GroupedProduct(BusinessCore inBusinessCore, ObjectData Data, string Property)
            : base(inBusinessCore, Data, Property) { }

        /// <summary>
        /// GROUPED is written directly into the attributes by the base constructor.
        /// </summary>
        public GroupedProduct(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
            : base(inBusinessCore, propertyInfos, KeyObjects, CoupledProduct.EnumCoupledSignficance.GROUPED) { }


        /// <summary>
        /// Uses the enum value rather than a literal, and the lookup matches only rows with
        /// Autocreated false.
        /// </summary>
        internal GroupedProduct(BusinessCore inBusinessCore, Product inProduct, Product inCoupledProduct, bool CreateNewIfNotExists)
            : base(inBusinessCore, inProduct, inCoupledProduct, CreateNewIfNotExists, (short)EnumCoupledSignficance.GROUPED)
        { }
    }
}
