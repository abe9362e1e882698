using System;

namespace Quaretix.InShop.MicroCore.Users.Rights
{
	/// <summary>
	/// Stored fields of a function class (a right that can be granted).
	/// IDFunctionClass is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class FunctionClassAttributtes : ISObjectBaseAttributes
	{
		public int IDFunctionClass = int.MinValue;
		public string ShortName = string.Empty;
		public string Description = string.Empty;
		public bool DefaultRight = false;
		public bool Removable = false;
		public bool Interface = false;

		public override int GetPrimaryKey()
		{
			return IDFunctionClass;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDFunctionClass = Value;
		}
	}
}
