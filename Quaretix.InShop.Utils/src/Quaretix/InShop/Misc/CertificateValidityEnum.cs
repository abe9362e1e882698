/*
 * Certificate check results, numbered explicitly from unknown (0) to trusted (5).
 */
namespace Quaretix.InShop.Misc
{
    public enum CertificateValidityEnum
    {
        unknown = 0,
        certificate_missing = 1,
        certificate_invalid = 2,
        certificate_error = 3,
        certificate_untrusted = 4,
        certificate_trusted = 5
    }
}
