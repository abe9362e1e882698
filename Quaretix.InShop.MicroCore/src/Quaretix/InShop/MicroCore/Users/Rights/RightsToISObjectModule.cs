namespace Quaretix.InShop.MicroCore.Users.Rights
{
	public class RightsToISObjectModule : BaseModule
	{
		public RightsToISObjectModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Reads the right a holder has to a function class on an object (no object:
		/// int.MinValue, passed as NULL).
		/// </summary>
		public RESULT_STATE ReadByBindEntities(int IDRightsHolder, int IDFunctionClass, int IDISObject, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("intIDRightsHolder", IDRightsHolder),
				Param("intIDFunctionClass", IDFunctionClass), Param("intIDISObject", IDISObject));
		}
	}
}
