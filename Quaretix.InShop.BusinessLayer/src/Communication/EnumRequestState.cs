namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// State of a communication request (State, short; no state is named by the callers).
    /// </summary>
    public enum EnumRequestState
    {
    }
}
