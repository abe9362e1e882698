namespace DataTransfer.testinshop20
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The answer of GetLastExport: when the export type was last downloaded.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class LastDownloadRequest : RequestResult
    {
        public DateTime LastDownload;
    }
}
