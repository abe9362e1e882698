/*
 * Assigns a numeric property kind to a Level with an Ordering, much as PropertyInLevel does for a
 * Property object, except that the kind is stored as an Int16 value. The internal constructor
 * looks up the row by level ID and kind, or prepares a new INSERTED row. Kinds must be positive,
 * and IDs use Int32.MinValue to mean unset.
 */
using System;
using System.Reflection;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
	#region serialisation
	//!!!!!!!!!!!!! Please do not change Attributes name. The serialised data can be unreadable 
	//Jak prosim nemen nazvy items. Pokud se provedou tyto zmeny, muze se stat, ze se dana instance 
	// vubec nenacte!!!!!
	/// <summary>
	/// Attributes of Class PropertyKindInLevel
	/// </summary>
	[Serializable()]
	public class PropertyKindInLevelAttributes : BaseAttributes
	{
		/// <summary>
		/// ID of Primary Key
		/// </summary>
		public Int32 IDRow = Int32.MinValue;
		/// <summary>
		/// Foreign Key to Level
		/// </summary>
		public Int32 IDLevel = Int32.MinValue;
		/// <summary>
		/// Kind of Property
		/// </summary>
		public Int16 PropertyKind = 0;
		/// <summary>
		/// Order of Property
		/// </summary>
		public Int32 Ordering = Int32.MinValue;

		/// <summary>
		/// set Primary key
		/// </summary>
		/// <param name="Value">new Primary key</param>
		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

		/// <summary>
		/// Get Primary key
		/// </summary>
		/// <returns>primary key</returns>
		public override int GetPrimaryKey()
		{
			return IDRow;
		}
	}
	#endregion //serialisation

	/// <summary>
	/// Property kind assigned to level
	/// </summary>
	public class PropertyKindInLevel : BaseBusinessObject
	{
		/// <summary>
		/// Column values: PropertyKind starts at 0, which the constructor below rejects.
		/// </summary>
		private PropertyKindInLevelAttributes _Attributes = new PropertyKindInLevelAttributes();
		private Level _Level;

		/// <summary>
		/// Primary key
		/// </summary>
		public Int32 IDRow
		{
			get{return _Attributes.IDRow;}
		}
		/// <summary>
		/// Foreign key to Level
		/// </summary>
		public Int32 IDLevel
		{
			get{CheckAttributes("IDLevel"); return _Attributes.IDLevel;}
		}
		/// <summary>
		/// Kind of Property
		/// </summary>
		public Int16 PropertyKind
		{
			get{CheckAttributes("PropertyKind"); return _Attributes.PropertyKind;}
			internal set{_Attributes.PropertyKind = SetAttrribute(ref _Attributes.PropertyKind, value);}
		}
		/// <summary>
		/// order of property kind
		/// </summary>
		public Int32 Ordering
		{
			get{CheckAttributes("Ordering"); return _Attributes.Ordering;}
			set{_Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);}
		}
		/// <summary>
		/// Level of the property kind
		/// </summary>
		public Level Level
		{
			get{return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);}
			internal set{_Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, value!=null?value.IDLevel : Int32.MinValue);}
		}

		public PropertyKindInLevel(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		public PropertyKindInLevel(BusinessCore inBusinessCore) : base(inBusinessCore){}
		public PropertyKindInLevel(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		public PropertyKindInLevel(BusinessCore inBusinessCore, ObjectData Data,string Property) : base(inBusinessCore, Data, Property){}
		public PropertyKindInLevel(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs){}
		public PropertyKindInLevel(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}

		internal PropertyKindInLevel(BusinessCore inBusinessCore, Int16 inPropertyKind, Level inLevel, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			// A kind of 0 or below is rejected here with the same exception as a null level.
			if((inPropertyKind <= 0) || (inLevel==null)) throw new ENullObject();

			// The kind is already known to be positive at this point, so this branch depends only
			// on whether the level has an ID.
			if((inPropertyKind > 0) && (inLevel.IDLevel!=Int32.MinValue))
			{
				string[] strPropNames = new String[]{"intIDLevel", "intPropertyKind"};
				Object[] oPropValues = new Object[]{inLevel.IDLevel, inPropertyKind};
				try
				{
					// Searches on the level ID and the kind, paired by position with the column
					// names.
					LoadByForeignKeys(strPropNames, oPropValues);
				}
				catch(EdbItmNotExists)
				{
					// When no row is found and creation is off, the exception is not rethrown, so
					// the constructor returns without calling CreateNew.
					if(CreateNewIfNotExists) CreateNew(inPropertyKind, inLevel);
				}
			}
			else
			{
				if(CreateNewIfNotExists) CreateNew(inPropertyKind, inLevel);
				else throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Stores the kind and the level, then marks the object INSERTED so that saving adds a new
		/// row.
		/// </summary>
		private void CreateNew(Int16 inPropertyKind, Level inLevel)
		{
			_Level = inLevel;
			_Attributes.PropertyKind = inPropertyKind;
			_Attributes.IDLevel = inLevel.IDLevel;
			_SaveState = EnumSaveState.INSERTED;
		}
		/// <summary>
		/// Attributes of Objects
		/// </summary>
		protected override BaseAttributes Attributes{get{return _Attributes;}}
	}
}
