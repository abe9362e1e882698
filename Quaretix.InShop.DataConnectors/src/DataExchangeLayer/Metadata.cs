using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// A typed value of a binding (metadata element).
	/// </summary>
	public class Metadata {
		private readonly XmlElement _element;

		internal Metadata(XmlElement element) {
			_element = element;
		}

		public string Value {
			get { return _element.GetAttribute("value"); }
			set { _element.SetAttribute("value", value ?? string.Empty); }
		}
	}
}
