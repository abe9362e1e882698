namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
	/// <summary>
	/// Storage levels of pictures and files (DSG_SQLFS_File.intLevelID), also used as picture types.
	/// </summary>
	public enum EnumPictureLevel
	{
		DEFAULT_LEVEL = 0,
		ISOBJECTHASMANYSQLFILES = 1,
		MANUFACTURERLOGO = 2,
		/// <summary>
		/// One file per ISObject (stored, like ISOBJECTHASMANYSQLFILES, under the ISObject record).
		/// </summary>
		ISOBJECTHASONESQLFILE = 3,
		/// <summary>
		/// Files of the application itself, stored under an ISObject record.
		/// </summary>
		APPLICATION = 4
	}
}
