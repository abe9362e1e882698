namespace Quaretix.InShop.MicroCore.Bases
{
	/// <summary>
	/// Modules of the base objects: the generic one, ISObject, ISObjectType and Nest.
	/// </summary>
	public class BasesModule
	{
		public BasesModule(MicroCoreModule inMicroCoreModule)
		{
			BaseModule = new BaseModule(inMicroCoreModule);
			ISObject = new ISObjectModule(inMicroCoreModule);
			ISObjectType = new ISObjectTypeModule(inMicroCoreModule);
			Nest = new NestModule(inMicroCoreModule);
		}

		public BaseModule BaseModule { get; private set; }
		public ISObjectModule ISObject { get; private set; }
		public ISObjectTypeModule ISObjectType { get; private set; }
		public NestModule Nest { get; private set; }
	}
}
