namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// The GPSR (EU General Product Safety Regulation) entries of a manufacturer: the rows of the
    /// "GPSRInfoForManufacturer" query of the collection configured as GPSRINFOCOLLECTION, owned by
    /// the manufacturer.
    /// </summary>
    public class GPSRInfoCollection : BasicCollection
    {
        public GPSRInfoCollection(BusinessCore inBusinessCore, Manufacturer owner)
            : base(inBusinessCore, "GPSRInfoForManufacturer", owner)
        {
        }

        /// <summary>
        /// Whether the business config declares this collection (installations without GPSR data do not).
        /// </summary>
        public static bool IsConfigured(BusinessCore core)
        {
            return GetConfig(core, typeof(GPSRInfoCollection)) != null;
        }
    }
}
