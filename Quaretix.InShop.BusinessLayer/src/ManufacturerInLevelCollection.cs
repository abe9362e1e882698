/*
 * Manufacturer collection tied to a Level owner, built from a core, name and level or from a
 * parent collection; ordering, lookups and caches come from ManufacturerCollection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Manufacturers listed under a Level owner.
    /// </summary>
    public class ManufacturerInLevelCollection : ManufacturerCollection
    {
        /// <summary>
        /// Reaches the protected owner constructor of ManufacturerCollection, which outside code
        /// cannot call directly.
        /// </summary>
        public ManufacturerInLevelCollection(BusinessCore inpBussinessCore, string inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
		
        public ManufacturerInLevelCollection(BasicCollection ParentCollection) : base(ParentCollection)
		{
		}
    }
}
