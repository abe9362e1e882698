namespace Quaretix.InShop.Designer.Modules.Exchange.cz.valletra.www
{
    /// <summary>
    /// The shop's exchange settings sent with a protocol: its FTP server and login, web address and
    /// exchange login.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class DataExchnageSettings
    {
        public string FTPServer { get; set; }

        public string LoginName { get; set; }

        public string WWWAddress { get; set; }

        public string ExchangeLoginName { get; set; }
    }
}
