using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// One row read by the micro-core: the column values in reader order, with ColumnMapping
	/// giving the index of each lower-case column name ("prefix_column" for joined tables).
	/// </summary>
	[Serializable]
	public class ObjectData : ArrayList
	{
		public Dictionary<string, int> ColumnMapping = new Dictionary<string, int>();

		/// <summary>
		/// The tables of the procedure that read the row; their prefixes qualify the columns.
		/// </summary>
		public MappedTableList Tables = new MappedTableList();

		public bool HasConstraints = false;
		public bool OnlyShortData = false;
		public bool IsLoadedFromCache = false;
		public string QueryConfigName = string.Empty;
		public int IDLanguage = -1;
		public DateTime LoadedFromDBTime = DateTime.MinValue;

		public ObjectData(int Capacity)
			: base(Capacity)
		{
		}

		/// <summary>
		/// Returns the table mapped to a property path, or null. "this" and an empty path both
		/// mean the object's own table.
		/// </summary>
		public MappedTable FindTable(string PropertyPath)
		{
			if (Tables == null) return null;
			string path = PropertyPath ?? string.Empty;
			bool own = path.Length == 0 || string.Equals(path, "this", StringComparison.OrdinalIgnoreCase);
			for (int i = 0; i < Tables.Count; i++)
			{
				string property = Tables[i].Property ?? string.Empty;
				if (string.Equals(property, path, StringComparison.OrdinalIgnoreCase))
					return Tables[i];
				if (own && (property.Length == 0 || string.Equals(property, "this", StringComparison.OrdinalIgnoreCase)))
					return Tables[i];
			}
			return null;
		}

		public string TablesToStr()
		{
			StringBuilder sb = new StringBuilder();
			if (Tables != null)
			{
				for (int i = 0; i < Tables.Count; i++)
				{
					if (sb.Length > 0) sb.Append(", ");
					sb.Append(Tables[i].Property).Append(':').Append(Tables[i].Prefix);
				}
			}
			return sb.ToString();
		}

		public string ColumnsToStr()
		{
			return ColumnMapping == null ? string.Empty : string.Join(", ", ColumnMapping.Keys);
		}
	}
}
