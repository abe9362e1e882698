/*
 * Groups the price modules: currency, price list, discount, price and VAT rate. Each is a separate
 * BaseModule built on the same MicroCoreModule, and the setters are private, so all five are fixed
 * once the constructor returns.
 */
namespace Quaretix.InShop.MicroCore.Catalogue.Prices
{
	public class PricesModule
	{
		public PricesModule(MicroCoreModule inMicroCoreModule)
		{
			// All five are plain BaseModule instances, so only the property name tells them apart.
			Currency = new BaseModule(inMicroCoreModule);
			PriceList = new BaseModule(inMicroCoreModule);
			Discount = new BaseModule(inMicroCoreModule);
			Price = new BaseModule(inMicroCoreModule);
			VATRate = new BaseModule(inMicroCoreModule);
		}

		public BaseModule Currency { get; private set; }
		public BaseModule PriceList { get; private set; }
		public BaseModule Discount { get; private set; }
		public BaseModule Price { get; private set; }
		public BaseModule VATRate { get; private set; }
	}
}
