namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A host-supplied check whether a delivery method can deliver to an address and weight
	/// (DeliveryMethod.DeliveryMethodHelper).
	/// </summary>
	public interface IDeliveryMethodHelper
	{
		bool DeliveryMethodEnabled(DeliveryMethod deliveryMethod, Address address, double weight);
	}
}
