/*
 * Result states numbered 0 to 8, with Undefine as the zero default.
 */
namespace Quaretix.InShop.DataConnectors
{
    public enum States
    {
        Undefine = 0x00,
        Uknow = 0x01,
        Success = 0x02,
        SuccessWithWarnings = 0x03,
        WithErrors = 0x04,
        Failed = 0x05,
        Ignored = 0x06,
        Cancelled = 0x07,
        UnReadable = 0x08,

        /// <summary>
        /// These aliases reuse earlier values, so CompleteWithSuccess equals Success (2).
        /// </summary>
        CompleteWithSuccess = Success,
        CompleteWithWarnings = SuccessWithWarnings,
        CompleteWithError = WithErrors
    }
}
