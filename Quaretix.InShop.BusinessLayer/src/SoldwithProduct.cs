/*
 * Pairs two products by the read-only keys IDProduct and IDProduct1, with private references
 * related_Product1 and related_Product2 to the Product objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class SoldwithProduct  {
		#region fields
		/// <summary>
		/// The empty constructor sets neither key, so a new instance holds 0 and 0; nothing in the
		/// class orders or compares the pair.
		/// </summary>
		private int _IDProduct;
		private int _IDProduct1;
		#endregion
		#region accessors
		public int IDProduct {
			get { return _IDProduct; }
		}
		public int IDProduct1 {
			get { return _IDProduct1; }
		}
		#endregion
		#region related entities
		private Product _related_Product1;
		private Product related_Product1 {
			get {
				return _related_Product1;
			}
			set {
				_related_Product1 = value;
			}
		}
		private Product _related_Product2;
		private Product related_Product2 {
			get {
				return _related_Product2;
			}
			set {
				_related_Product2 = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public SoldwithProduct() {
		}
	} // end of SoldwithProduct
} // end of namespace
