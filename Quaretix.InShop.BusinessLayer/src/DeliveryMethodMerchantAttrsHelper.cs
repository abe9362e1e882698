namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names of the merchant attributes of delivery methods (DeliveryMethodMerchantAttrs.strName).
	/// </summary>
	public static class DeliveryMethodMerchantAttrsHelper
	{
		/// <summary>
		/// The carrier's parcel tracking URL.
		/// </summary>
		public const string attr_TrackingUrl = "TrackingUrl";
	}
}
