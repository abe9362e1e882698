namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class ComponentGroupNameCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public ComponentGroupNameCollection() {
		}
	} // end of ComponentGroupNameCollection
} // end of namespace
