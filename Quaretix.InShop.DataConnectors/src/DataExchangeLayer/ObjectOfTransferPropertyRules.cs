/*
 * Reads the id attribute of its element on every access, but builds the Properties list once from
 * the property children, so edits to those children after construction do not show up in it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// The transfer rules of one object's properties.
	/// </summary>
	public class ObjectOfTransferPropertyRules {
		private readonly XmlElement _element;

		internal ObjectOfTransferPropertyRules(XmlElement element) {
			_element = element;
			Properties = element.SelectNodes("property").Cast<XmlElement>().Select(e => new TransferPropertyRule(e)).ToList();
		}

		public string ObjectID {
			get { return _element.GetAttribute("id"); }
		}

		public List<TransferPropertyRule> Properties { get; private set; }
	}
}
