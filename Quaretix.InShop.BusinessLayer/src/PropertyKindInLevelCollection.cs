/*
 * Typed collections of PropertyKindInLevel rows; the per-level collection keeps the kinds of one
 * Level in their stored order. UpdateByArray makes the collection match a given array: a kind's
 * array position becomes its Ordering, missing kinds are created and kinds left out are removed.
 * KindsToArray and KindsToObjecsArray read the kinds back in collection order.
 */
using System;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	public class PropertyKindInLevelCollectionForExchange: BasicCollection
	{
		public PropertyKindInLevelCollectionForExchange(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName)
		{
		}
		public PropertyKindInLevelCollectionForExchange(BasicCollection inParentCollection) : base(inParentCollection)
		{
		}

		/// <summary>
		/// Item selected by index
		/// </summary>
		public new PropertyInLevel this[Int32 index]
		{
			get{return (PropertyInLevel)GetObject(index);}
		}
	}

	/// <summary>
	/// Contains collection of property kinds in level
	/// </summary>
	public class PropertyKindInLevelCollection : BasicCollection
	{
		public PropertyKindInLevelCollection(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName){}
		public PropertyKindInLevelCollection(BusinessCore inpBussinessCore, String inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner){}
		public PropertyKindInLevelCollection(BasicCollection inParentCollection) : base(inParentCollection){}
		public PropertyKindInLevelCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, BaseBusinessObject Owner): base(inpBussinessCore, objAttrsList, Owner){}

		public new PropertyKindInLevel this[Int32 index] {get{return (PropertyKindInLevel)GetObject(index);}}
	}

	public class PropertyKindInLevelCollectionForLevel: PropertyKindInLevelCollection
	{
		public PropertyKindInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName) :base(inpBussinessCore, inpName){}
		public PropertyKindInLevelCollectionForLevel(BusinessCore inpBussinessCore, String inpName, Level Owner) : base(inpBussinessCore, inpName, Owner){}
		public PropertyKindInLevelCollectionForLevel(BasicCollection inParentCollection) : base(inParentCollection){}
		public PropertyKindInLevelCollectionForLevel(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList, Level Owner): base(inpBussinessCore, objAttrsList, Owner){}

		/// <summary>
		/// After the base conditions, the load query gets an ordering built from the configured
		/// constraint named "Ordering", so items come back sorted.
		/// </summary>
		protected override void AddBasicConditions()
		{
			base.AddBasicConditions ();
			DynamicSql.Ordering.Add(new DynSql.Ordering(_BusinessCore.Config.GetConstraint("Ordering")));
		}
		/// <summary>
		/// Update PropertyKindInLevels by Array
		/// </summary>
		/// <param name="iKinds">Int Array</param>

		public void UpdateByArray(Int16[] iKinds)
		{
			// Builds the lookup from the current items before any are added. Duplicate kinds
			// already in the collection make the Dictionary.Add call in getTableByKind throw.
			Dictionary<Int16, PropertyKindInLevel> table = getTableByKind();
			Dictionary<Int16, Boolean> moved = new Dictionary<Int16, bool>();

			// Example: the collection holds kinds {1,2,3} and the array is [3,5,1]. Kind 3 gets
			// Ordering 0, kind 5 is created with Ordering 1, kind 1 gets Ordering 2, and the
			// cleanup loop then removes kind 2.
			for(Int32 i=0;i<iKinds.Length;i++)
			{
				Int16 kind = iKinds[i];
				if(table.ContainsKey(kind))
				{
					table[kind].Ordering = i;
				}
				else
				{
					// The owner must be a Level, because ParentObject is cast to Level; the true
					// argument lets the constructor create the row when none exists.
					PropertyKindInLevel pil = new PropertyKindInLevel(_BusinessCore, kind, (Level)this.ParentObject, true);
					pil.Ordering = i;
					Add (pil);
				}
				// A kind that appears twice in the array makes this Add throw ArgumentException.
				moved.Add(kind, true);
			}
			// The loop runs from the end so that a removal does not shift the indexes still to be
			// visited.
			for(Int32 i=Count-1;i>=0;i--)
			{
				PropertyKindInLevel pil = this[i];
				if(!moved.ContainsKey(pil.PropertyKind)) Remove(i);
			}
		}
		/// <summary>
		/// Select array of property kinds
		/// </summary>
		/// <returns>Array of kinds</returns>
		public Int16[] KindsToArray()
		{
			// The kinds are returned in collection order, which follows Ordering when the
			// collection was loaded by this class.
			List<Int16> propKinds = new List<Int16>();
			for(Int32 i=0;i<Count;i++)
			{
				PropertyKindInLevel pil = this[i];
				propKinds.Add(pil.PropertyKind);
			}
			return propKinds.ToArray();
		}
		public object[] KindsToObjecsArray()
		{
			List<object> propKinds = new List<object>();
			for(Int32 i=0;i<Count;i++)
			{
				var pil = this[i];
				// Values defined in EnumPropertyKind are returned as enum members and all others
				// as boxed Int16, so the array can mix the two types.
				if (Enum.IsDefined(typeof(EnumPropertyKind),Convert.ToInt32(pil.PropertyKind)))
					propKinds.Add((EnumPropertyKind)Convert.ToInt32(pil.PropertyKind));
				else propKinds.Add(pil.PropertyKind);
			}
			return propKinds.ToArray();
		}

		/// <summary>
		/// Helps to find pil by kind
		/// </summary>
		/// <returns></returns>
		private Dictionary<Int16, PropertyKindInLevel> getTableByKind()
		{
			// Maps each kind to its item; the Add call throws if two items share a kind.
			Dictionary<Int16, PropertyKindInLevel> prop = new Dictionary<Int16, PropertyKindInLevel>();
			for(Int32 i=0;i<Count;i++)
			{
				PropertyKindInLevel pil = this[i];
				prop.Add(pil.PropertyKind, pil);
			}
			return prop;
		}
	}
}
