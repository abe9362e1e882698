namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// Whether a call of dashboardservices.asmx succeeded, else its error text.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrdersStateResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EETStatusResult))]
    public partial class ResultResponse
    {
        public bool Result { get; set; }

        public string Error { get; set; }
    }
}
