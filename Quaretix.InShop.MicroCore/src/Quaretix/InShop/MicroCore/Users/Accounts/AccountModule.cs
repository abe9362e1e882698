/*
 * Reads accounts by username, external provider or personal-data holder, and writes, reads and
 * disables new-password requests. Every call except DisableRequestForNewPassword goes through
 * Parameters, which appends the encryption parameters after the caller's own. The reads take the
 * procedure name from the caller and ask for ACCOUNT_NOT_FOUND when no row matches. The
 * password-request calls instead look up their procedure from configuration under CONFIG, keyed by
 * the method's own name, and turn a failed lookup into the result of Failed before any database
 * call. ReadRequestForNewPassword reports a missing request as FINISHED with an empty code.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quaretix.InShop.MicroCore.Users.Accounts
{
	/// <summary>
	/// Account reads by login names and the "new password" requests. Personal data may be
	/// encrypted, so the reads pass @bitEncryptData and @strKeyName as well.
	/// </summary>
	public class AccountModule : BaseModule
	{
		/// <summary>
		/// Configuration section that the password-request methods pass to GetConfigProcedure.
		/// </summary>
		private const string CONFIG = "Account";

		public AccountModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		public RESULT_STATE ReadAccountByUsername(string UserName, bool IsDataEncrypted, string KeyName, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.ACCOUNT_NOT_FOUND, Parameters(IsDataEncrypted, KeyName, Param("strUsername", UserName)));
		}

		/// <summary>
		/// ProviderID is a short here, while AccountAttributes.ProviderID is an int.
		/// </summary>
		public RESULT_STATE ReadAccountByProvider(string ProviderName, short ProviderID, ref BaseData Data, string ProcedureName, bool IsDataEncrypted, string KeyName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.ACCOUNT_NOT_FOUND,
				Parameters(IsDataEncrypted, KeyName, Param("strProviderName", ProviderName), Param("intProviderID", ProviderID)));
		}

		public RESULT_STATE ReadAccountByPersonalDataHolder(int IDPersonalDataHolder, int Group, ref BaseData Data, string ProcedureName, bool IsDataEncrypted, string KeyName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.ACCOUNT_NOT_FOUND,
				Parameters(IsDataEncrypted, KeyName, Param("intIDPersonalDataHolder", IDPersonalDataHolder), Param("intGroup", Group)));
		}

		public RESULT_STATE DisableRequestForNewPassword(int IDAccount)
		{
			string procedure;
			// A lookup that throws returns the result from Failed, so ExecuteRequest only runs
			// when a procedure name was found.
			try { procedure = GetConfigProcedure(CONFIG, "DisableRequestForNewPassword"); }
			catch (Exception ex) { return Failed(ex, "DisableRequestForNewPassword"); }
			// Sends only the account id, without the encryption parameters.
			return ExecuteRequest(procedure, new SqlParameter[] { Param("intIDAccount", IDAccount) });
		}

		public RESULT_STATE WriteRequestForNewPassword(string Code, int IDAccount, bool IsDataEncrypted, string KeyName)
		{
			string procedure;
			try { procedure = GetConfigProcedure(CONFIG, "WriteRequestForNewPassword"); }
			catch (Exception ex) { return Failed(ex, "WriteRequestForNewPassword"); }
			// The code and account id go first; Parameters then appends the encryption values.
			return ExecuteRequest(procedure, Parameters(IsDataEncrypted, KeyName, Param("strCode", Code), Param("intIDAccount", IDAccount)));
		}

		/// <summary>
		/// The stored code and its write date; an account without a request gives an empty code.
		/// </summary>
		public RESULT_STATE ReadRequestForNewPassword(int IDAccount, out string Code, out DateTime WriteDate, bool IsDataEncrypted, string KeyName)
		{
			// The out values are set before anything can fail, so every return path leaves Code
			// empty and WriteDate at DateTime.MinValue unless a row supplies them.
			Code = string.Empty;
			WriteDate = DateTime.MinValue;
			string procedure;
			try { procedure = GetConfigProcedure(CONFIG, "ReadRequestForNewPassword"); }
			catch (Exception ex) { return Failed(ex, "ReadRequestForNewPassword"); }
			BaseData data = new BaseData();
			RESULT_STATE result = ReadInto(data, procedure, RESULT_STATE.USR_OBJECT_NOT_FOUND, Parameters(IsDataEncrypted, KeyName, Param("intIDAccount", IDAccount)));
			// No row counts as success: the result is FINISHED with the empty code, not
			// USR_OBJECT_NOT_FOUND.
			if (result == RESULT_STATE.USR_OBJECT_NOT_FOUND) return RESULT_STATE.FINISHED;
			// Any other result than OK, such as a database error, is passed back unchanged.
			if (result != RESULT_STATE.OK) return result;
			// A row ("X1", a date) sets Code to "X1" and WriteDate to that date; a DBNull column
			// keeps its default.
			if (data.Data[0] != DBNull.Value) Code = Convert.ToString(data.Data[0]);
			if (data.Data.Count > 1 && data.Data[1] != DBNull.Value) WriteDate = Convert.ToDateTime(data.Data[1]);
			// Success returns FINISHED, not OK, so callers must check for FINISHED.
			return RESULT_STATE.FINISHED;
		}

		/// <summary>
		/// Builds a new list from the given parameters and appends the encryption entries through
		/// AddEncryption with true; for two inputs the array holds those two first, then the
		/// encryption entries.
		/// </summary>
		private static SqlParameter[] Parameters(bool isDataEncrypted, string keyName, params SqlParameter[] parameters)
		{
			List<SqlParameter> result = new List<SqlParameter>(parameters);
			AddEncryption(result, true, isDataEncrypted, keyName);
			return result.ToArray();
		}
	}
}
