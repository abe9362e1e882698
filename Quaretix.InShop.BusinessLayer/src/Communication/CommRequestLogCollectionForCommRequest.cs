/*
 * Log collection for one CommRequest that adds no behavior; its owner constructor accepts only a
 * CommRequest and otherwise forwards every argument to CommRequestLogCollection unchanged.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.Communication 
{
 	public class CommRequestLogCollectionForCommRequest : CommRequestLogCollection
	{  
		
		public CommRequestLogCollectionForCommRequest(BusinessCore core, string Name) : base(core, Name) { }
		
		public CommRequestLogCollectionForCommRequest(BasicCollection parentCollection) : base(parentCollection) {}
		
		public CommRequestLogCollectionForCommRequest(BusinessCore core, string Name, CommRequest Owner) : base(core, Name, Owner){}
	}
}	
