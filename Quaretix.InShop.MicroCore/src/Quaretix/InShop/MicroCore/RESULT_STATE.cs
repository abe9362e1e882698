namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Result of a micro-core request. Every success spelling the callers test is the one value OK,
	/// and every not-found spelling is USR_OBJECT_NOT_FOUND, which the business core turns into
	/// EdbItmNotExists. Aliases make ToString() name any of the equal members.
	/// </summary>
	public enum RESULT_STATE
	{
		OK = 0,
		result_ok = OK,
		V_OK = OK,
		ALLRIGHT = OK,
		FINISHED = OK,
		Success = OK,
		ALL_OK = OK,
		STATE_OK = OK,
		READ = OK,
		READED = OK,
		RS_OK = OK,
		DB_RES_OK = OK,
		INVOKED = OK,
		INVOKE_OK = OK,
		SELECT_SUCCESS = OK,
		ITEM_DATA_LOADED = OK,
		STATE_FINISHED = OK,
		RES_RIGHTS = OK,

		USR_OBJECT_NOT_FOUND = 1,
		result_no_data = USR_OBJECT_NOT_FOUND,
		ITEM_DOESNT_EXISTS = USR_OBJECT_NOT_FOUND,

		SQL_ERROR = 2,
		FAILED = 3,
		ACCOUNT_NOT_FOUND = 4,
		ACCOUNT_INVALID_PASSWORD = 5,
		ACCOUNT_DISABLED = 6,
		ACCOUNT_HAS_NOT_RIGHT = 7,
		ACCOUNT_ALREADY_EXISTS = 8,
		OBJECT_ALREADY_EXISTS = 9,
		OBJECT_OLD_VERSION = 10,
		DUPLICATED_DEFINED_UID = 11,
		USER_INACTIVE = 12,
		GROUP_INACTIVE = 13,
		FUNCTION_CLASS_NOT_FOUND = 14,
		TEMPLATE_USAGE_TYPE_NOT_FOUND = 15
	}
}
