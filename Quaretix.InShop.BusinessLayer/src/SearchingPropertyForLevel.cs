/*
 * Links a catalogue level to a product property that the level offers for searching and filtering.
 * An object is loaded by its primary key or by the level and property pair, or created as a new
 * insert. Level and Property can be set only while their ids are unset.
 */
namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Vlastnost produktu podle kterého tento kategorie nabízí vyhledávání a filtrování
	/// </summary>
	public class SearchingPropertyForLevel : BaseBusinessObject
	{
		private Level _Level = null;
		private Property _Property = null;

		/// <summary>
		/// Primární klíè objektu v databázi
		/// </summary>
		public int IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}

		public int IDLevel
		{
			get
			{
				CheckAttributes("IDLevel");
				return _Attributes.IDLevel;
			}
			
		}

		public int IDProperty
		{
			get
			{
				CheckAttributes("IDProperty");
				return _Attributes.IDProperty;
			}
		}

		public bool Inherited
		{
			get
			{
				CheckAttributes("Inherited");
				return _Attributes.Inherited;
			}
			set
			{
				_Attributes.Inherited = SetAttrribute(ref _Attributes.Inherited, value);
			}
		}


		public Level Level
		{
			get
			{
				return _Level = (Level)GetPropertyValue("Level", _Level, IDLevel);
			}
			internal set
			{
				// Once IDLevel holds a real value, assigning a new level is silently ignored.
				if (_Attributes.IDLevel == int.MinValue)
				{
					// Assigning null stores int.MinValue as the id.
					_Level = (Level)SetProperty(_Level, value, ref _Attributes.IDLevel, (value != null ? value.IDLevel : int.MinValue));
				}
			}
		}

		public Property Property
		{
			get
			{
				return _Property = (Property)GetPropertyValue("Property", _Property, IDProperty);
			}
			internal set
			{
				// Follows the same rule as Level: the property can be set only while IDProperty is
				// still int.MinValue.
				if (_Attributes.IDProperty == int.MinValue)
				{
					_Property = (Property)SetProperty(_Property, value, ref _Attributes.IDProperty, (value != null ? value.IDProperty : int.MinValue));
				}
			}
		}

        private Quaretix.InShop.MicroCore.Catalogue.Levels.SearchingPropertyForLevelAttributes _Attributes = new Quaretix.InShop.MicroCore.Catalogue.Levels.SearchingPropertyForLevelAttributes();


		public SearchingPropertyForLevel(BusinessCore inBusinessCore, int PrimaryKey)
			: base(inBusinessCore, PrimaryKey)
		{ }

		public SearchingPropertyForLevel(BusinessCore inBusinessCore, Quaretix.InShop.MicroCore.ObjectData Data, string Property)
			: base(inBusinessCore, Data, Property)
		{
		}

		public SearchingPropertyForLevel(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects)
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}

		internal SearchingPropertyForLevel(BusinessCore inBusinessCore, Property inProperty, Level inLevel, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{

			// Both arguments are required; a null one throws ENullObject before any lookup.
			if (inProperty == null || inLevel == null)
			{
				throw new Misc.Exceptions.ENullObject();
			}
			// A lookup is possible only when both objects already have ids; otherwise there is no
			// stored row to find.
			if (inProperty.IDProperty != int.MinValue && inLevel.IDLevel != int.MinValue)
			{
				string[] columns = { "intIDLevel", "intIDProperty" };
				object[] values = { inLevel.IDLevel, inProperty.IDProperty };
				try
				{
					// Loads the row matching the level and property ids.
					LoadByForeignKeys(columns, values);
				}
				catch (Misc.Exceptions.EdbItmNotExists)
				{
					// With no row and CreateNewIfNotExists set, a new link is prepared. For
					// example, level 12 and property 5 with no row give an INSERTED object with
					// those ids.
					if (CreateNewIfNotExists) CreateNew(inProperty, inLevel);
				}
			}
			else
				if (CreateNewIfNotExists) CreateNew(inProperty, inLevel); else throw new Misc.Exceptions.EObjectNotInserted();
		}

		private void CreateNew(Property inProperty, Level inLevel)
		{
			_Level = inLevel;
			_Property = inProperty;
			_Attributes.IDLevel = inLevel.IDLevel;
			_Attributes.IDProperty = _Property.IDProperty;
			// INSERTED makes the next save insert this link as a new row.
			_SaveState = EnumSaveState.INSERTED;
		}

		protected override Quaretix.InShop.MicroCore.BaseAttributes Attributes
		{
			get { return _Attributes; }
		}

	}
    /// <summary>
    /// Kolekce objektù SearchingPropertyForLevel
    /// </summary>
    public class SearchingPropertyForLevelCollection : BasicCollection
    {
        public SearchingPropertyForLevelCollection(BasicCollection ParentCollection) : base (ParentCollection)
        {
        }

        public SearchingPropertyForLevelCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner) : base(inpBussinessCore, inpName, Owner)
        {}
    }
}
