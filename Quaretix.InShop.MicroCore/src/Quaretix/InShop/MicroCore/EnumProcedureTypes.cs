namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Procedure types of a business object config. Only the names matter: callers pass
	/// ToString() to FindProcedureByType, so no two members may share a value.
	/// </summary>
	public enum EnumProcedureTypes
	{
		query,
		Read,
		CreateObject,
		UpdateObject,
		delete,
		read_by_keys,
		read_by_guid,
		GET_BLOB,
		SET,
		UPDATE,
		READIDS,
		LOADEXTERNALIDS,
		GET_EXT_IDENTITY,
		GetObjectData,
		PROCEDURE_BY_ANOTHER_KEYS
	}
}
