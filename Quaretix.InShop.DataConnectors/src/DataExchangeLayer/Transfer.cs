using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.DataConnectors.Relations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// A transfer of an entity. TransferRecords holds the records it carried, by record type.
	/// </summary>
	public abstract class Transfer {
		protected readonly XmlElement Element;

		protected Transfer(XmlElement element) {
			Element = element;
			TransferRecords = new Dictionary<string, List<Record>>();
		}

		public string ID {
			get { return Element.GetAttribute("id"); }
		}

		public Dictionary<string, List<Record>> TransferRecords { get; private set; }
	}
}
