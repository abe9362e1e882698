namespace Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www
{
    /// <summary>
    /// The hotline's answer to a protocol sent: OK, else why it was not taken.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public enum ProtocolSendingError
    {
        OK,
        NoProtocol,
        NoEmail
    }
}
