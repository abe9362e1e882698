/*
 * Inlevels collection owned by a Product. Besides forwarding constructors, it offers
 * ReadFromAllItems. In exchange-all mode, that method fills this collection from the shared
 * all-exchange InlevelsCollection, copying the items whose IDProduct equals the owner's primary
 * key. Outside that mode the call does nothing.
 */
using System.Collections;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class InlevelsCollectionForProduct : InlevelsCollection
	{
        public InlevelsCollectionForProduct(BasicCollection ParentCollection)
            : base(ParentCollection)
		{
		}

        public InlevelsCollectionForProduct(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public InlevelsCollectionForProduct(BusinessCore inpBussinessCore, string inpName, Product Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
		}

        public InlevelsCollectionForProduct(BusinessCore inpBussinessCore, ObjectAttributesList objAttrs, Product Owner)
            : base(inpBussinessCore, objAttrs, Owner)
        {
        }

        internal void ReadFromAllItems()
        {
            if (_BusinessCore.ExchangeAllMode)
            {
                // load from allExchangeCol
                InlevelsCollection allEx = _BusinessCore.GetCollectionInAllExchangeMode(typeof(InlevelsCollection)) as InlevelsCollection;
                // Marks the collection as filled by hand before the matching items are added.
                this.ManuallyFilled = true;
                ArrayList toRemove = new ArrayList();
                for (int i = 0; i < allEx.Count; i++)
                {
                    if (allEx[i].IDProduct == ParentObject.PrimaryKey)
                    {
                        toRemove.Insert(0, i);
                        this.Add(allEx[i]);
                    }
                }
            }
        }
	}
}
