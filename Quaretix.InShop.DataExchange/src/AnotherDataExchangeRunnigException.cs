/*
 * Exception that carries, besides its message, an exchanger ID and the client's external IP,
 * computer ID, computer name and user name in public read-only fields. The message-only
 * constructor leaves all five fields null, and only the six-argument constructor fills them.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
    public class AnotherDataExchangeRunnigException : Exception {

        public readonly string ExchangerID;
        public readonly string ClientExternalIP;
        public readonly string ClientComputerID;
        public readonly string ClientComputerName;
        public readonly string ClientUserName;
        
        public AnotherDataExchangeRunnigException(string Message) : base(Message) { }
        public AnotherDataExchangeRunnigException(string Message, string ExchangerID, string ClientExternalIP, string ClientComputerID, string ClientComputerName, string ClientUserName)
            : base(Message)
        {
            this.ExchangerID = ExchangerID;
            this.ClientExternalIP = ClientExternalIP;
            this.ClientComputerID = ClientComputerID;
            this.ClientComputerName = ClientComputerName;
            this.ClientUserName = ClientUserName;
        }


	}
}
