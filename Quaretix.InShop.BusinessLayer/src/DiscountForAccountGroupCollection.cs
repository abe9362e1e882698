namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class DiscountForAccountGroupCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public DiscountForAccountGroupCollection() {
		}
	} // end of DiscountForAccountGroupCollection
} // end of namespace
