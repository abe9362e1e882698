/*
 * Groups the catalogue's price, product, property and level modules behind one object, building
 * each in the constructor from the same MicroCoreModule.
 */
using Quaretix.InShop.MicroCore.Catalogue.Levels;
using Quaretix.InShop.MicroCore.Catalogue.Prices;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.MicroCore.Catalogue.Properties;

namespace Quaretix.InShop.MicroCore.Catalogue
{
	public class CatalogueModule
	{
		public CatalogueModule(MicroCoreModule inMicroCoreModule)
		{
			Prices = new PricesModule(inMicroCoreModule);
			Products = new ProductsModule(inMicroCoreModule);
			Properties = new PropertiesModule(inMicroCoreModule);
			Levels = new LevelsModule(inMicroCoreModule);
		}

		/// <summary>
		/// The setters are private and only the constructor assigns them, so each sub-module
		/// instance stays the same for this object's lifetime.
		/// </summary>
		public PricesModule Prices { get; private set; }
		public ProductsModule Products { get; private set; }
		public PropertiesModule Properties { get; private set; }
		public LevelsModule Levels { get; private set; }
	}
}
