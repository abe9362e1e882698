namespace Quaretix.InShop.BusinessLayer
{
    using System;

    /// <summary>
    /// Exception type for encryption errors.
    /// </summary>
    public class EncryptionException : Exception
    {
        /// <summary>
        /// Creates a default <see cref="EncryptionException"/> instance.
        /// </summary>
        public EncryptionException()
        {
        }
    }

    /// <summary>
    /// Raised when a password is empty; it does not derive from EncryptionException.
    /// </summary>
    public class EEmptyPassword : Exception
    {
        public EEmptyPassword() { }
        public EEmptyPassword(string message)
            : base(message) { }
    }

    /// <summary>
    /// Derives from EncryptionException so a handler for that type also catches it.
    /// </summary>
    public class EMerchantCannotEncrypt : EncryptionException
    {
        public EMerchantCannotEncrypt() { }
    }
}
