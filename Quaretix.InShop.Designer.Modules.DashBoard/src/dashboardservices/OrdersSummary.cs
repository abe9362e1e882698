namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The number of a set of orders and their sum without and with VAT.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class OrdersSummary
    {
        public int Count { get; set; }

        public double Price { get; set; }

        public double PriceWitVat { get; set; }
    }
}
