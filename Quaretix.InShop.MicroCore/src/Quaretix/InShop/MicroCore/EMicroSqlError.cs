/*
 * Wraps a cause; the constructor does not set ProcedureName, so callers must assign it.
 */
using System;

namespace Quaretix.InShop.MicroCore
{
	public class EMicroSqlError : Exception
	{
		public string ProcedureName;

		public EMicroSqlError(string Message, Exception innerException) : base(Message, innerException)
		{
		}
	}
}
