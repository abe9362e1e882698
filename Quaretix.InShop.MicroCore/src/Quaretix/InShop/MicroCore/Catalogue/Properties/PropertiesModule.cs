/*
 * Groups the property modules, Property, PropertyBase and PropertyTextValue, each a BaseModule
 * sharing the given MicroCoreModule and fixed once the constructor ends.
 */
namespace Quaretix.InShop.MicroCore.Catalogue.Properties
{
	public class PropertiesModule
	{
		public PropertiesModule(MicroCoreModule inMicroCoreModule)
		{
			Property = new BaseModule(inMicroCoreModule);
			PropertyBase = new BaseModule(inMicroCoreModule);
			PropertyTextValue = new BaseModule(inMicroCoreModule);
		}

		public BaseModule Property { get; private set; }
		public BaseModule PropertyBase { get; private set; }
		public BaseModule PropertyTextValue { get; private set; }
	}
}
