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
        OnlyChangeWithFilesMirror = 0x08,

        // The values a connector's own switches take (its conversion, code lists, accounting
        // units): a switch not None runs the connector's import entities of that switch's name
        // and mode only.
        Enabled = 0x09,
        Export = 0x0A,
        Active = 0x0B,
        XMLData = 0x0C
    }
}
