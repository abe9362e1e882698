using System;

namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// An EET record: its state, its errors, when it was sent or last tried, and its transfer date
    /// (when it is postponed).
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETRecordInfo
    {
        public EetTransferRecordState State { get; set; }

        public bool IsPostponed { get; set; }

        public string Errors { get; set; }

        public DateTime SendOn { get; set; }

        public DateTime LastAttemptDate { get; set; }

        public DateTime TransferDate { get; set; }
    }
}
