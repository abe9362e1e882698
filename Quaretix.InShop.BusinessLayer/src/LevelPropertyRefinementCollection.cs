namespace Quaretix.InShop.BusinessLayer {
	// Collection class
	public class LevelPropertyRefinementCollection : BasicCollection {
		/// <summary>
		/// Constructor.
		/// </summary>
		public LevelPropertyRefinementCollection() {
		}
	} // end of LevelPropertyRefinementCollection
} // end of namespace
