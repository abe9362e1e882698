using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names the table of a business object (or of its attributes), its identity column and its
	/// built-in flag column.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class TableAttribute : Attribute
	{
		public TableAttribute(string tableName, string identityColumn, string builtInColumn)
		{
			TableName = tableName;
			IdentityColumn = identityColumn;
			BuiltInColumn = builtInColumn;
		}

		public string TableName { get; private set; }
		public string IdentityColumn { get; private set; }
		public string BuiltInColumn { get; private set; }
	}
}
