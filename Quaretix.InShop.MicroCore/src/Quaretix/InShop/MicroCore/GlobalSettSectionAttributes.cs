using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// A section of the global settings.
	/// IDGlobalSettSection is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class GlobalSettSectionAttributes : ISObjectBaseAttributes
	{
		public int IDGlobalSettSection = int.MinValue;
		public string SectionCode = string.Empty;
		public bool TemplatePrecompileRequired = false;

		public override int GetPrimaryKey()
		{
			return IDGlobalSettSection;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDGlobalSettSection = Value;
		}
	}
}
