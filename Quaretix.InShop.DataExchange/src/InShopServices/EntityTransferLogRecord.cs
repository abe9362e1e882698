using System;
using System.Xml.Serialization;

namespace Quaretix.InShop.DataExchange.InShopServices
{
    /// <summary>
    /// The count of records one exchange moved for one entity.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class EntityTransferLogRecord
    {
        public string EntityName;
        public int Count;
    }
}
