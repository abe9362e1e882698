namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Content (cart, order) that tells whether its items are shipped free.
	/// </summary>
	public interface IContainsFreeShipping
	{
		bool ContainsFreeShippingForOrder();
		bool ContainsNonFreeShipping();
	}
}
