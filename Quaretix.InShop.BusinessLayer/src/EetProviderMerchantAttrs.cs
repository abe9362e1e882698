using System.Reflection;

using Quaretix.InShop.MicroCore;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Exceptions;


namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Merchant-side provider attributes; it adds no fields and reuses the name and value storage
	/// of the base class.
	/// </summary>
	public class EetProviderMerchantAttrs : EetProviderBasicAttrs
	{
		///<summary>Loads the item with the given primary key from DB.</summary>
		public EetProviderMerchantAttrs(BusinessCore inBusinessCore, int PrimaryKey) : base(inBusinessCore, PrimaryKey)
		{
		}
		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		public EetProviderMerchantAttrs(BusinessCore inBusinessCore, ObjectData Data, string Property) : base(inBusinessCore, Data, Property)
		{
		}

		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		internal EetProviderMerchantAttrs(BusinessCore inBusinessCore) : base(inBusinessCore){}

        ///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
        ///</summary>
        public EetProviderMerchantAttrs(BusinessCore inBusinessCore, EetProvider eetProvider) : base(inBusinessCore, eetProvider) { }

		///<summary>This function has to be public because of BusinessObject creating rules. Do not use it.
		///</summary>
		public EetProviderMerchantAttrs(BusinessCore inBusinessCore, PropertyInfo[] propertyInfos, object[] KeyObjects) : base(inBusinessCore, propertyInfos, KeyObjects)
		{
		}
	}
}
