/*
 * Declares a collection of log entries that adds no members of its own and forwards each of its
 * three constructors to BasicCollection.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.Communication 
{
	/// <summary>
	/// A plain collection of request log entries.
	/// </summary>
	public class CommRequestLogCollection : BasicCollection
	{  

		public CommRequestLogCollection(BusinessCore core, string Name) : base(core, Name) { }
		
		public CommRequestLogCollection(BasicCollection parentCollection) : base(parentCollection) {}
		
		/// <summary>
		/// Protected, so only a subclass such as the request-owned log collection can pass an
		/// owning business object.
		/// </summary>
		protected CommRequestLogCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner){}
	}	
}	
