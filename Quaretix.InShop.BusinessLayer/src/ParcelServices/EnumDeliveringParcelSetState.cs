namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
    /// <summary>
    /// State of a set of parcels handed to a carrier (Status, short).
    /// </summary>
    public enum EnumDeliveringParcelSetState
    {
        CANCELLED = 1
    }
}
