using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.MoneyConnectors
{
	/// <summary>
	/// The Money S3 connector: Money exchanges its XML data with the e-shop as files in the
	/// channels' folders (FileDataProvider: it exports into the import channel's source data
	/// location and imports from the export channel's target data location), which the routes turn
	/// into the shop's exchange files and back. Its switch Conversion runs its import entity
	/// Convert (the records to pair with the shop's) alone.
	/// </summary>
	public class MoneyConnector : DataConnector
	{
		private readonly Dictionary<string, Mode> _switches = new Dictionary<string, Mode> { { "Convert", Mode.None } };

		public MoneyConnector(Configuration configuration, IRelationDatabase relationDatabase)
			: this(configuration, relationDatabase, null)
		{
		}

		public MoneyConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
			: base(configuration, dataStore, relationDatabase)
		{
			SelectImportEntites(_switches);
		}

		public Mode Conversion
		{
			get { return _switches["Convert"]; }
			set { _switches["Convert"] = value; SelectImportEntites(_switches); }
		}

		protected override DataProvider GetDataProvider()
		{
			return new FileDataProvider(Configuration);
		}
	}
}
