/*
 * Collection type for communication requests that adds nothing to BasicCollection; the
 * owner-binding constructor is protected, so only subclasses such as
 * CommRequestCollectionForCommHolder can attach an owner.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.Communication 
{
	public class CommRequestCollection : BasicCollection
	{  

		public CommRequestCollection(BusinessCore core, string Name) : base(core, Name) { }
		
		public CommRequestCollection(BasicCollection parentCollection) : base(parentCollection) {}
		
		protected CommRequestCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner){}
	}	
}	
