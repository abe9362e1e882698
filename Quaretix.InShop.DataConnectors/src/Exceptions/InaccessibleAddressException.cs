using System;

namespace Quaretix.InShop.DataConnectors.Exceptions {
	/// <summary>
	/// The external system's data source (its database or address) could not be reached or read.
	/// </summary>
	public class InaccessibleAddressException : Exception {
		public InaccessibleAddressException(string message, Exception innerException) : base(message, innerException) { }
	}
}
