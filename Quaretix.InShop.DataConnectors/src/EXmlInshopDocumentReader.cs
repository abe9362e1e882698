using System;

namespace Quaretix.InShop.DataConnectors {
	/// <summary>
	/// Error of a connector's record reader; breakOnError tells the importer to stop the import.
	/// </summary>
	public class EXmlInshopDocumentReader : Exception {
		public EXmlInshopDocumentReader(string message, bool breakOnError) : base(message) {
			this.breakOnError = breakOnError;
		}

		public bool breakOnError { get; private set; }
	}
}
