/*
 * Holds one component-group-name record as three integer keys with getters only, plus private
 * references to an ISObjectBase, a LanguageDependant entry and a ComponentGroupCollection.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class ComponentGroupName  {
		#region fields
		/// <summary>
		/// No setter exists and the empty constructor assigns nothing, so all three keys read 0 on
		/// a new instance.
		/// </summary>
		private int _IDComponentGroupName;
		private int _IDLanguageDependant;
		private int _IDISObject;
		#endregion
		#region accessors
		public int IDComponentGroupName {
			get { return _IDComponentGroupName; }
		}
		public int IDLanguageDependant {
			get { return _IDLanguageDependant; }
		}
		public int IDISObject {
			get { return _IDISObject; }
		}
		#endregion
		#region related entities
		/// <summary>
		/// Each related property below is a bare private get/set wrapper over its field; every
		/// field starts null.
		/// </summary>
		private ISObjectBase _related_ISObject;
		private ISObjectBase related_ISObject {
			get {
				return _related_ISObject;
			}
			set {
				_related_ISObject = value;
			}
		}
		private LanguageDependant _related_LanguageDependant;
		private LanguageDependant related_LanguageDependant {
			get {
				return _related_LanguageDependant;
			}
			set {
				_related_LanguageDependant = value;
			}
		}
		private ComponentGroupCollection _related_ComponentGroups;
		private ComponentGroupCollection related_ComponentGroups {
			get {
				return _related_ComponentGroups;
			}
			set {
				_related_ComponentGroups = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public ComponentGroupName() {
		}
	} // end of ComponentGroupName
} // end of namespace
