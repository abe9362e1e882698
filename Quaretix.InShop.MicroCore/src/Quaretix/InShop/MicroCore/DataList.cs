using System;
using System.Collections;
using System.Collections.Generic;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// Rows of a collection as BaseData, kept at the collection's item index; a slot of a page not
	/// read yet is null. All rows share one ColumnMapping.
	/// </summary>
	[Serializable]
	public class DataList : ArrayList
	{
		public Dictionary<string, int> ColumnMapping = new Dictionary<string, int>();
		public DateTime DataLoadedFromDBTime = DateTime.MinValue;
		public string UsedQuery = string.Empty;
		public int IDLanguage = -1;

		/// <summary>
		/// True when the list holds every row of its query.
		/// </summary>
		public bool ReadAll = false;

		public new BaseData this[int index]
		{
			get { return (BaseData)base[index]; }
			set { base[index] = value; }
		}
	}
}
