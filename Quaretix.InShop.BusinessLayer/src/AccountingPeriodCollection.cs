namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class AccountingPeriodCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public AccountingPeriodCollection() {
		}
	} // end of AccountingPeriodCollection
} // end of namespace
