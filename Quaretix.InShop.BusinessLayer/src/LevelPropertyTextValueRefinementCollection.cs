namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class LevelPropertyTextValueRefinementCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public LevelPropertyTextValueRefinementCollection() {
		}
	} // end of LevelPropertyTextValueRefinementCollection
} // end of namespace
