/*
 * Declares two collection types for select conditions that add no members of their own and only
 * pass their constructor arguments through to BasicCollection. Each offers a public constructor
 * without an owner and a protected one that also takes a SelectConditionNode owner.
 */
using DynamicModules.DBEngine;

namespace Quaretix.InShop.LayoutModule {
    public class SelectConditionNodeCollection : Quaretix.InShop.BusinessLayer.BasicCollection {
        public SelectConditionNodeCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName) : 
                base(inpBussinessCore, inpName) {
        }
        
        /// <summary>
        /// Only this class and its subclasses can hand an owning node to the base.
        /// </summary>
        protected SelectConditionNodeCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : 
                base(inpBussinessCore, inpName, Owner) {
        }
        

    }
}



// ############################################################################


namespace Quaretix.InShop.LayoutModule {
    public class SelectConditionCollection : Quaretix.InShop.BusinessLayer.BasicCollection {
        public SelectConditionCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName) : 
                base(inpBussinessCore, inpName) {
        }
        
        /// <summary>
        /// This owner is also typed as SelectConditionNode and is passed unchanged to the base.
        /// </summary>
        protected SelectConditionCollection(Quaretix.InShop.BusinessLayer.BusinessCore inpBussinessCore, string inpName, SelectConditionNode Owner) : 
                base(inpBussinessCore, inpName, Owner) {
        }
        

    }
}
