using System;

namespace Quaretix.InShop.MicroCore
{
	/// <summary>
	/// The part of a cached DataList that can be read without the rows: its size and load time.
	/// </summary>
	[Serializable]
	public class DataListCachePartData
	{
		public int Count;
		public DateTime DataLoadedFromDBTime;

		public DataListCachePartData(int count, DateTime dataLoadedFromDBTime)
		{
			Count = count;
			DataLoadedFromDBTime = dataLoadedFromDBTime;
		}
	}
}
