using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// When a property is transferred (rule; none given means Always), with the rules of its own
	/// properties.
	/// </summary>
	public class TransferPropertyRule {
		private readonly XmlElement _element;

		internal TransferPropertyRule(XmlElement element) {
			_element = element;
			Properties = element.SelectNodes("property").Cast<XmlElement>().Select(e => new TransferPropertyRule(e)).ToList();
		}

		public string PropertyID {
			get { return _element.GetAttribute("id"); }
		}

		public UseableRules Rule {
			get {
				string rule = _element.GetAttribute("rule");
				return string.IsNullOrEmpty(rule) ? UseableRules.Always : (UseableRules)Enum.Parse(typeof(UseableRules), rule, true);
			}
			set { _element.SetAttribute("rule", value.ToString()); }
		}

		public List<TransferPropertyRule> Properties { get; private set; }
	}
}
