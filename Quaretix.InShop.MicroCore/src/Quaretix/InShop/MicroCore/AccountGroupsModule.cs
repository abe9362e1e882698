/*
 * Empty module; its constructor only hands the owning MicroCoreModule to BaseModule.
 */
namespace Quaretix.InShop.MicroCore
{
	public class AccountGroupsModule : BaseModule
	{
		public AccountGroupsModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{

		}

		public void ReleaseSubModuls()
		{
		}
	}
}
