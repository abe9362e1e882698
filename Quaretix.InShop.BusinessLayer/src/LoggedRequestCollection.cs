namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class LoggedRequestCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public LoggedRequestCollection() {
		}
	} // end of LoggedRequestCollection
} // end of namespace
