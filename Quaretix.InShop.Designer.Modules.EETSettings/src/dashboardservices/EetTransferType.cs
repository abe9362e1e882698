namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// The kind of a sales report (the business layer's EetTransferType).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum EetTransferType
    {
        TEST,
        UNDEFINED,
        INCOMEFORORDER,
        ORDERCANCEL,
        CHANGE
    }
}
