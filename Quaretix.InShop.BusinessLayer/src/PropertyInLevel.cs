/*
 * Represents the assignment of one Property to one Level, with an Ordering value that places it
 * among that level's properties. Its attributes hold the row key, both foreign keys and the
 * ordering, with Int32.MinValue meaning unset. The internal pair constructor loads the existing
 * row by its two foreign keys, or prepares a new INSERTED row when asked to. Related objects are
 * cached in fields and resolved lazily through the base class.
 */
using System;
using System.Reflection;
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc;
using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer
{
#region serialisation
	//!!!!!!!!!!!!! Please do not change Attributes name. The serialised data can be unreadable 
	//Jak prosim nemen nazvy items. Pokud se provedou tyto zmeny, muze se stat, ze se dana instance 
	// vubec nenacte!!!!!
	/// <summary>
	/// Attributes of Class PropertyInLevel
	/// </summary>
	[Serializable()]
	public class PropertyInLevelAttributes : BaseAttributes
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
		/// Foreign Key to Property
		/// </summary>
		public Int32 IDProperty = Int32.MinValue;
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
	/// Property assigned to level
	/// </summary>
	public class PropertyInLevel : BaseBusinessObject
	{
		/// <summary>
		/// Column values of the row; Int32.MinValue in an ID field means the value is not set.
		/// </summary>
		private PropertyInLevelAttributes _Attributes = new PropertyInLevelAttributes();
		private Level _Level;
		private Property _Property;

		/// <summary>
		/// Primary key
		/// </summary>
		public Int32 IDRow
		{
			// Unlike the other getters this one skips CheckAttributes and returns the stored key
			// as it is.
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
		/// Foreign key to Property
		/// </summary>
		public Int32 IDProperty
		{
			get{CheckAttributes("IDProperty"); return _Attributes.IDProperty;}
			internal set{_Attributes.IDProperty = SetAttrribute(ref _Attributes.IDProperty, value);}
		}
		/// <summary>
		/// order of property
		/// </summary>
		public Int32 Ordering
		{
			get{CheckAttributes("Ordering"); return _Attributes.Ordering;}
			set{_Attributes.Ordering = SetAttrribute(ref _Attributes.Ordering, value);}
		}
		/// <summary>
		/// Level of the property
		/// </summary>
		public Level Level
		{
			// The Level is resolved from IDLevel when needed, and the result is cached in _Level.
			get{return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);}
			// Assigning null sets IDLevel to Int32.MinValue; otherwise IDLevel takes the level's
			// ID.
			internal set{_Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, value!=null?value.IDLevel : Int32.MinValue);}
		}
		/// <summary>
		/// Property assigned to level
		/// </summary>
		public Property Property
		{
			get {return _Property = (Property)GetPropertyValue("Property", _Property, IDProperty);}
			internal set{_Property = (Property)SetProperty(_Property, value, ref _Attributes.IDProperty, value!=null?value.IDProperty : Int32.MinValue);}
		}

		public PropertyInLevel(BusinessCore inBusinessCore, Int32 PrimaryKey) : base(inBusinessCore, PrimaryKey){}
		public PropertyInLevel(BusinessCore inBusinessCore) : base(inBusinessCore){}
		public PropertyInLevel(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, Object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}
		public PropertyInLevel(BusinessCore inBusinessCore, ObjectData Data,string Property) : base(inBusinessCore, Data, Property){}
		public PropertyInLevel(BusinessCore inBusinessCore, ObjectAttributes objAttrs) : base(inBusinessCore, objAttrs){}
		public PropertyInLevel(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects){}

		/// <summary>
		/// Finds the row linking the given property and level, or prepares a new one; null
		/// arguments throw ENullObject.
		/// </summary>
		internal PropertyInLevel(BusinessCore inBusinessCore,  Property inProperty, Level inLevel, bool CreateNewIfNotExists) : base(inBusinessCore)
		{
			if((inProperty==null)||(inLevel==null)) throw new ENullObject();

			// A database lookup is tried only when both the property and the level already have
			// IDs.
			if((inProperty.IDProperty!=Int32.MinValue)&&(inLevel.IDLevel!=Int32.MinValue))
			{
				string[] strPropNames = new String[]{"intIDLevel", "intIDProperty"};
				Object[] oPropValues = new Object[]{inLevel.IDLevel, inProperty.IDProperty};
				try
				{
					// The column names and values are paired by position: level ID first, then
					// property ID.
					LoadByForeignKeys(strPropNames, oPropValues);
				}
				catch(EdbItmNotExists)
				{
					// If no row matches and creation is not wanted, the not-found exception is
					// rethrown to the caller.
					if(CreateNewIfNotExists) CreateNew(inProperty, inLevel);
					else throw;
				}
			}
			else
			{
				// An unsaved property or level can't have a row yet, so either a new row is
				// prepared or EObjectNotInserted is thrown.
				if(CreateNewIfNotExists) CreateNew(inProperty, inLevel);
				else throw new EObjectNotInserted();
			}
		}

		/// <summary>
		/// Sets both cached objects and both IDs, then marks the object INSERTED so that saving
		/// adds the row.
		/// </summary>
		private void CreateNew(Property inProperty, Level inLevel)
		{
			_Level = inLevel;
			_Property = inProperty;
			_Attributes.IDProperty = inProperty.IDProperty;
			_Attributes.IDLevel = inLevel.IDLevel;
			_SaveState = EnumSaveState.INSERTED;
		}

		/// <summary>
		/// Attributes of Objects
		/// </summary>
		protected override BaseAttributes Attributes{get{return _Attributes;}}

	}
}
