namespace DataTransfer.testinshop20
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A key and value sent to Exchange.asmx (the order-state mail parameters).
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class DictionaryEntry
    {
        public object Key;
        public object Value;
    }
}
