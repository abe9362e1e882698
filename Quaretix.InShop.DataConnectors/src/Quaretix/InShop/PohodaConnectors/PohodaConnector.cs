using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.PohodaConnectors
{
    /// <summary>
    /// The Pohoda connector: Pohoda's XML data packs are files in the channels' folders
    /// (FileDataProvider), which the routes turn into the shop's exchange files and back. Its
    /// switches run one of its own import entities alone: Convert (the records to pair with the
    /// shop's), Codebooks (Pohoda's code lists) or AccountingUnit (Pohoda's accounting units).
    /// </summary>
    public class PohodaConnector : DataConnector
    {
        private readonly Dictionary<string, Mode> _switches = new Dictionary<string, Mode> { { "Convert", Mode.None }, { "Codebooks", Mode.None }, { "AccountingUnit", Mode.None } };

        public PohodaConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, dataStore, relationDatabase)
        {
            SelectImportEntites(_switches);
        }

        public Mode Conversion
        {
            get { return _switches["Convert"]; }
            set { _switches["Convert"] = value; SelectImportEntites(_switches); }
        }

        public Mode ImportCodebooks
        {
            get { return _switches["Codebooks"]; }
            set { _switches["Codebooks"] = value; SelectImportEntites(_switches); }
        }

        public Mode ListAccountingUnit
        {
            get { return _switches["AccountingUnit"]; }
            set { _switches["AccountingUnit"] = value; SelectImportEntites(_switches); }
        }

        protected override DataProvider GetDataProvider()
        {
            return new FileDataProvider(Configuration);
        }
    }
}
