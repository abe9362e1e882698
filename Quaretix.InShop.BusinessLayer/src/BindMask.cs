using System.Collections.Generic;
using System.Reflection;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The key columns that identify an item of a bind collection when it is loaded from XML: the
	/// mapped columns, the item's properties for them, the associated object properties and, for
	/// ISObject references, the ISObject type of each.
	/// </summary>
	public class BindMask
	{
		public List<MappedColumn> mpC;
		public PropertyInfo[] pInfos;
		public PropertyInfo[] pAssocInfos;
		public ISObjectTypeEnum[] ISObjectTypes;
	}
}
