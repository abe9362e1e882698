namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class DiscountForAccountCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public DiscountForAccountCollection() {
		}
	} // end of DiscountForAccountCollection
} // end of namespace
