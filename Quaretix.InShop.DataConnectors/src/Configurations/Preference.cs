using System.Xml;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// A named setting of a connector (preference element).
	/// </summary>
	public class Preference {
		private readonly XmlElement _element;

		internal Preference(XmlElement element) {
			_element = element;
		}

		public string Name { get { return _element.GetAttribute("name"); } }

		public string Value {
			get { return _element.GetAttribute("value"); }
			set { _element.SetAttribute("value", value ?? string.Empty); }
		}
	}
}
