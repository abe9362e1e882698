using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Engine;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.ExternalShopConnectors
{
    /// <summary>
    /// The connector of another shop: its data files (by default the ones chosen for products,
    /// customers and orders) are read, and its files written, in the channels' folders
    /// (FileDataProvider); the routes turn them into the shop's exchange files and back.
    /// </summary>
    public class ExternalShopConnector : DataConnector
    {
        public ExternalShopConnector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, dataStore, relationDatabase)
        {
        }

        protected override DataProvider GetDataProvider()
        {
            return new FileDataProvider(Configuration);
        }
    }
}
