/*
 * Typed collection of ComponentInComponentGroup links. Its constructors forward to BasicCollection
 * to build a named collection, one owned by a business object, one filled from an attribute list,
 * or one based on a parent collection. The indexer casts each stored item.
 */
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class ComponentInComponentGroupCollection : BasicCollection 
    {
        public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public ComponentInComponentGroupCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList) :
            base(inpBussinessCore, objAttrsList) { }

        public ComponentInComponentGroupCollection(BasicCollection parentCollection)
            : base(parentCollection)
        {
        }

        /// <returns>Allways a particular module</returns>
        internal override MicroCore.BaseModule Get_Module()
        {
            // The module ComponentInComponentGroup itself uses, regardless of content.
            return _BusinessCore.MicroCore.Bases.BaseModule;
        }

        public ComponentInComponentGroup this[int index]
        {
            // The cast throws if an item of another type is stored.
            get { return (ComponentInComponentGroup)GetObject(index); }
        }
    }
}
