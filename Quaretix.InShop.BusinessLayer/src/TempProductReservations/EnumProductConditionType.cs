namespace Quaretix.InShop.BusinessLayer.TempProductReservations
{
    /// <summary>
    /// Kinds of product conditions of a reservation setting (stored by name).
    /// </summary>
    public enum EnumProductConditionType
    {
        SIGN,
        AMOUNTINSTORE,
        MANUFACTURER,
        ACTIONDISCOUNT
    }
}
