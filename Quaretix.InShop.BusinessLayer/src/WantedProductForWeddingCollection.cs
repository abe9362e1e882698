namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class WantedProductForWeddingCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public WantedProductForWeddingCollection() {
		}
	} // end of WantedProductForWeddingCollection
} // end of namespace
