/*
 * A pickup point collection subclass with no behaviour of its own; both constructors pass their
 * arguments straight to PickupPointCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class AllPickupPointCollection : PickupPointCollection
    {
        public AllPickupPointCollection(BusinessCore inpBusinessCore, string inpName)
            : base(inpBusinessCore, inpName)
        {
        }

        public AllPickupPointCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        { }
    }
}
