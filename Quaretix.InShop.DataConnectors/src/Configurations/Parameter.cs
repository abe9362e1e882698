using System.Xml;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// A named value: of a binding (parameter element; a type attribute names a typed parameter
	/// class) or of a mapping.
	/// </summary>
	public class Parameter {
		private string _name;
		private string _value;
		private XmlElement _element;

		public Parameter() { }

		public Parameter(string name, string value) {
			_name = name;
			_value = value;
		}

		internal Parameter(XmlElement element) {
			Element = element;
		}

		/// <summary>
		/// The configuration element the parameter reads and writes, if any.
		/// </summary>
		protected internal XmlElement Element {
			get { return _element; }
			internal set { _element = value; }
		}

		public string Name {
			get { return _element != null ? _element.GetAttribute("name") : _name; }
			set { if (_element != null) _element.SetAttribute("name", value ?? string.Empty); else _name = value; }
		}

		public string Value {
			get { return _element != null ? _element.GetAttribute("value") : _value; }
			set { if (_element != null) _element.SetAttribute("value", value ?? string.Empty); else _value = value; }
		}
	}
}
