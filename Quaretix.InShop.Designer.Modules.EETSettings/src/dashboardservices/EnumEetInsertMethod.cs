namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// How a sales report was made (the business layer's EnumEetInsertMethod).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum EnumEetInsertMethod
    {
        UNKNOWN,
        AUTO,
        MANUAL
    }
}
