namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The answer to a sent report: its message and named values (AskForce: the order's reports
    /// already add up to a sale, send again only when forced; the new record's Guid and State).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETResult : ResultResponse
    {
        public string Message { get; set; }

        public KeyValue[] Parameters { get; set; }
    }
}
