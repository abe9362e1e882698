namespace Quaretix.InShop.BusinessLayer.Communication
{
    /// <summary>
    /// Kind of owner of a communication holder (HolderType, short).
    /// </summary>
    public enum EnumCommHolderType
    {
        ISOBJECT = 1
    }
}
