using System;

namespace Quaretix.InShop.BusinessLayer.Compact
{
	/// <summary>
	/// One property of a compact object: its name, value (a plain value, a nested compact object or
	/// an array of them), the value's type name, the value before the last change and, for
	/// objects, their class and ISObject type.
	/// </summary>
	[Serializable]
	public class ObjectAttribute
	{
		public string Name;
		public object Value;
		public string Type;
		public object PrevValue;
		public string SourceType;
		public int IDISObjectType;
	}
}
