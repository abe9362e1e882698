/*
 * Holds a lump delivery price for one delivery method and one country, keyed by the read-only
 * IDDeliveryMethod and IDCountry, with private references to the DeliveryMethod and Country
 * objects.
 */
namespace Quaretix.InShop.BusinessLayer {
	public class DeliveryMethodPostLumpPriceToCountry  {
		#region fields
		/// <summary>
		/// Price and PriceWithVAT are stored independently, and neither setter derives one from the
		/// other, so a caller that changes one must update the other itself.
		/// </summary>
		private double _Price;
		private double _PriceWithVAT;
		private int _IDDeliveryMethod;
		private int _IDCountry;
		#endregion
		#region accessors
		public double Price {
			get { return _Price; }
			set {
				_Price = value;
			}
		}
		public double PriceWithVAT {
			get { return _PriceWithVAT; }
			set {
				_PriceWithVAT = value;
			}
		}
		public int IDDeliveryMethod {
			get { return _IDDeliveryMethod; }
		}
		public int IDCountry {
			get { return _IDCountry; }
		}
		#endregion
		#region related entities
		private DeliveryMethod _related_DeliveryMethod;
		private DeliveryMethod related_DeliveryMethod {
			get {
				return _related_DeliveryMethod;
			}
			set {
				_related_DeliveryMethod = value;
			}
		}
		private Country _related_Country;
		private Country related_Country {
			get {
				return _related_Country;
			}
			set {
				_related_Country = value;
			}
		}
		#endregion
		/// <summary>
		/// Constructor.
		/// </summary>
		public DeliveryMethodPostLumpPriceToCountry() {
		}
	} // end of DeliveryMethodPostLumpPriceToCountry
} // end of namespace
