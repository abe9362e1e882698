using System;

namespace Quaretix.InShop.DataConnectors.Exceptions {
	/// <summary>
	/// A connector run stopped because a listener asked for it.
	/// </summary>
	public class ExecutedStornoException : Exception {
		public ExecutedStornoException() : base("User action storno.") { }
	}
}
