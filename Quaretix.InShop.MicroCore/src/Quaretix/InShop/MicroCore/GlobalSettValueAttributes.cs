using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// One key/value of a global settings subsection.
	/// IDGlobalSettValue is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class GlobalSettValueAttributes : BaseAttributes
	{
		public int IDGlobalSettValue = int.MinValue;
		public int IDGlobalSettSubSection = int.MinValue;
		public string KeyName = string.Empty;
		public string Value = string.Empty;
		public string DefaultValue = string.Empty;
		public string ValueType = string.Empty;
		public bool ExchangeDisabled = false;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettValue;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettValue = Value;
		}
	}
}
