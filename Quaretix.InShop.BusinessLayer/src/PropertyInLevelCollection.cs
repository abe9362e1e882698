/*
 * Typed collections of PropertyInLevel objects. The indexers hide the base indexer and cast each
 * stored object to PropertyInLevel. The per-level class adds nothing except requiring a Level as
 * the owner.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Has no owner constructor, so it can only be built from a name or from a parent collection.
	/// </summary>
	public class PropertyInLevelCollectionForExchange: BasicCollection
	{
		public PropertyInLevelCollectionForExchange(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName)
		{
		}
		public PropertyInLevelCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection)
		{
		}

		/// <summary>
		/// Item selected by index
		/// </summary>
		public new PropertyInLevel this[Int32 index]
		{
			// The cast assumes that the collection holds only PropertyInLevel items; any other
			// item raises InvalidCastException.
			get{return (PropertyInLevel)GetObject(index);}
		}
	}

	/// <summary>
	/// Contains collection of properties in level
	/// </summary>
	public class PropertyInLevelCollection : BasicCollection
	{
		public PropertyInLevelCollection(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName){}
		public PropertyInLevelCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner){}
		public PropertyInLevelCollection(BasicCollection inParentCollection) : base(inParentCollection){}
		public PropertyInLevelCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner): base(inpBussinessCore, objAttrsList, Owner){}

		/// <summary>
		/// Select PropertyInLevel by index
		/// </summary>
		/// <returns>PropertyInLevel Selected by index</returns>
		public new PropertyInLevel this[Int32 index]
		{
			get{return (PropertyInLevel)GetObject(index);}
		}

	}

	/// <summary>
	/// Narrows the owner type to Level; loading and indexing behave as in the base collection.
	/// </summary>
	public class PropertyInLevelCollectionForLevel: PropertyInLevelCollection
	{
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName){}
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName, Level Owner) : base(inpBussinessCore, inpName, Owner){}
		public PropertyInLevelCollectionForLevel(BasicCollection inParentCollection) : base(inParentCollection){}
		public PropertyInLevelCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, Level Owner): base(inpBussinessCore, objAttrsList, Owner){}
	}
}
