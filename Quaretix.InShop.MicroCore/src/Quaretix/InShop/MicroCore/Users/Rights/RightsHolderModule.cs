/*
 * Reads how many rights a holder has from the procedure configured under RightsHolder and
 * CountRights, called with the account and holder ids; a failing configuration lookup returns
 * Failed's state and leaves the count at 0.
 */
using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
	public class RightsHolderModule : BaseModule
	{
		public RightsHolderModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Number of rights a holder has, by the RightsHolder config's CountRights procedure.
		/// </summary>
		public RESULT_STATE ReadRightHolderCountRights(int IDAccount, int IDRightsHolder, out int CountOfRights)
		{
			CountOfRights = 0;
			string procedure;
			try { procedure = GetConfigProcedure("RightsHolder", "CountRights"); }
			catch (Exception ex) { return Failed(ex, "CountRights"); }
			object count;
			RESULT_STATE result = ReadFirstValue(procedure, out count, Param("intIDAccount", IDAccount), Param("intIDRightsHolder", IDRightsHolder));
			if (result == RESULT_STATE.OK && count != null && count != DBNull.Value) CountOfRights = Convert.ToInt32(count);
			// A successful read is reported as RES_RIGHTS, not OK, so callers test for that value;
			// any other state passes through unchanged.
			return result == RESULT_STATE.OK ? RESULT_STATE.RES_RIGHTS : result;
		}
	}
}
