/*
 * Holds one account-partner record as plain in-memory values: current and following margins, an
 * expiry date for the following margin, accounting-period settings, a customer discount and two
 * integer keys. It also holds private references to an Account, an OrderCollection and an
 * AccountingPeriodCollection. Every public setter stores its value as given, with no range or
 * consistency check, so nothing ties FollowingMarginExpiry to FollowingMargin or bounds
 * AccountingMonthStartingDay and AccountingMonthNumberOfDays. IDAccountPartner and IDAccount have
 * getters only, and the class never assigns them, so they read 0 on an instance made by the
 * parameterless constructor.
 */
using System;
namespace Quaretix.InShop.BusinessLayer {
	public class AccountPartner  {
		#region fields
		private int _IDAccountPartner;
		private double _Margin;
		private double _FollowingMargin;
		/// <summary>
		/// A DateTime field starts at DateTime.MinValue and keeps that value until the setter runs.
		/// </summary>
		private DateTime _FollowingMarginExpiry;
		private short _AccountingPeriodType;
		private short _AccountingMonthStartingDay;
		private int _AccountingMonthNumberOfDays;
		private double _CustomerDiscount;
		private int _PartnerID;
		private int _IDAccount;
		#endregion
		#region accessors
		public int IDAccountPartner {
			get { return _IDAccountPartner; }
		}
		public double Margin {
			get { return _Margin; }
			set {
				_Margin = value;
			}
		}
		public double FollowingMargin {
			get { return _FollowingMargin; }
			set {
				_FollowingMargin = value;
			}
		}
		public DateTime FollowingMarginExpiry {
			get { return _FollowingMarginExpiry; }
			set {
				_FollowingMarginExpiry = value;
			}
		}
		public short AccountingPeriodType {
			get { return _AccountingPeriodType; }
			set {
				_AccountingPeriodType = value;
			}
		}
		public short AccountingMonthStartingDay {
			get { return _AccountingMonthStartingDay; }
			set {
				_AccountingMonthStartingDay = value;
			}
		}
		public int AccountingMonthNumberOfDays {
			get { return _AccountingMonthNumberOfDays; }
			set {
				_AccountingMonthNumberOfDays = value;
			}
		}
		public double CustomerDiscount {
			get { return _CustomerDiscount; }
			set {
				_CustomerDiscount = value;
			}
		}
		public int PartnerID {
			get { return _PartnerID; }
			set {
				_PartnerID = value;
			}
		}
		public int IDAccount {
			get { return _IDAccount; }
		}
		#endregion
		#region related entities
		/// <summary>
		/// The related references are private, start null, and are never filled by the constructor,
		/// so they hold only what this class assigns to them.
		/// </summary>
		private Account _related_Account;
		private Account related_Account {
			get {
				return _related_Account;
			}
			set {
				_related_Account = value;
			}
		}
		private OrderCollection _related_Orders;
		private OrderCollection related_Orders {
			get {
				return _related_Orders;
			}
			set {
				_related_Orders = value;
			}
		}
		private AccountingPeriodCollection _related_AccountingPeriods;
		private AccountingPeriodCollection related_AccountingPeriods {
			get {
				return _related_AccountingPeriods;
			}
			set {
				_related_AccountingPeriods = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public AccountPartner() {
		}
	} // end of AccountPartner
} // end of namespace
