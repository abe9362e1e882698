namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A priced cart item that may be an assembly: PricesForProduct adds the prices of its selected
	/// components.
	/// </summary>
	public interface IItemForPriceCalc : ISubItemForPriceCalc
	{
		IComponentCollection GetSelectedComponents();
	}
}
