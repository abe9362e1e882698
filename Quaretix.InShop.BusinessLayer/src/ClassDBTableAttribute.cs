using System;

namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Names the database table or view a class is read from ("" when it has none of its own).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class ClassDBTableAttribute : Attribute
	{
		public ClassDBTableAttribute(string tableName)
		{
			TableName = tableName;
		}

		public string TableName { get; private set; }
	}
}
