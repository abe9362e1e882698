/*
 * Groups four modules, each reached through its own property. Each is a plain BaseModule built on
 * the same MicroCoreModule in the constructor and, because the setters are private, is never
 * replaced.
 */
namespace Quaretix.InShop.MicroCore.Users.Subjects
{
	public class SubjectsModule
	{
		public SubjectsModule(MicroCoreModule inMicroCoreModule)
		{
			Country = new BaseModule(inMicroCoreModule);
			Address = new BaseModule(inMicroCoreModule);
			Subject = new BaseModule(inMicroCoreModule);
			Firm = new BaseModule(inMicroCoreModule);
		}

		public BaseModule Country { get; private set; }
		public BaseModule Address { get; private set; }
		public BaseModule Subject { get; private set; }
		public BaseModule Firm { get; private set; }
	}
}
