namespace Quaretix.InShop.Designer.Modules.DashBoard.dashboardservices
{
    /// <summary>
    /// A time span as the service sends it: its parts and its totals.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://tempuri.org/")]
    public partial class Duration
    {
        public int Days { get; set; }

        public int Hours { get; set; }

        public int Minutes { get; set; }

        public int Seconds { get; set; }

        public double TotalHours { get; set; }

        public double TotalMinutes { get; set; }
    }
}
