namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// The answer of Login: whether the user is logged in.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LoginRequestResult {

        public bool Result;
    }
}
