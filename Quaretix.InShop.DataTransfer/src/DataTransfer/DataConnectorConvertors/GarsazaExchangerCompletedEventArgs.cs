/*
 * Each type carries only the error, cancellation flag and user state of one completed call, passed
 * straight to AsyncCompletedEventArgs. None holds a result value, so a handler learns only whether
 * the call failed, whether it was cancelled, and which state object it was started with.
 */
namespace DataTransfer.DataConnectorConvertors
{
    using System;
    using System.ComponentModel;

    // The completion arguments of MoneyConnectorConvertor.asmx's asynchronous calls.

    public class GetServerMoneySvrGarbageCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The constructors are internal, so only code in this assembly creates these arguments;
        /// handlers just read them.
        /// </summary>
        internal GetServerMoneySvrGarbageCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class IsServerConvertRequireCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal IsServerConvertRequireCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class LoginCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal LoginCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class LogOutCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal LogOutCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

    public class ServerConvertCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ServerConvertCompletedEventArgs(Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
        }
    }

}
