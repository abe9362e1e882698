namespace Quaretix.InShop.MicroCore.Bases
{
	public class NestModule : BaseModule
	{
		public NestModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Reads a nest by its text identity ("Identity" procedure, @strTextID).
		/// </summary>
		public RESULT_STATE ReadNestDataByIdentify(string Identity, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strTextID", Identity));
		}
	}
}
