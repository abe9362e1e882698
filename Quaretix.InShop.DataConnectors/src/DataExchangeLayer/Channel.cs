/*
 * Wraps one channel element of the configuration and edits it in place. The constructor builds the
 * binding, locations and entity list from child elements, creating any that are missing. The
 * mapping methods read and rewrite universalBindings children keyed by their name attribute.
 * Entities are built once, while mappings are read from the XML on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Quaretix.InShop.DataConnectors.Configurations;
using Quaretix.InShop.DataConnectors.Configurations.Designer;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// One direction of the exchange (the import or export element of the configuration): its
	/// binding to the external system, its locations and the entities it carries.
	/// </summary>
	public class Channel {
		private readonly XmlElement _element;
		/// <summary>
		/// Replaceable through Entites, so a connector can filter the entity list without touching
		/// the XML.
		/// </summary>
		private IEnumerable<ExchangeEntity> _entites;

		internal Channel(XmlElement element) {
			_element = element;
			Binding = new Binding(Child(element, "binding"));
			Locations = new Locations(Child(element, "locations"));
			// Each entity is given the channel's element name, import or export; ToList fixes the
			// list at construction time.
			_entites = Child(element, "entites").SelectNodes("entity").Cast<XmlElement>().Select(e => new ExchangeEntity(e, element.LocalName)).ToList();
		}

		/// <summary>
		/// "import" or "export".
		/// </summary>
		public string Name { get { return _element.LocalName; } }

		public Binding Binding { get; private set; }

		public Locations Locations { get; private set; }

		/// <summary>
		/// The entities of the run; a connector narrows them (entities in mode None) before it
		/// runs.
		/// </summary>
		public IEnumerable<ExchangeEntity> Entites {
			get { return _entites; }
			set { _entites = value; }
		}

		/// <summary>
		/// The code table mapping named name (universalBindings element).
		/// </summary>
		public List<Mapping> GetMappings(string name) {
			XmlElement bindings = (XmlElement)_element.SelectSingleNode("universalBindings[@name='" + name + "']");
			List<Mapping> result = new List<Mapping>();
			if (bindings == null) return result;
			foreach (XmlElement m in bindings.SelectNodes("mapping")) {
				// Only an attribute that is exactly the text true marks a default mapping; any
				// other value, or none, gives a plain Mapping.
				Mapping mapping = m.GetAttribute("default") == "true" ? new DefaultMapping() : new Mapping();
				mapping.InShopCode = m.GetAttribute("inShopCode");
				mapping.ExternalCode = m.GetAttribute("externalCode");
				foreach (XmlElement p in m.SelectNodes("parameter")) mapping.Parameters.Add(new Parameter(p.GetAttribute("name"), p.GetAttribute("value")));
				if (mapping is DefaultMapping) {
					((DefaultMapping)mapping).DefaultInShopCode = m.GetAttribute("defaultInShopCode");
					((DefaultMapping)mapping).DefaultExternalCode = m.GetAttribute("defaultExternalCode");
				}
				result.Add(mapping);
			}
			return result;
		}

		/// <summary>
		/// Replaces the code table mapping named name.
		/// </summary>
		public void SetMappings(string name, IEnumerable<Mapping> mappings) {
			XmlElement bindings = (XmlElement)_element.SelectSingleNode("universalBindings[@name='" + name + "']");
			if (bindings == null) {
				bindings = _element.OwnerDocument.CreateElement("universalBindings");
				bindings.SetAttribute("name", name);
				_element.AppendChild(bindings);
			}
			// RemoveAll clears attributes as well as children, so the name attribute is set again.
			// Without it the element would lose its key and GetMappings could no longer find it.
			bindings.RemoveAll();
			bindings.SetAttribute("name", name);
			foreach (Mapping mapping in mappings) {
				XmlElement m = _element.OwnerDocument.CreateElement("mapping");
				// Null codes and parameter fields are written as empty strings, which GetMappings
				// reads back as empty strings, not null.
				m.SetAttribute("inShopCode", mapping.InShopCode ?? string.Empty);
				m.SetAttribute("externalCode", mapping.ExternalCode ?? string.Empty);
				if (mapping is DefaultMapping) {
					m.SetAttribute("default", "true");
					m.SetAttribute("defaultInShopCode", ((DefaultMapping)mapping).DefaultInShopCode ?? string.Empty);
					m.SetAttribute("defaultExternalCode", ((DefaultMapping)mapping).DefaultExternalCode ?? string.Empty);
				}
				foreach (Parameter parameter in mapping.Parameters) {
					XmlElement p = _element.OwnerDocument.CreateElement("parameter");
					p.SetAttribute("name", parameter.Name ?? string.Empty);
					p.SetAttribute("value", parameter.Value ?? string.Empty);
					m.AppendChild(p);
				}
				bindings.AppendChild(m);
			}
		}

		/// <summary>
		/// Returns the first child of that name, or appends an empty one, so callers never get
		/// null. The new empty elements stay in the document and are written by a later save.
		/// </summary>
		internal static XmlElement Child(XmlElement parent, string name) {
			XmlElement child = parent[name];
			if (child == null) {
				child = parent.OwnerDocument.CreateElement(name);
				parent.AppendChild(child);
			}
			return child;
		}
	}
}
