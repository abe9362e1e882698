/*
 * Exception that carries only a message and adds no data of its own.
 */
using System;

namespace Quaretix.InShop.BusinessLayer.GDPR
{
    public class EConsentMissingException : Exception
    {
        public EConsentMissingException(string message) : base(message) { }
    }
}
