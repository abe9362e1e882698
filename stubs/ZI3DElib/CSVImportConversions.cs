// Stand-in for the outside library ZI3DElib (its default CSV import conversions): the conversion
// a CSV column takes when its schema names none.
namespace ZI3DElib
{
	/// <summary>
	/// The conversions of a CSV import, called by name from the import schema with the column
	/// name, the target property, the column's value, the target type and whether an empty value
	/// leaves the element out.
	/// </summary>
	public class CSVImportConversions
	{
		public CSVImportConversions(ZI3Context context)
		{
			Context = context;
		}

		public ZI3Context Context { get; private set; }

		/// <summary>
		/// The column's value as it stands; an empty value leaves the element out.
		/// </summary>
		public object getField(string fieldName, string propertyName, object value, System.Type subType, ref bool skipEmpty)
		{
			skipEmpty = value == null || value.ToString().Length == 0;
			return value;
		}
	}
}
