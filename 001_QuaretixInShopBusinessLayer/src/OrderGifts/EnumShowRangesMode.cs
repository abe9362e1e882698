namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
    /// <summary>
    /// Which gift ranges besides the reached one are shown.
    /// </summary>
    public enum EnumShowRangesMode
    {
        DISABLED = 0,
        ALL
    }
}
