namespace DataTransfer.testinshop20
{
    using System;
    using System.Xml;
    using System.Xml.Serialization;

    /// <summary>
    /// The state of an asynchronous action on the server (an import started by
    /// ImportDataAsynchronously): its progress, whether it has finished, and how.
    /// </summary>
    [Serializable, XmlType(Namespace = "http://tempuri.org/")]
    public class AsyncActionState
    {
        public AsyncActionStateEnum State;
        public bool Finished;
        [XmlElement(IsNullable = true)]
        public AsyncActionResultStateEnum? ResultState;
        public string Error;
        public XmlNode Progress;
    }
}
