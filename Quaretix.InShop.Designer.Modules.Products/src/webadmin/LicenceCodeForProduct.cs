namespace Quaretix.InShop.Designer.Modules.webadmin {

    /// <summary>
    /// A licence code of a product on the shop: when it was added, its state and, once used, when
    /// and by which order.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class LicenceCodeForProduct {

        public string Code;

        public System.DateTime AddedOn;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> UsedOn;

        public string OrderDocumentNumber;

        public bool IsUsed;

        public bool IsDisabled;

        public bool IsReserved;
    }
}
