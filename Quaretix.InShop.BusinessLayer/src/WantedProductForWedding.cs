/*
 * Links an account to a product through a writable FondnessLevel and the read-only IDProduct and
 * IDAccount keys, plus private references to the Product and Account objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class WantedProductForWedding  {
		#region fields
		/// <summary>
		/// FondnessLevel is a short stored as given, and the setter applies no range, so zero and
		/// negative values are kept.
		/// </summary>
		private short _FondnessLevel;
		private int _IDProduct;
		private int _IDAccount;
		#endregion
		#region accessors
		public short FondnessLevel {
			get { return _FondnessLevel; }
			set {
				_FondnessLevel = value;
			}
		}
		public int IDProduct {
			get { return _IDProduct; }
		}
		public int IDAccount {
			get { return _IDAccount; }
		}
		#endregion
		#region related entities
		private Product _related_Product;
		private Product related_Product {
			get {
				return _related_Product;
			}
			set {
				_related_Product = value;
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
		public WantedProductForWedding() {
		}
	} // end of WantedProductForWedding
} // end of namespace
