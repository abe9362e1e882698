/*
 * Answers whether an account holds a right by running a procedure named in configuration. Both
 * public methods hand their parameters to Check, which gets the procedure name from
 * GetConfigProcedure("Rights", ...) and runs it through ReadFirstValue. A failing lookup returns
 * Failed's state before any query is run, and HasRight changes only when the read returns OK.
 */
using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
	/// <summary>
	/// Whether an account may execute a function class, by the Rights config's procedures
	/// CheckRightsFunctionExecute[ToISObject]; no row or NULL means no right.
	/// </summary>
	public class RightsCheckingModule : BaseModule
	{
		public RightsCheckingModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		public RESULT_STATE CheckRightsFunctionExecute(int IDAccount, int IDFunctionClass, ref bool HasRight)
		{
			return Check("CheckRightsFunctionExecute", ref HasRight, Param("intIDAccount", IDAccount), Param("intIDFunctionClass", IDFunctionClass));
		}

		public RESULT_STATE CheckRightsFunctionExecuteToISObject(int IDAccount, int IDFunctionClass, int IDISObject, ref bool HasRight)
		{
			return Check("CheckRightsFunctionExecuteToISObject", ref HasRight, Param("intIDAccount", IDAccount), Param("intIDFunctionClass", IDFunctionClass),
				Param("intIDISObject", IDISObject));
		}

		private RESULT_STATE Check(string procedureType, ref bool hasRight, params System.Data.SqlClient.SqlParameter[] parameters)
		{
			string procedure;
			try { procedure = GetConfigProcedure("Rights", procedureType); }
			catch (Exception ex) { return Failed(ex, procedureType); }
			object value;
			RESULT_STATE result = ReadFirstValue(procedure, out value, parameters);
			// A null or DBNull value gives false instead of an exception from Convert.ToBoolean; a
			// number gives true when it is nonzero.
			if (result == RESULT_STATE.OK) hasRight = value != null && value != DBNull.Value && Convert.ToBoolean(value);
			return result;
		}
	}
}
