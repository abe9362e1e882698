namespace Quaretix.InShop.MicroCore.Bases
{
	public class ISObjectTypeModule : BaseModule
	{
		public ISObjectTypeModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Reads an object type by its config name (READBYCONFIGNAME, @strConfigName).
		/// </summary>
		public RESULT_STATE ReadISObjectTypeByname(string Name, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strConfigName", Name));
		}
	}
}
