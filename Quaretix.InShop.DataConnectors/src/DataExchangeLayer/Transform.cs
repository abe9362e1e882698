using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Quaretix.InShop.DataConnectors.DataExchangeLayer {
	/// <summary>
	/// A whole-file transfer: its routes run one after another (transform element).
	/// </summary>
	public class Transform : Transfer {
		internal Transform(XmlElement element) : base(element) {
			Routes = element.SelectNodes("route").Cast<XmlElement>().Select(e => new Route(e)).ToList();
		}

		public IEnumerable<Route> Routes { get; private set; }
	}
}
