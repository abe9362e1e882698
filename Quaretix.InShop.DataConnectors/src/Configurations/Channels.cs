/*
 * Reads the import and export children of one channels element once, into the two channel objects
 * that setupers and configuration read through.
 */
using System.Xml;
using Quaretix.InShop.DataConnectors.DataExchangeLayer;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// The import and export channels (channels element).
	/// </summary>
	public class Channels {
		internal Channels(XmlElement element) {
			Import = new Channel(Channel.Child(element, "import"));
			Export = new Channel(Channel.Child(element, "export"));
		}

		/// <summary>
		/// Set only by the constructor, so each instance keeps the same channel objects.
		/// </summary>
		public Channel Import { get; private set; }

		public Channel Export { get; private set; }
	}
}
