namespace Quaretix.InShop.DataConnectors
{
    /// <summary>
    /// Values 0x05 to 0x08 are the mirror variants of 0x01 to 0x04, in the same order.
    /// </summary>
    public enum Mode
    {
        None = 0x00,
        All = 0x01,
        OnlyChange = 0x02,
        AllWithFiles = 0x03,
        OnlyChangeWithFiles = 0x04,

        AllMirror = 0x05,
        OnlyChangeMirror = 0x06,
        AllWithFilesMirror = 0x07,
        OnlyChangeWithFilesMirror = 0x08
    }
}
