namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class DecidedProductPropertyLangAttrsCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public DecidedProductPropertyLangAttrsCollection() {
		}
	} // end of DecidedProductPropertyLangAttrsCollection
} // end of namespace
