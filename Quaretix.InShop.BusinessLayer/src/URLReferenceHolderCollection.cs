namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class URLReferenceHolderCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public URLReferenceHolderCollection() {
		}
	} // end of URLReferenceHolderCollection
} // end of namespace
