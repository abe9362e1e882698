namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The send attempts of a record (EETGetRecordLogs).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETRecordLogsResult : ResultResponse
    {
        public EETRecordLogInfo[] RecordLogs { get; set; }
    }
}
