/*
 * Links one discount to one account group through two read-only integer keys and private
 * references to the Discount and AccountGroup objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class DiscountForAccountGroup  {
		#region fields
		/// <summary>
		/// With no setters and an empty constructor, both keys read 0 on a new instance.
		/// </summary>
		private int _IDAccountGroup;
		private int _IDDiscount;
		#endregion
		#region accessors
		public int IDAccountGroup {
			get { return _IDAccountGroup; }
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
		private AccountGroup _related_AccountGroup;
		private AccountGroup related_AccountGroup {
			get {
				return _related_AccountGroup;
			}
			set {
				_related_AccountGroup = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public DiscountForAccountGroup() {
		}
	} // end of DiscountForAccountGroup
} // end of namespace
