namespace Quaretix.InShop.BusinessLayer.OrderGifts
{
    /// <summary>
    /// Which gift ranges besides the reached one are shown: none, all of them, or the nearest one
    /// (the gift module's "show 1 next range").
    /// </summary>
    public enum EnumShowRangesMode
    {
        DISABLED = 0,
        ALL,
        ONE
    }
}
