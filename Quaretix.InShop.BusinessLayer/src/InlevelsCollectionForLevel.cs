/*
 * Inlevels collection owned by a Level. Its constructors only forward to InlevelsCollection. The
 * typed owner parameter limits owners to Level objects, and all behaviour comes from the base
 * collection.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class InlevelsCollectionForLevel : InlevelsCollection
	{
        public InlevelsCollectionForLevel(BasicCollection ParentCollection)
            : base(ParentCollection)
		{
		}

        public InlevelsCollectionForLevel(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public InlevelsCollectionForLevel(BusinessCore inpBussinessCore, string inpName, Level Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
		}
	}
}
