/*
 * Builds the accounts, subjects and rights modules on one MicroCoreModule, so a single UsersModule
 * leads to all of them; the properties are set only in the constructor.
 */
using Quaretix.InShop.MicroCore.Users.Accounts;
using Quaretix.InShop.MicroCore.Users.Rights;
using Quaretix.InShop.MicroCore.Users.Subjects;

namespace Quaretix.InShop.MicroCore.Users
{
	public class UsersModule
	{
		public UsersModule(MicroCoreModule inMicroCoreModule)
		{
			Accounts = new AccountsModule(inMicroCoreModule);
			Subjects = new SubjectsModule(inMicroCoreModule);
			Rights = new RightsModule(inMicroCoreModule);
		}

		public AccountsModule Accounts { get; private set; }
		public SubjectsModule Subjects { get; private set; }
		public RightsModule Rights { get; private set; }
	}
}
