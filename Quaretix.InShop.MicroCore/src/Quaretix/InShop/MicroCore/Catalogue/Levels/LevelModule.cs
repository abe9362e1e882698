namespace Quaretix.InShop.MicroCore.Catalogue.Levels
{
	public class LevelModule : BaseModule
	{
		public LevelModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Reads the root level in a language, with the default language to fall back to.
		/// </summary>
		public RESULT_STATE ReadRootLevel(int IDLanguage, ref BaseData Data, string ProcedureName, int IDDefaultLanguage)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("intIDLanguage", IDLanguage), Param("intIDDefaultLanguage", IDDefaultLanguage));
		}

		/// <summary>
		/// Reads the language attributes of a level in one language into Data.
		/// </summary>
		public RESULT_STATE ReadLevelLangAttrsByLevelAndLanguage(int IDLevel, int IDLanguage, string ProcedureName, BaseData Data)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("intIDLevel", IDLevel), Param("intIDLanguage", IDLanguage));
		}
	}
}
