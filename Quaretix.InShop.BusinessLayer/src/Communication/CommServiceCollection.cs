/*
 * Declares a collection of service definitions that adds no state and forwards each of its three
 * constructors to BasicCollection.
 */
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.MicroCore;
namespace Quaretix.InShop.BusinessLayer.Communication 
{
	/// <summary>
	/// A collection of service definitions.
	/// </summary>
	public class CommServiceCollection : BasicCollection
	{  

		public CommServiceCollection(BusinessCore core, string Name) : base(core, Name) { }
		
		/// <summary>
		/// Protected, so an owner can be passed only by a derived class; other callers name the
		/// collection or build it from a parent collection.
		/// </summary>
		protected CommServiceCollection(BusinessCore core, string Name, BaseBusinessObject Owner) : base(core, Name, Owner){}
		
		public CommServiceCollection(BasicCollection parentCollection) : base(parentCollection) {}
	}	
}	
