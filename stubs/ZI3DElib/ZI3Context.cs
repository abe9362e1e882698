// Stand-in for the outside library ZI3DElib (its CSV import context): the settings a CSV import's
// conversions read.
namespace ZI3DElib
{
	/// <summary>
	/// What the conversions of one CSV import know: the import folder, whether the data come from
	/// InShop 3, the picture list file, the database engine, the default country and the price
	/// lists A to D (by unique id).
	/// </summary>
	public class ZI3Context
	{
		public ZI3Context(string importDir, bool importFromInshop3, string pictureFile, object dbEngine)
		{
			ImportDir = importDir;
			ImportFromInshop3 = importFromInshop3;
			PictureFile = pictureFile;
			DBEngine = dbEngine;
		}

		public string ImportDir { get; private set; }
		public bool ImportFromInshop3 { get; private set; }
		public string PictureFile { get; private set; }
		public object DBEngine { get; private set; }

		public string DefaultCountry;
		public string PriceCatA;
		public string PriceCatB;
		public string PriceCatC;
		public string PriceCatD;
	}
}
