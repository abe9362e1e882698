namespace Quaretix.InShop.Designer.Modules.EETSettings.dashboardservices
{
    /// <summary>
    /// A named value of a result.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class KeyValue
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
