using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Bases
{
	/// <summary>
	/// The common record of every shop object: type, nest, external id, versions, holders.
	/// IDISObject is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ISObjectAttributes : BaseAttributes
	{
		public int IDISObject = int.MinValue;
		public int IDISObjectType = int.MinValue;
		public int IDNest = int.MinValue;
		public int IDAccount = int.MinValue;
		public string ExternalID = string.Empty;
		public string TextID = string.Empty;
		public int VersionID = int.MinValue;
		public int ServerVersionID = int.MinValue;
		public int ServerPrimaryKey = int.MinValue;
		public DateTime ServerUpdating = DBEngine.DATETIME_NULL_VALUE;
		public DateTime CreatedOn = DBEngine.DATETIME_NULL_VALUE;
		public DateTime ChangedOn = DBEngine.DATETIME_NULL_VALUE;
		public int ChangedBy = int.MinValue;
		public int ChangedByNest = int.MinValue;
		public bool IsDeleted = false;
		public bool BuiltIn = false;
		public bool IsAutocreated = false;
		public bool IsDraft = false;
		public int IDRefObject = int.MinValue;
		public bool ExchangeDisabled = false;
		public bool HasUserModifications = false;
		public int ProtectionLevel = int.MinValue;
		public string ProtectionOptions = string.Empty;
		public int IDCommHolder = int.MinValue;
		public int IDDocumentHolder = int.MinValue;
		public long IDLogHolder = int.MinValue; // int.MinValue = none, as LogHolder and GetPropertyValue expect

		public override int GetPrimaryKey()
		{
			return IDISObject;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDISObject = Value;
		}
	}
}
