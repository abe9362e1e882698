using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// Which properties of which objects a connector transfers (transferRules element of the
	/// configuration: object[@id]/property[@id, @rule], properties nested).
	/// </summary>
	public class TransferRulesSetting {
		internal TransferRulesSetting(XmlElement element) {
			Objects = element.SelectNodes("object").Cast<XmlElement>().Select(e => new ObjectOfTransferPropertyRules(e)).ToList();
		}

		public List<ObjectOfTransferPropertyRules> Objects { get; private set; }
	}
}
