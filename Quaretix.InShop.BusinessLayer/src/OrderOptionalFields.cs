/*
 * Stores named text values attached to an order. The attributes class holds the key, name, value
 * and owning order ID, the business object exposes them, and the collection looks fields up by
 * name without regard to case. The collection's string indexer returns the matching value, or an
 * empty string when there is none. When written, it updates an existing field or, only if the
 * collection's parent is an Order, creates a new field linked to that order and adds it.
 */
using System;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	#region Attributes
	public class OrderOptionalFieldAttributes : BaseAttributes
	{
		/// <summary>
		/// Starts at DBEngine.INTEGER_NULL_VALUE; GetPrimaryKey and SetPrimaryKey read and write
		/// this field directly.
		/// </summary>
		public int	IDOrderOptionalField = DBEngine.INTEGER_NULL_VALUE;
		public String	Name = String.Empty;
		public String	Value = String.Empty;
		///<summary>
		/// field is readonly
		/// references to Orders.IDOrder
		/// </summary>
		public int	IDOrder = DBEngine.INTEGER_NULL_VALUE;

		public OrderOptionalFieldAttributes()	:	base()	{}
		public override int GetPrimaryKey()	{return IDOrderOptionalField;}
		public override void SetPrimaryKey(int Value)	{IDOrderOptionalField = Value;}
	}
	#endregion

	#region OrderOptionalField class

	/// <summary>
	/// OrderOptionalField class
	/// </summary>
	public class OrderOptionalField : BaseBusinessObject
	{
		#region -- attributes and child objects --
		private OrderOptionalFieldAttributes	_Attributes = new OrderOptionalFieldAttributes();

		/// <summary>
		/// Cached linked order; IDOrder has no setter, so the Order setter is the way to change the
		/// stored ID.
		/// </summary>
		private Order	_Order = null;
								// field is readonly
								// references to Orders.IDOrder
		public int	IDOrderOptionalField {get {return _Attributes.IDOrderOptionalField;}}
    
		public String	Name {
			get {CheckAttributes("Name"); return _Attributes.Name;}
			set {_Attributes.Name = SetAttrribute(ref _Attributes.Name,value);}
		}
    
		public String	Value {
			get {CheckAttributes("Value"); return _Attributes.Value;}
			set {_Attributes.Value = SetAttrribute(ref _Attributes.Value,value);}
		}
    
		public int	IDOrder {get {CheckAttributes("IDOrder"); return _Attributes.IDOrder;}}
    
		public Order	Order {
			// The loaded order is kept in _Order, with IDOrder passed as the key; assigning null
			// passes Int32.MinValue as the ID.
			get {return _Order = (Order) GetPropertyValue("Order",_Order,IDOrder);}
			set {_Order = (Order) SetProperty(_Order,value,ref _Attributes.IDOrder,value!=null?value.IDOrder:Int32.MinValue);}
		}
		#endregion

		#region -- constructors --
		/// <summary>
		/// constructor
		/// </summary>
		public OrderOptionalField (BusinessCore inBusinessCore,int PrimaryKey) : base(inBusinessCore,PrimaryKey) {}


		/// <summary>
		/// constructor
		/// </summary>
		public OrderOptionalField (BusinessCore inBusinessCore,ObjectData Data,string Property) : base(inBusinessCore,Data,Property)	{}

		/// <summary>
		/// constructor
		/// </summary>
		internal OrderOptionalField (BusinessCore inBusinessCore) : base(inBusinessCore) {}

		/// <summary>
		/// Constructor
		/// </summary>
		internal OrderOptionalField(BusinessCore inBusinessCore, Order order) : base(inBusinessCore)
		{
			// Going through the Order property rather than the field lets SetProperty write the
			// order's IDOrder into the attributes.
			Order = order;
		}


		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="inBusinessCore">BusinessCore instance</param>
		/// <param name="propertyInfos">PropertyInfo[]</param>
		/// <param name="KeyObjects">BaseBusinessObject[]</param>
		public OrderOptionalField(BusinessCore inBusinessCore, System.Reflection.PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) :base(inBusinessCore, propertyInfos, KeyObjects){}

		/// <summary>
		/// constructor
		/// </summary>
		public OrderOptionalField (BusinessCore inBusinessCore,System.Reflection.PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)	{}

		#endregion

		#region --- Atributes and save ---
		protected override BaseAttributes Attributes
		{
			get {return _Attributes;}
		}


		/// <summary>
		/// Ulozi vnitrni data do datoveho zdroje
		/// </summary>
		protected override void SaveAttrs(bool CheckVersion)
		{
			// Only delegates to the base save; there are no child objects to save first.
			base.SaveAttrs(CheckVersion);
		}
		#endregion

		#region Methods
		protected override bool IsRemoveFromCacheOnInsertNeeded()
		{
			// Removal from the cache on insert is requested only when the business core is not in
			// server mode.
			return !_BusinessCore.ServerMode;
		}

		#endregion
	}

	#endregion

	#region class OrderOptionalFieldCollection

	/// <summary>
	/// Collection of item of class OrderOptionalField
	/// </summary>
	public class OrderOptionalFieldCollection : BasicCollection
	{
		public OrderOptionalFieldCollection(BusinessCore inpBussinessCore,String inpName, BaseBusinessObject Owner) : base(inpBussinessCore,inpName, Owner) {}
		public OrderOptionalFieldCollection(BasicCollection inParentCollection) : base(inParentCollection) {}

		/// <summary>
		/// Vyhleda polozku optionalField s danym jmenem
		/// </summary>
		/// <param name="name"></param>
		/// <returns>Pokud je optionalField vraci se polozka, NULL jestlize neni nalezena</returns>
		public OrderOptionalField FindField(string name)
		{
			// Both sides are lower-cased, so "Note" matches "NOTE". With duplicate names the first
			// one wins, and a null name throws once the collection holds any item.
			for (int i=0; i<this.Count; i++)
			{
				if (name.ToLower().CompareTo(this[i].Name.ToLower()) == 0)
					return this[i];
			}
			return null;
		}


		public new OrderOptionalField	this[int index] {get {return (OrderOptionalField) GetObject(index);}}
		internal override BaseModule Get_Module() {return _BusinessCore.MicroCore.Bases.BaseModule;}

		/// <summary>
		/// Vretai hodnotu volitelneho pole
		/// </summary>
		public string FindOptionalFieldValue(string key)
		{
			// A missing key and a field holding an empty value both return string.Empty, so
			// callers cannot tell them apart.
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Name.ToLower() == key.ToLower())
					return this[i].Value;
			}
			return string.Empty;
		}

		public int IndexOfOptionalFieldValue(string key)
		{
			for (int i = 0; i < Count; i++)
			{
				// A null key never matches, so the method returns -1 instead of throwing.
				if (key != null && this[i].Name.ToLower() == key.ToLower())
					return i;
			}
			return -1;
		}

		public string this[string key]
		{
			get
			{
				return FindOptionalFieldValue(key);
			}
			set
			{
				// An existing field with the same name regardless of case is updated in place, so
				// no duplicate is added for it.
				int idx = IndexOfOptionalFieldValue(key);
				if (idx != -1)
					this[idx].Value = value;
				else
				{
					// New fields need an owning order, so a collection without an Order parent
					// throws ArgumentOutOfRangeException instead of adding one.
					if (ParentObject == null || !(ParentObject is Order))
						throw new ArgumentOutOfRangeException("Nelze pridavat volitelna pole, kdyz se nejedna o volitelna pole konkretni objednavky");

					// For example, writing this["Note"] = "x" on an order's collection that has no
					// "note" field adds a field named "Note" with value "x" linked to that order.
					OrderOptionalField add = new OrderOptionalField(_BusinessCore,(Order)ParentObject);	
					add.Name = key;
					add.Value = value;
					this.Add(add);
				}
			}
		}
	}


	#endregion
}
