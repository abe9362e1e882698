/*
 * Group-owned property collection whose two constructors, by owner or by parent collection,
 * forward straight to PropertyCollection.
 */
using System;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyCollectionInGroup : PropertyCollection
	{
		public PropertyCollectionInGroup(BusinessCore inpBussinessCore, String Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner)
		{
		}

		public PropertyCollectionInGroup(BasicCollection ParentCollection) : base(ParentCollection)
		{
		}
	}
}
