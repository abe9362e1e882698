/*
 * A message collection whose owner is typed as PickupPoint; both constructors only forward to
 * PickupPointMessageCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PickupPointMessageCollectionForPoint : PickupPointMessageCollection
    {
        public PickupPointMessageCollectionForPoint(BusinessCore inpBussinessCore, string inpName, PickupPoint Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PickupPointMessageCollectionForPoint(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
}
