namespace Quaretix.InShop.BusinessLayer.TempProductReservations
{
    /// <summary>
    /// Unit of a reservation validity (stored by name).
    /// </summary>
    public enum EnumTimeInterval
    {
        MINUTE,
        HOUR,
        DAY
    }
}
