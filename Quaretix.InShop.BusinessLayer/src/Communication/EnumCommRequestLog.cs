namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// Kind of a communication request log entry (no kind is named by the callers).
    /// </summary>
    public enum EnumCommRequestLog
    {
    }
}
