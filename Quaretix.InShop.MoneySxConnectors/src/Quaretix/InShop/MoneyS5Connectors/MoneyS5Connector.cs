using Quaretix.InShop.DataConnectors;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Relations;
using Quaretix.InShop.MoneySxConnectors;

namespace Quaretix.InShop.MoneyS5Connectors
{
    /// <summary>
    /// The Money S5 connector: Money S5's database is read and written as Money S4/S5's
    /// (MoneySxConnector), with the Money S5 connector's configuration.
    /// </summary>
    public class MoneyS5Connector : MoneySxConnector
    {
        public MoneyS5Connector(Configuration configuration, IRelationDatabase relationDatabase, DataStoreInfo dataStore)
            : base(configuration, relationDatabase, dataStore)
        {
        }
    }
}
