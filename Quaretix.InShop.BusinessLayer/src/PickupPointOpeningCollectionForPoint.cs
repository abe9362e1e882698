/*
 * An opening collection whose owner is typed as PickupPoint; each of its three constructors
 * forwards to the matching PickupPointOpeningCollection constructor, and it adds no members of its
 * own.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PickupPointOpeningCollectionForPoint : PickupPointOpeningCollection
    {
        internal PickupPointOpeningCollectionForPoint(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public PickupPointOpeningCollectionForPoint(BusinessCore inpBussinessCore, string inpName, PickupPoint Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PickupPointOpeningCollectionForPoint(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
}
