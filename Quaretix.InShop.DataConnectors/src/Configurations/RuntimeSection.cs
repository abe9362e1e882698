/*
 * Reads the type attribute of every listener child into ListenerTypes. A null element gives an
 * empty collection, and a listener lacking the attribute adds an empty string.
 */
using System.Collections.Generic;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.Configurations {
	public class RuntimeSection {
		internal RuntimeSection(XmlElement element) {
			List<string> types = new List<string>();
			if (element != null) {
				foreach (XmlElement listener in element.SelectNodes("listener")) types.Add(listener.GetAttribute("type"));
			}
			ListenerTypes = new ListenerTypeCollection(types);
		}

		public ListenerTypeCollection ListenerTypes { get; private set; }
	}
}
