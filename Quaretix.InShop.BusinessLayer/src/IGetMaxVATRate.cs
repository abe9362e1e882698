namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Content (cart, order) that can name the highest VAT rate of its items for a country.
	/// </summary>
	public interface IGetMaxVATRate
	{
		VATRate GetMaxVATRate(Country country);
	}
}
