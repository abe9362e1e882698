/*
 * Request collection bound to a CommHolder: it makes the owner constructor public while narrowing
 * the owner type to CommHolder, and CommHolder.CommRequests creates one on first access.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.Communication 
{
 	public class CommRequestCollectionForCommHolder : CommRequestCollection
	{  
		
		public CommRequestCollectionForCommHolder(BusinessCore core, string Name) : base(core, Name) { }
		
		public CommRequestCollectionForCommHolder(BasicCollection parentCollection) : base(parentCollection) {}
		
		public CommRequestCollectionForCommHolder(BusinessCore core, string Name, CommHolder Owner) : base(core, Name, Owner){}
	}
}	
