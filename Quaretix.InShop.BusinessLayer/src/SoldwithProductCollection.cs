namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class SoldwithProductCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public SoldwithProductCollection() {
		}
	} // end of SoldwithProductCollection
} // end of namespace
