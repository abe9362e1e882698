/*
 * Converts an XmlNode in place, with one void method each for products, orders and customers.
 */
using System.Xml;

namespace Quaretix.InShop.DataConnectors
{
    public interface IXmlNodeConnectorConvertor
    {
        void ConvertProduct(XmlNode node);
        void ConvertOrder(XmlNode node);
        void ConvertCustomer(XmlNode node);
    }
}
