/*
 * Scheduled is an alias of SCHEDULED, so both names equal 1 and compare as equal.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum EnumExchangeInvokeType
    {
        MANUAL = 0,
        SCHEDULED = 1,
        Scheduled = SCHEDULED
    }
}
