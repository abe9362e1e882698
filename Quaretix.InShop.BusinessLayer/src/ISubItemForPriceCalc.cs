using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A cart item (product or component) whose price PricesForProductPart calculates: its product
	/// and the discounts that apply to it.
	/// </summary>
	public interface ISubItemForPriceCalc
	{
		Product Product { get; }
		ProductDiscountCollection ProductDiscounts { get; }
		Task<ProductDiscountCollection> GetProductDiscountsAsync();
	}
}
