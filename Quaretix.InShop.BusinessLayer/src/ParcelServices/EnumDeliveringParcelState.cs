namespace Quaretix.InShop.BusinessLayer.ParcelServices
{
    /// <summary>
    /// State of a parcel (Status, short; no state is named by the callers).
    /// </summary>
    public enum EnumDeliveringParcelState
    {
    }
}
