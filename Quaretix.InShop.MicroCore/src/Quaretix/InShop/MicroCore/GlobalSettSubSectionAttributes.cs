using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// A subsection of a global settings section.
	/// IDGlobalSettSubSection is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class GlobalSettSubSectionAttributes : BaseAttributes
	{
		public int IDGlobalSettSubSection = int.MinValue;
		public int IDGlobalSettSection = int.MinValue;
		public string SubSectionCode = string.Empty;
		public string Description = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettSubSection;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettSubSection = Value;
		}
	}
}
