namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// The state of licence codes to list.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum EnumLicenceCodeStatus {

        USED,

        UNUSED,

        DISABLED,
    }
}
