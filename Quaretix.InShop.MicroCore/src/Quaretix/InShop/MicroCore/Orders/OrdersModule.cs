/*
 * Groups the order modules: an OrderModule for order reads plus plain BaseModules for payment and
 * delivery methods, all sharing the given MicroCoreModule.
 */
namespace Quaretix.InShop.MicroCore.Orders
{
	public class OrdersModule
	{
		public OrdersModule(MicroCoreModule inMicroCoreModule)
		{
			Order = new OrderModule(inMicroCoreModule);
			PaymentMethod = new BaseModule(inMicroCoreModule);
			DeliveryMethod = new BaseModule(inMicroCoreModule);
		}

		public OrderModule Order { get; private set; }
		public BaseModule PaymentMethod { get; private set; }
		public BaseModule DeliveryMethod { get; private set; }
	}
}
