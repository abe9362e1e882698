/*
 * Three message severities numbered implicitly 0 to 2, from Info through Error.
 */
namespace Quaretix.InShop.DataConnectors.Log
{
    public enum MessageType
    {
        Info,
        Warning,
        Error
    }
}
