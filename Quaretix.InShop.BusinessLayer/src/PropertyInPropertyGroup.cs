/*
 * Models one link row between a property and a property group. The attributes class holds the row
 * key and the two foreign keys, with int.MinValue meaning not set. The business object either
 * loads an existing row by the two foreign keys, or through CreateNew becomes a new INSERTED row
 * holding both keys and references to both objects. The Property and PropertyGroup getters load
 * the referenced objects lazily from the stored keys and cache them.
 */
namespace Quaretix.InShop.BusinessLayer
{
	using System;
	using Quaretix.InShop.Misc.Exceptions;
	using Quaretix.InShop.MicroCore;
	using Quaretix.InShop.MicroCore.Catalogue.Properties;
	/*<summary>
		PropertyInPropertyGroup
	</summary>*/
	[Serializable]
	public class PropertyInPropertyGroupAttributes : BaseAttributes
	{
		/// <summary>
		/// The row key IDRow serves as the primary key.
		/// </summary>
		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

		/// <summary>
		/// All keys start at int.MinValue, which the link constructor treats as no key yet.
		/// </summary>
		public int IDRow = int.MinValue;

		public int IDPropertyGroup = int.MinValue;

		public int IDProperty = int.MinValue;

	}

	
	public class PropertyInPropertyGroup : BaseBusinessObject
	{
		private PropertyInPropertyGroupAttributes _Attributes = new PropertyInPropertyGroupAttributes();


		#region Constructors

		public PropertyInPropertyGroup(BusinessCore inBusinessCore, int PrimaryKey) 
			: base(inBusinessCore, PrimaryKey)
		{
		}

		public PropertyInPropertyGroup(BusinessCore inBusinessCore, int IDProduct, int IDProperty) : base(inBusinessCore)
		{
			// Column names and values are paired by position; the IDProduct argument is matched
			// against intIDPropertyGroup.
			String[] colNames = new String[] { "intIDProperty", "intIDPropertyGroup" };
			Object[] colValues = new object[] { IDProperty, IDProduct };

			
			LoadByForeignKeys(colNames, colValues);
		}


		public PropertyInPropertyGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) 
			: base(inBusinessCore, propertyInfos, KeyObjects)
		{ }

		public PropertyInPropertyGroup( BusinessCore inBusinessCore, ObjectData Data, string Property )
			: base(inBusinessCore, Data, Property)
		{ }
		
		internal PropertyInPropertyGroup(BusinessCore inBusinessCore) : base(inBusinessCore)
		{ }

		internal PropertyInPropertyGroup(BusinessCore inBusinessCore, Property inProperty, PropertyGroup inPropertyGroup, bool CreateNewIfNotExists)
			: base(inBusinessCore)
		{
			// Throws ENullObject when either side is missing. If both sides have keys, the stored
			// row is loaded; when it does not exist, it is created new, or with
			// CreateNewIfNotExists false the EdbItmNotExists is rethrown. If either side is still
			// unsaved, no lookup is possible, so the link is created new or EObjectNotInserted is
			// thrown.
			if (inProperty == null || inPropertyGroup == null)
				throw new ENullObject();

			if(inProperty.PrimaryKey != int.MinValue && inPropertyGroup.PrimaryKey != int.MinValue)
			{
				string[] colNames = new string[] { "intIDProperty", "intIDPropertyGroup" };
				object[] colValues = new object[] { inProperty.PrimaryKey, inPropertyGroup.PrimaryKey };
				try
				{
					this.LoadByForeignKeys( colNames, colValues );
				}
				catch (EdbItmNotExists e)
				{
					if (CreateNewIfNotExists)
						CreateNew(inProperty, inPropertyGroup);
					else
						throw e;
				}
			}
			else
				if (CreateNewIfNotExists)
				CreateNew(inProperty, inPropertyGroup);
			else
				throw new EObjectNotInserted();
		}


		public PropertyInPropertyGroup(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{ }
		#endregion
		
		#region Methods

		private void CreateNew(Property inProperty, PropertyGroup inPropertyGroup)
		{
			// Caches both objects so the getters return them without a load, copies their current
			// primary keys into the attributes, and marks the row INSERTED so the next save
			// inserts it.
			this._PropertyGroup = inPropertyGroup;
			this._Property = inProperty;
			
			_Attributes.IDPropertyGroup = inPropertyGroup.PrimaryKey;
			_Attributes.IDProperty = inProperty.PrimaryKey;
			_SaveState = EnumSaveState.INSERTED;
		}
		#endregion


		#region Properties

		public int IDRow
		{
			get
			{
				return _Attributes.IDRow;
			}
		}

		public int IDPropertyGroup
		{
			get
			{
				CheckAttributes("IDPropertyGroup");
				return _Attributes.IDPropertyGroup;
			}
			internal set
			{
				_Attributes.IDPropertyGroup = SetAttrribute(ref _Attributes.IDPropertyGroup, value);
			}
		}

		public int IDProperty
		{
			get
			{
				CheckAttributes("IDProperty");
				return _Attributes.IDProperty;
			}
			internal set
			{
				_Attributes.IDProperty = SetAttrribute(ref _Attributes.IDProperty, value);
			}
		}

		[ExchangeAttrs(true)]
		public Property Property
		{
			get
			{
				// SetProperty keeps the cached object and IDProperty in step; a null value stores
				// int.MinValue.
				return _Property = (Property) GetPropertyValue("Property", _Property, IDProperty);
			}
			set
			{
				_Property = (Property) SetProperty(_Property, value, ref _Attributes.IDProperty, value != null ? value.IDProperty : int.MinValue);
			}
		}

		[ExchangeAttrs(true)]
		public PropertyGroup PropertyGroup
		{
			get
			{
				return _PropertyGroup = (PropertyGroup)GetPropertyValue("PropertyGroup", _PropertyGroup, IDPropertyGroup);
			}
			set
			{
				// The key is taken from value.IDPropertyGroup; a null value stores int.MinValue.
				_PropertyGroup = (PropertyGroup)SetProperty(_PropertyGroup, value, ref _Attributes.IDPropertyGroup, value != null ? value.IDPropertyGroup : int.MinValue);
			}
		}
		#endregion

		/// <summary>
		/// Cached referenced objects, filled by CreateNew, by the setters or by the first getter
		/// call.
		/// </summary>
		private Property		 _Property = null;
		private PropertyGroup	 _PropertyGroup = null;

		#region implements BaseBusinessObject

		protected override BaseAttributes Attributes
		{
			get { return _Attributes; }
		}
		#endregion
	
	}
}
