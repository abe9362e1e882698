/*
 * Declares a collection type that adds no members of its own; each of its three constructors
 * passes its arguments unchanged to the matching InlevelsCollection constructor.
 */
using System;

namespace Quaretix.InShop.BusinessLayer
{
	public class InlevelsCollectionForLevelAll : InlevelsCollection
	{
		public InlevelsCollectionForLevelAll(BasicCollection ParentCollection): base(ParentCollection)
		{

		}
		public InlevelsCollectionForLevelAll(BusinessCore inpBussinessCore, String inpName) : base(inpBussinessCore, inpName)
		{

		}
		public InlevelsCollectionForLevelAll(BusinessCore inpBussinessCore, String inpName, Level Owner) : base(inpBussinessCore, inpName, Owner)
		{
		}

	}



}
