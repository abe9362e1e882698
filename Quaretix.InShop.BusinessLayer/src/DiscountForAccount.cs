/*
 * Links one discount to one account through two read-only integer keys and private references to
 * the Discount and Account objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class DiscountForAccount  {
		#region fields
		/// <summary>
		/// With no setters and an empty constructor, both keys read 0 on a new instance.
		/// </summary>
		private int _IDAccount;
		private int _IDDiscount;
		#endregion
		#region accessors
		public int IDAccount {
			get { return _IDAccount; }
		}
		public int IDDiscount {
			get { return _IDDiscount; }
		}
		#endregion
		#region related entities
		private Discount _related_Discount;
		private Discount related_Discount {
			get {
				return _related_Discount;
			}
			set {
				_related_Discount = value;
			}
		}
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
		public DiscountForAccount() {
		}
	} // end of DiscountForAccount
} // end of namespace
