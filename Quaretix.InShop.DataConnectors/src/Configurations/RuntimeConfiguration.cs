using System.Xml;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// Listeners the configuration adds to a run (runtime element): to the connector's events
	/// (dataConnector) and to the transformator's (transform).
	/// </summary>
	public class RuntimeConfiguration {
		internal RuntimeConfiguration(XmlElement element) {
			DataConnectorConfiguration = new RuntimeSection(element["dataConnector"]);
			TransformConfiguration = new RuntimeSection(element["transform"]);
		}

		public RuntimeSection DataConnectorConfiguration { get; private set; }

		public RuntimeSection TransformConfiguration { get; private set; }
	}
}
