/*
 * Adds order reads to BaseModule, each sending named parameters to the caller's stored procedure
 * through ReadInto and asking for USR_OBJECT_NOT_FOUND when no row matches. The personal-data read
 * also appends the encryption parameters, so its procedure can handle encrypted personal data.
 */
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Quaretix.InShop.MicroCore.Orders
{
	public class OrderModule : BaseModule
	{
		public OrderModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Builds the list by hand: the holder and group come first, and AddEncryption appends its
		/// entries after them, passing true just as AccountModule's Parameters helper does.
		/// </summary>
		public RESULT_STATE ReadOrderByPersonalDataHolder(int IDPersonalDataHolder, int Group, ref BaseData Data, string ProcedureName, bool IsDataEncrypted, string KeyName)
		{
			List<SqlParameter> parameters = new List<SqlParameter>();
			parameters.Add(Param("intIDPersonalDataHolder", IDPersonalDataHolder));
			parameters.Add(Param("intGroup", Group));
			AddEncryption(parameters, true, IsDataEncrypted, KeyName);
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, parameters.ToArray());
		}

		/// <summary>
		/// Reads a payment of an order by its variable symbol and payment method.
		/// </summary>
		public RESULT_STATE ReadOrderPaymentByVarSymbol(string VarSymbol, int IDPayment, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strVarSymbol", VarSymbol), Param("intIDPayment", IDPayment));
		}

		/// <summary>
		/// Sends the transaction id together with the variable symbol and payment id, so the
		/// procedure gets all three values for the lookup.
		/// </summary>
		public RESULT_STATE ReadOrderPaymentByTransactionId(string TransactionId, string VarSymbol, int IDPayment, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strTransactionId", TransactionId), Param("strVarSymbol", VarSymbol),
				Param("intIDPayment", IDPayment));
		}
	}
}
