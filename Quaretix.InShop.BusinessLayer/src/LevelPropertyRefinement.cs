/*
 * Holds one level-property refinement record: its own key plus keys for a PropertyBase, a Level
 * and a Property, all read-only. Private references point to those three objects and to a
 * LevelPropertyTextValueRefinementCollection. Each LevelPropertyTextValueRefinement carries an
 * IDLevelPropertyRefinement and a private reference back to this type, which gives the two types a
 * parent-child link.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class LevelPropertyRefinement  {
		#region fields
		/// <summary>
		/// No setters and an empty constructor mean every key reads 0 on a new instance.
		/// </summary>
		private int _IDLevelPropertyRefinement;
		private int _IDPropertyBase;
		private int _IDLevel;
		private int _IDProperty;
		#endregion
		#region accessors
		public int IDLevelPropertyRefinement {
			get { return _IDLevelPropertyRefinement; }
		}
		public int IDPropertyBase {
			get { return _IDPropertyBase; }
		}
		public int IDLevel {
			get { return _IDLevel; }
		}
		public int IDProperty {
			get { return _IDProperty; }
		}
		#endregion
		#region related entities
		private Level _related_Level;
		private Level related_Level {
			get {
				return _related_Level;
			}
			set {
				_related_Level = value;
			}
		}
		private Property _related_Property;
		private Property related_Property {
			get {
				return _related_Property;
			}
			set {
				_related_Property = value;
			}
		}
		private PropertyBase _related_PropertyBase;
		private PropertyBase related_PropertyBase {
			get {
				return _related_PropertyBase;
			}
			set {
				_related_PropertyBase = value;
			}
		}
		/// <summary>
		/// This collection starts null because the constructor doesn't create it, so code inside
		/// the class must assign it before use.
		/// </summary>
		private LevelPropertyTextValueRefinementCollection _related_LevelPropertyTextValueRefinements;
		private LevelPropertyTextValueRefinementCollection related_LevelPropertyTextValueRefinements {
			get {
				return _related_LevelPropertyTextValueRefinements;
			}
			set {
				_related_LevelPropertyTextValueRefinements = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public LevelPropertyRefinement() {
		}
	} // end of LevelPropertyRefinement
} // end of namespace
