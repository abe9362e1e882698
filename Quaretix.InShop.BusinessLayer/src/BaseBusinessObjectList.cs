using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A plain list of business objects taken out of a collection (BasicCollection.GetItems), e.g.
	/// to remember which items to remove.
	/// </summary>
	public class BaseBusinessObjectList : List<BaseBusinessObject>
	{
	}
}
