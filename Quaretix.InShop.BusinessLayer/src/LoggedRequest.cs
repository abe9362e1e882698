/*
 * Holds one logged request: a read-only IDLoggedRequest, a RequestType code stored as a short, the
 * LoggedOn time, a Params string and the IDAccount key, with a private reference to the Account.
 */
using System;
namespace Quaretix.InShop.BusinessLayer {
	public class LoggedRequest  {
		#region fields
		private int _IDLoggedRequest;
		private short _RequestType;
		/// <summary>
		/// LoggedOn is never stamped automatically; it reads DateTime.MinValue until a caller sets
		/// it.
		/// </summary>
		private DateTime _LoggedOn;
		/// <summary>
		/// This class treats Params as an opaque string and never parses it.
		/// </summary>
		private string _Params;
		private int _IDAccount;
		#endregion
		#region accessors
		public int IDLoggedRequest {
			get { return _IDLoggedRequest; }
		}
		public short RequestType {
			get { return _RequestType; }
			set {
				_RequestType = value;
			}
		}
		public DateTime LoggedOn {
			get { return _LoggedOn; }
			set {
				_LoggedOn = value;
			}
		}
		public string Params {
			get { return _Params; }
			set {
				_Params = value;
			}
		}
		public int IDAccount {
			get { return _IDAccount; }
		}
		#endregion
		#region related entities
		private Account _related_Account;
		private Account related_Account {
			get {
				return _related_Account;
			}
			set {
				_related_Account = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public LoggedRequest() {
		}
	} // end of LoggedRequest
} // end of namespace
