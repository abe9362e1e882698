namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The state of the shop's EET (electronic sales records) sending.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum EnumEETStatus
    {
        UNKNOWN,
        READY,
        PERFECT,
        NORMAL,
        MINOR_DELAYS,
        WASERRORSIN24HOURS,
        MAJOR_DELAYS,
        PROBLEMS,
        SHUTDOWN,
        CONFIGERROR,
        CERTIFICATE_WARNING,
        INSTALLERROR,
        DEACTIVATED
    }
}
