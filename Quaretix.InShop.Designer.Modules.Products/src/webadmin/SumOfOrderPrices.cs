namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// A type of the service's messages (named by WebAdmin's XmlInclude); no call of this program
    /// sends or reads it.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SumOfOrderPrices {
    }
}
