using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Attribute row that belongs to one EET provider, holding a single Name and Value pair; the
	/// provider link is kept both as the object and as IDEETProvider.
	/// </summary>
	public class EetProviderBasicAttrs : BaseBusinessObject
	{
		EetProviderAttrsAttributes _Attributes = new EetProviderAttrsAttributes();
		EetProvider	_EETProvider = null;
        //Specific methods
		///<summary>Loads the item with the given primary key from DB.</summary>
		public EetProviderBasicAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}
		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		public EetProviderBasicAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		internal EetProviderBasicAttrs(BusinessCore inBusinessCore) : base(inBusinessCore){}


		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		internal EetProviderBasicAttrs(BusinessCore inBusinessCore, EetProvider eetProvider) : this(inBusinessCore)
		{
			// Both the object reference and the key are set, so the new row points at the provider
			// before it is first saved.
			EETProvider = eetProvider;
			_Attributes.IDEETProvider = eetProvider.IDEETProvider;
		}

		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		public EetProviderBasicAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, BaseBusinessObject[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		public EetProviderBasicAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
		public int	IDRow {get{return _Attributes.IDRow;}}
		/// <summary>
		/// Setters go through SetAttrribute, which tracks the change under the given name; plain
		/// field writes would not be marked for saving.
		/// </summary>
		public string	Name{get{CheckAttributes("Name");return _Attributes.Name;}set{_Attributes.Name = SetAttrribute(ref _Attributes.Name, value, "Name");}}
		public string Value			{get{CheckAttributes("Value");		return _Attributes.Value;}		set{_Attributes.Value = SetAttrribute(ref _Attributes.Value, value,"Value");}}
		/// <summary>
		/// Read-only here; it changes only through the EETProvider setter or the provider
		/// constructor.
		/// </summary>
		public int	IDEETProvider{get{CheckAttributes("IDEETProvider");	return _Attributes.IDEETProvider;}}
		protected override BaseAttributes Attributes {get{return _Attributes;}}
        public EetProvider EETProvider
        {
            // Loads the provider lazily from IDEETProvider and caches it in _EETProvider.
            get { return _EETProvider = (EetProvider)this.GetPropertyValue("EETProvider", _EETProvider, this.IDEETProvider); }
            // Setting null writes int.MinValue into IDEETProvider, the value this code uses for an
            // empty key.
            set { _EETProvider = (EetProvider)this.SetProperty(_EETProvider, value, ref _Attributes.IDEETProvider, (value != null ? value.IDEETProvider : int.MinValue), "EETProvider"); }
        }
    }

}
