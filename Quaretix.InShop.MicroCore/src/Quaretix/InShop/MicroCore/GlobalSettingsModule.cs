/*
 * Reads global settings through the caller's stored procedure, narrowing each step by one more
 * code: section, then subsection, then key. Every read sends its codes as named parameters to
 * ReadInto and asks for USR_OBJECT_NOT_FOUND when no row matches.
 */
namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Global settings read by their codes: section, subsection, key.
	/// </summary>
	public class GlobalSettingsModule : BaseModule
	{
		public GlobalSettingsModule(MicroCoreModule inMicroCoreModule)
			: base(inMicroCoreModule)
		{
		}

		/// <summary>
		/// Data is passed by ref but never reassigned; ReadInto fills the object the caller passed.
		/// </summary>
		public RESULT_STATE ReadSectionByName(string Section, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strSectionCode", Section));
		}

		public RESULT_STATE ReadSubSectionByName(string Section, string SubSection, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strSectionCode", Section), Param("strSubSectionCode", SubSection));
		}

		/// <summary>
		/// Sends all three codes, so the procedure gets strSectionCode, strSubSectionCode and
		/// strKeyName together.
		/// </summary>
		public RESULT_STATE ReadSettingByKey(string Section, string SubSection, string Key, ref BaseData Data, string ProcedureName)
		{
			return ReadInto(Data, ProcedureName, RESULT_STATE.USR_OBJECT_NOT_FOUND, Param("strSectionCode", Section), Param("strSubSectionCode", SubSection),
				Param("strKeyName", Key));
		}
	}
}
