/*
 * Undefine is zero, so a TransferMode field that was never assigned holds Undefine.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum TransferMode
    {
        Undefine = 0x00,
        Insert = 0x01,
        Update = 0x02,
        Delete = 0x03
    }
}
