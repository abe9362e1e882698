/*
 * Defines an exception that carries a message and, optionally, five read-only strings about a
 * client and exchanger, all set once at construction.
 */
using System;

namespace Quaretix.InShop.DataExchange
{
    public class AnotherDataExchnageRunnigException: Exception
    {
        public readonly string ExchangerID;
        public readonly string ClientExternalIP;
        public readonly string ClientComputerID;
        public readonly string ClientComputerName;
        public readonly string ClientUserName;


        /// <summary>
        /// Leaves all five identifying fields null; only the message is set.
        /// </summary>
        public AnotherDataExchnageRunnigException(string Message): base(Message)
        {

        }

        /// <summary>
        /// Copies each argument into its same-named field; "this." is needed because the parameters
        /// shadow the fields.
        /// </summary>
        public AnotherDataExchnageRunnigException(string Message, string ExchangerID, string ClientExternalIP, string ClientComputerID, string ClientComputerName, string ClientUserName) : base(Message)
        {
            this.ExchangerID = ExchangerID;
            this.ClientExternalIP = ClientExternalIP;
            this.ClientComputerID = ClientComputerID;
            this.ClientComputerName = ClientComputerName;
            this.ClientUserName = ClientUserName;
        }
    }
}
