/*
 * Groups the component modules; ComponentGroup is a BaseModule built on the given MicroCoreModule.
 */
namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	public class ComponentsModule
	{
		public ComponentsModule(MicroCoreModule inMicroCoreModule)
		{
			ComponentGroup = new BaseModule(inMicroCoreModule);
		}

		public BaseModule ComponentGroup { get; private set; }
	}
}
