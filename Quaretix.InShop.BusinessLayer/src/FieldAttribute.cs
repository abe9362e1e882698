using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names the column of an attribute field; isKey marks a key column.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = false)]
	public class FieldAttribute : Attribute
	{
		public FieldAttribute(string columnName, bool isKey)
		{
			ColumnName = columnName;
			IsKey = isKey;
		}

		public string ColumnName { get; private set; }
		public bool IsKey { get; private set; }
	}
}
