namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The state of a sales report record (the business layer's EetTransferRecordState).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum EetTransferRecordState
    {
        UNKNOWN,
        INSERTED,
        WAITING,
        SUCCESS,
        CREATION_FAILED,
        CALL_FAILED,
        INVALID_RESULT,
        RESULT_MISMATCH,
        CALL_TIMEOUT,
        REQUEST_DENIED,
        CANCELLED
    }
}
