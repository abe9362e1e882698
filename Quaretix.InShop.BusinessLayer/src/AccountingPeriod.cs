/*
 * Holds one accounting-period record: a Start and an End date, a Commission amount with its
 * CurrencyCode, and the IDAccountPartner key, plus a private reference to the owning
 * AccountPartner. The setters store values as given, so End is never checked against Start.
 */
using System;
namespace Quaretix.InShop.BusinessLayer {
	public class AccountingPeriod  {
		#region fields
		private DateTime _Start;
		/// <summary>
		/// Unset dates read DateTime.MinValue, and CurrencyCode reads null until it is set.
		/// </summary>
		private DateTime _End;
		private double _Commission;
		private string _CurrencyCode;
		private int _IDAccountPartner;
		#endregion
		#region accessors
		public DateTime Start {
			get { return _Start; }
			set {
				_Start = value;
			}
		}
		public DateTime End {
			get { return _End; }
			set {
				_End = value;
			}
		}
		public double Commission {
			get { return _Commission; }
			set {
				_Commission = value;
			}
		}
		public string CurrencyCode {
			get { return _CurrencyCode; }
			set {
				_CurrencyCode = value;
			}
		}
		public int IDAccountPartner {
			get { return _IDAccountPartner; }
		}
		#endregion
		#region related entities
		private AccountPartner _related_AccountPartner;
		private AccountPartner related_AccountPartner {
			get {
				return _related_AccountPartner;
			}
			set {
				_related_AccountPartner = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public AccountingPeriod() {
		}
	} // end of AccountingPeriod
} // end of namespace
