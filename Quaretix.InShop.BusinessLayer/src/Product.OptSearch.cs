/*
 * Stores the collection, property name and value passed to the constructor in fields. CollOrdered
 * stays null until a caller assigns it.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
	internal class MKBinarySearch
	{
		public object SearchValue;
		public string SearchProperty;
		public bool? CollOrdered;
		BasicCollection SearchColl;

		public MKBinarySearch(BasicCollection collection, string Property, object Value) 
		{
			SearchProperty = Property;
			SearchValue = Value;
			SearchColl = collection;
		}

		public BaseBusinessObject[] GetObjects()
		{
			return null;
		}
	}
}
