using System;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataExchange.InShopServices
{
    /// <summary>
    /// The summary of one connector exchange: the connector, the exchange type, the shop's address
    /// and the count of records moved per entity.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class LogRecord
    {
        public string ConnectorName;
        public string ExchangeType;
        public string Source;
        public EntityTransferLogRecord[] EntityTransfers;
    }
}
