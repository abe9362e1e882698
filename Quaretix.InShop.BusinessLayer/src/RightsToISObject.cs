/*
 * Holds the rights that one rights holder has on one ISObjectBase object, as seven short-valued
 * flags named after operations, plus read-only keys IDRightsHolder and IDISObject. It also has
 * private references to the RightsHolder and the object.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class RightsToISObject  {
		#region fields
		/// <summary>
		/// Each flag is a separate short with its own setter, and the class doesn't tie them
		/// together, so setting CHANGE leaves READ and WRITE as they were. Every flag is 0 on a new
		/// instance.
		/// </summary>
		private short _EXECUTE;
		private short _ACCESS;
		private short _READ;
		private short _CHANGE;
		private short _CHANGERIGHTS;
		private short _WRITE;
		private short _DELETE;
		/// <summary>
		/// Both keys have getters only, and nothing in the class assigns them, so they read 0 on a
		/// new instance.
		/// </summary>
		private int _IDRightsHolder;
		private int _IDISObject;
		#endregion
		#region accessors
		public short EXECUTE {
			get { return _EXECUTE; }
			set {
				_EXECUTE = value;
			}
		}
		public short ACCESS {
			get { return _ACCESS; }
			set {
				_ACCESS = value;
			}
		}
		public short READ {
			get { return _READ; }
			set {
				_READ = value;
			}
		}
		public short CHANGE {
			get { return _CHANGE; }
			set {
				_CHANGE = value;
			}
		}
		public short CHANGERIGHTS {
			get { return _CHANGERIGHTS; }
			set {
				_CHANGERIGHTS = value;
			}
		}
		public short WRITE {
			get { return _WRITE; }
			set {
				_WRITE = value;
			}
		}
		public short DELETE {
			get { return _DELETE; }
			set {
				_DELETE = value;
			}
		}
		public int IDRightsHolder {
			get { return _IDRightsHolder; }
		}
		public int IDISObject {
			get { return _IDISObject; }
		}
		#endregion
		#region related entities
		private RightsHolder _related_RightsHolder;
		private RightsHolder related_RightsHolder {
			get {
				return _related_RightsHolder;
			}
			set {
				_related_RightsHolder = value;
			}
		}
		private ISObjectBase _related_ISObject;
		private ISObjectBase related_ISObject {
			get {
				return _related_ISObject;
			}
			set {
				_related_ISObject = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public RightsToISObject() {
		}
	} // end of RightsToISObject
} // end of namespace
