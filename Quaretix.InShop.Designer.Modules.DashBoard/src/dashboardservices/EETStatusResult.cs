using System;

namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// The state of the shop's EET sending (GetEETStatus): its status and message, the queue of
    /// records waiting to be sent, the counts of today, the last hour and the last 24 hours, the
    /// last and the last failed record, and the certificate's expiry.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class EETStatusResult : ResultResponse
    {
        public EnumEETStatus Status { get; set; }

        public string Message { get; set; }

        public int CurrentQueueLen { get; set; }

        public Duration CurrentQueueMaxItemAge { get; set; }

        public Duration CurrentQueueMinItemAge { get; set; }

        public Duration TodayQueuedMaxItemAge { get; set; }

        public int ItemsCountToday { get; set; }

        public int ImmediateItemsCountToday { get; set; }

        public int ErrorsCountToday { get; set; }

        public int ItemsCountInLastHour { get; set; }

        public int ImmediateItemsCountInLastHour { get; set; }

        public int SuccessItemsCountInLastHour { get; set; }

        public int ItemsCount24Hours { get; set; }

        public int ErrorsCount24Hours { get; set; }

        public DateTime LastErrorDate { get; set; }

        public EETRecordInfo LastEETRecord { get; set; }

        public EETRecordInfo LastFailedEETRecord { get; set; }

        public DateTime CertificateValidTo { get; set; }
    }
}
