/*
 * Collection for suppliers owned by a Level, or built from a parent collection; it adds nothing
 * beyond its two BasicCollection constructors.
 */
using Quaretix.InShop.Misc;
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
    public class SupplierInLevelCollection : BasicCollection
    {
        public SupplierInLevelCollection(BusinessCore inpBussinessCore, string inpName, BusinessLayer.Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }
        public SupplierInLevelCollection(BasicCollection ParentCollection): base(ParentCollection)
        {
        }

    }
}
