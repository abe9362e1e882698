/*
 * Groups the product data modules behind one object: two plain BaseModule instances and a
 * ComponentsModule, all built on the MicroCoreModule passed to the constructor.
 */
using Quaretix.InShop.MicroCore.Catalogue.Products.Components;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	public class ProductsModule
	{
		public ProductsModule(MicroCoreModule inMicroCoreModule)
		{
			ProductBase = new BaseModule(inMicroCoreModule);
			ProductPropertyRefinement = new BaseModule(inMicroCoreModule);
			Components = new ComponentsModule(inMicroCoreModule);
		}

		public BaseModule ProductBase { get; private set; }
		public BaseModule ProductPropertyRefinement { get; private set; }
		public ComponentsModule Components { get; private set; }
	}
}
