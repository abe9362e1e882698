/*
 * Collects the rights modules behind one object. All four are built in the constructor on the same
 * MicroCoreModule and, because the setters are private, are never replaced; FunctionClass is a
 * plain BaseModule.
 */
namespace Quaretix.InShop.MicroCore.Users.Rights
{
	public class RightsModule
	{
		public RightsModule(MicroCoreModule inMicroCoreModule)
		{
			FunctionClass = new BaseModule(inMicroCoreModule);
			RightsToISObject = new RightsToISObjectModule(inMicroCoreModule);
			RightsHolder = new RightsHolderModule(inMicroCoreModule);
			RightsChecking = new RightsCheckingModule(inMicroCoreModule);
		}

		public BaseModule FunctionClass { get; private set; }
		public RightsToISObjectModule RightsToISObject { get; private set; }
		public RightsHolderModule RightsHolder { get; private set; }
		public RightsCheckingModule RightsChecking { get; private set; }
	}
}
