namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class ISEntityCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public ISEntityCollection() {
		}
	} // end of ISEntityCollection
} // end of namespace
