using System.Collections.Generic;
using System.Xml;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// How a channel reaches the external system: an address and named parameters (binding
	/// element), plus typed metadata such as the log file.
	/// </summary>
	public class Binding {
		private readonly XmlElement _element;

		internal Binding(XmlElement element) {
			_element = element;
		}

		public string Address {
			get { return _element.GetAttribute("address"); }
			set { _element.SetAttribute("address", value ?? string.Empty); }
		}

		/// <summary>
		/// The parameter of that name, or null.
		/// </summary>
		public Parameter GetParameterByName(string name) {
			foreach (XmlElement e in _element.SelectNodes("parameter")) {
				if (e.GetAttribute("name") == name) return new Parameter(e);
			}
			return null;
		}

		/// <summary>
		/// Sets the parameter of that name, adding it when missing.
		/// </summary>
		internal void SetParameter(string name, string value) {
			Parameter parameter = GetParameterByName(name);
			if (parameter == null) {
				XmlElement e = _element.OwnerDocument.CreateElement("parameter");
				e.SetAttribute("name", name);
				_element.AppendChild(e);
				parameter = new Parameter(e);
			}
			parameter.Value = value;
		}

		/// <summary>
		/// The parameters whose type attribute names T.
		/// </summary>
		public List<T> GetParameterByType<T>() where T : Parameter, new() {
			List<T> result = new List<T>();
			foreach (XmlElement e in _element.SelectNodes("parameter")) {
				if (e.GetAttribute("type") != typeof(T).Name) continue;
				T parameter = new T();
				parameter.Element = e;
				result.Add(parameter);
			}
			return result;
		}

		/// <summary>
		/// The parameters whose type attribute is typeName (the name of a typed parameter class of
		/// a connector that this assembly does not know).
		/// </summary>
		public List<Parameter> GetParameterByType(string typeName) {
			List<Parameter> result = new List<Parameter>();
			foreach (XmlElement e in _element.SelectNodes("parameter")) {
				if (e.GetAttribute("type") == typeName) result.Add(new Parameter(e));
			}
			return result;
		}

		/// <summary>
		/// The metadata entry of that type; an entry not yet in the configuration is added empty.
		/// </summary>
		public Metadata GetMetadata(MetadataTypes type) {
			return GetMetadata(type.ToString());
		}

		/// <summary>
		/// The metadata entry of a connector's own type name; added empty when missing.
		/// </summary>
		public Metadata GetMetadata(string type) {
			foreach (XmlElement e in _element.SelectNodes("metadata")) {
				if (e.GetAttribute("type") == type) return new Metadata(e);
			}
			XmlElement created = _element.OwnerDocument.CreateElement("metadata");
			created.SetAttribute("type", type);
			_element.AppendChild(created);
			return new Metadata(created);
		}
	}
}
