namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class AccountPartnerCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public AccountPartnerCollection() {
		}
	} // end of AccountPartnerCollection
} // end of namespace
