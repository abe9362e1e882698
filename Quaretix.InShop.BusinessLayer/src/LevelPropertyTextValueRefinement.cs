/*
 * Holds one text-value refinement under a LevelPropertyRefinement: a writable NoAttributesAtATime
 * string and read-only keys for the parent refinement and a PropertyTextValue, with private
 * references to both objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class LevelPropertyTextValueRefinement  {
		#region fields
		/// <summary>
		/// This value is stored as a string, and the setter does no parsing or checking; it reads
		/// null until set.
		/// </summary>
		private string _NoAttributesAtATime;
		private int _IDLevelPropertyRefinement;
		private int _IDPropertyTextValue;
		#endregion
		#region accessors
		public string NoAttributesAtATime {
			get { return _NoAttributesAtATime; }
			set {
				_NoAttributesAtATime = value;
			}
		}
		public int IDLevelPropertyRefinement {
			get { return _IDLevelPropertyRefinement; }
		}
		public int IDPropertyTextValue {
			get { return _IDPropertyTextValue; }
		}
		#endregion
		#region related entities
		private PropertyTextValue _related_PropertyTextValue;
		private PropertyTextValue related_PropertyTextValue {
			get {
				return _related_PropertyTextValue;
			}
			set {
				_related_PropertyTextValue = value;
			}
		}
		/// <summary>
		/// Points back to the parent refinement, which keeps a private collection of this type.
		/// </summary>
		private LevelPropertyRefinement _related_LevelPropertyRefinement;
		private LevelPropertyRefinement related_LevelPropertyRefinement {
			get {
				return _related_LevelPropertyRefinement;
			}
			set {
				_related_LevelPropertyRefinement = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public LevelPropertyTextValueRefinement() {
		}
	} // end of LevelPropertyTextValueRefinement
} // end of namespace
