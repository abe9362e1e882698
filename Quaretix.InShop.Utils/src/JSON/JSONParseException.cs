using System;

namespace Quaretix.InShop.Utils.JSON
{
    /// <summary>
    /// Exception that is thrown when a parse error is encountered while serializing an JSON-string into an object
    /// </summary>
    public class JSONParseException : Exception
    {
        /// <summary>
        /// Creates a new instance of the JSONParseException class.
        /// </summary>
        /// <param name="message">The message that is displayed for this exception</param>
        public JSONParseException(string message) : base(message)
        {
        }
    }
}
