namespace DataTransfer.testinshop20
{
    using System;
    using System.Data;
    using System.Xml.Serialization;

    /// <summary>
    /// The answer of GetImportStatus: the import's state tables.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class ImportStateResult : RequestResult
    {
        public DataSet Data;
    }
}
