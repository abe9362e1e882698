using System.Data;
using System.Data.SqlClient;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Account modules, and the symmetric key that guards personal data on an encrypted database.
	/// </summary>
	public class AccountsModule
	{
		private MicroCoreModule _MicroCore;

		public AccountsModule(MicroCoreModule inMicroCoreModule)
		{
			_MicroCore = inMicroCoreModule;
			Account = new AccountModule(inMicroCoreModule);
			AccountGroup = new AccountGroupsModule(inMicroCoreModule);
		}

		public AccountModule Account { get; private set; }
		public AccountGroupsModule AccountGroup { get; private set; }

		/// <summary>
		/// Opens the key for this connection's session (SQL Server: the names and password go in as
		/// parameters and the server quotes them).
		/// </summary>
		public void OpenKey(string keyName, string certificateName, string password)
		{
			string sql = "DECLARE @sql nvarchar(max) = N'OPEN SYMMETRIC KEY ' + QUOTENAME(@strKeyName) + N' DECRYPTION BY CERTIFICATE ' + QUOTENAME(@strCertificateName) + N' WITH PASSWORD = ' + QUOTENAME(@strPassword, ''''); EXEC (@sql)";
			_MicroCore.DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@strKeyName", keyName),
				new SqlParameter("@strCertificateName", certificateName), new SqlParameter("@strPassword", password));
		}

		public void CloseKey(string keyName)
		{
			string sql = "DECLARE @sql nvarchar(max) = N'CLOSE SYMMETRIC KEY ' + QUOTENAME(@strKeyName); EXEC (@sql)";
			_MicroCore.DBEngine.ExecuteNonQuery(CommandType.Text, sql, new SqlParameter("@strKeyName", keyName));
		}
	}
}
