namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// Method of a communication request (Method, short; no method is named by the callers).
    /// </summary>
    public enum EnumRequestMethod
    {
    }
}
