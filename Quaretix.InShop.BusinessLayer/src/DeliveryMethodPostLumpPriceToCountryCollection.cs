namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class DeliveryMethodPostLumpPriceToCountryCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public DeliveryMethodPostLumpPriceToCountryCollection() {
		}
	} // end of DeliveryMethodPostLumpPriceToCountryCollection
} // end of namespace
