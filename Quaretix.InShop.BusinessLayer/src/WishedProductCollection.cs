namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class WishedProductCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public WishedProductCollection() {
		}
	} // end of WishedProductCollection
} // end of namespace
