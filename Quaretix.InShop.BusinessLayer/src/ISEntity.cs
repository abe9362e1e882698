/*
 * Holds common record data: a read-only IDISEntity, a TextID, BuiltIn and Deactivated flags stored
 * as short values, an ExternalID, and creation and change timestamps.
 */
using System;
namespace Quaretix.InShop.BusinessLayer {
	public class ISEntity  {
		#region fields
		private int _IDISEntity;
		private string _TextID;
		/// <summary>
		/// BuiltIn and Deactivated are shorts rather than bools, so their setters accept any short
		/// value.
		/// </summary>
		private short _BuiltIn;
		private short _Deactivated;
		private int _ExternalID;
		/// <summary>
		/// Only callers set CreatedOn and ChangedOn; the class never updates ChangedOn when another
		/// property changes, and both read DateTime.MinValue until set.
		/// </summary>
		private DateTime _CreatedOn;
		private DateTime _ChangedOn;
		#endregion
		#region accessors
		public int IDISEntity {
			get { return _IDISEntity; }
		}
		public string TextID {
			get { return _TextID; }
			set {
				_TextID = value;
			}
		}
		public short BuiltIn {
			get { return _BuiltIn; }
			set {
				_BuiltIn = value;
			}
		}
		public short Deactivated {
			get { return _Deactivated; }
			set {
				_Deactivated = value;
			}
		}
		public int ExternalID {
			get { return _ExternalID; }
			set {
				_ExternalID = value;
			}
		}
		public DateTime CreatedOn {
			get { return _CreatedOn; }
			set {
				_CreatedOn = value;
			}
		}
		public DateTime ChangedOn {
			get { return _ChangedOn; }
			set {
				_ChangedOn = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public ISEntity() {
		}
	} // end of ISEntity
} // end of namespace
