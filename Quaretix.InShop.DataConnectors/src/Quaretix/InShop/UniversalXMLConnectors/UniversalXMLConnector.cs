using System.Collections.Generic;
using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.UniversalXMLConnectors
{
    /// <summary>
    /// The universal XML connector: the external system's XML files are in the channels' folders
    /// (FileDataProvider), which the routes turn into the shop's exchange files and back. Its
    /// switches run one of its own import entities alone: Convert (the records to pair with the
    /// shop's) or Codebooks (the external system's code lists, read by UniversalXMLAccess).
    /// </summary>
    public class UniversalXMLConnector : DataConnector
    {
        private readonly Dictionary<string, Mode> _switches = new Dictionary<string, Mode> { { "Convert", Mode.None }, { "Codebooks", Mode.None } };

        public UniversalXMLConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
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

        protected override DataProvider GetDataProvider()
        {
            return new FileDataProvider(Configuration);
        }
    }
}
