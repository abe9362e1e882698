using System.Collections.Generic;
using System.Xml.Serialization;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Specifies how identity items are serialized
	/// </summary>
	public class BaseIdentity
	{
		/// <summary>
		/// Property name in class
		/// </summary>
		public string Property;
		/// <summary>
		/// Column name in serialized item
		/// </summary>
		public string Column;
		/// <summary>
		/// Set to true if this identity is attribute (instead of child element)
		/// </summary>
		public bool IsAttribute = false;
		/// <summary>
		/// Base identity constructor
		/// </summary>
		/// <param name="inProperty">Name of class property</param>
		/// <param name="inIsAttribute">True if this property is serialized as atttribute, otherowise property is serialized as element</param>
		public BaseIdentity(string inProperty, bool inIsAttribute)
		{
			Property = inProperty;
			IsAttribute = inIsAttribute;
		}
	}

	/// <summary>
	/// Specifies how values as serialized
	/// </summary>
	public class ISIdentityValue : IdentityValue
	{
		/// <summary>
		/// Same as IdentityValue but with the column given before the value in the second
		/// constructor.
		/// </summary>
		internal ISIdentityValue(string inProperty, string inColumn, bool inIsAttribute)
			:base(inProperty, inColumn, inIsAttribute)
		{
		}
		internal ISIdentityValue(string inProperty, string inColumn, object inValue, bool inIsAttribute)
			: base(inProperty, inValue, inColumn, inIsAttribute)
		{
		}
	}

	/// <summary>
	/// Specifies how values as serialized
	/// </summary>
	public class IdentityValue : BaseIdentity
	{
		/// <summary>
		/// Value that is serialized - usually used when deserializing objects
		/// </summary>
		public object Value=null;
		/// <summary>
		/// Value stays null with this constructor; the other one sets it, usually for
		/// deserialization.
		/// </summary>
		internal IdentityValue(string inProperty, string inColumn, bool inIsAttribute)
			: base(inProperty, inIsAttribute)
		{
			Column = inColumn;
		}
		internal IdentityValue(string inProperty, object inValue, string inColumn, bool inIsAttribute)
			: base(inProperty, inIsAttribute)
		{
			Column = inColumn;
			Value = inValue;
		}
	}
	/// <summary>
	/// Specified how subnodes are serialized
	/// </summary>
	public class IdentityNode : BaseIdentity
	{
		/// <summary>
		/// List of identities that are serialized as child nodes
		/// </summary>
		public List<BaseIdentity> Values=new List<BaseIdentity>();
		/// <summary>
		/// Column is never set here; the child identities in Values carry the columns.
		/// </summary>
		internal IdentityNode(string inProperty, bool inIsAttribute)
			: base(inProperty, inIsAttribute)
		{
		}
	}
}
