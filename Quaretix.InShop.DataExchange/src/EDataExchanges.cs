/*
 * Exception types for this namespace. Each one only forwards its message and, where given, the
 * inner exception to System.Exception. They let callers catch patch and install failures
 * separately by type.
 */
namespace Quaretix.InShop.DataExchange
{
    public class EPatchIsNotValid : System.Exception
    {
        public EPatchIsNotValid() { }
        public EPatchIsNotValid(string message) : base(message) { }
    }

    public class EPatchNotFound : System.Exception
    {
        public EPatchNotFound() { }
        public EPatchNotFound(string message) : base(message) { }
    }

    public class EInstallDataError : System.Exception
    {
        public EInstallDataError() { }
        public EInstallDataError(System.Exception exception, string message) : base(message, exception) { }
        public EInstallDataError(string message) : base(message) { }
    }

    public class EInstallError : System.Exception
    {
        public EInstallError() { }
        public EInstallError(System.Exception exception, string message) : base(message, exception) { }
        public EInstallError(string message) : base(message) { }
    }
}
