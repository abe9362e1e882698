using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations {
	/// <summary>
	/// One row of a code table: the shop's code, the external system's code and extra values.
	/// </summary>
	public class Mapping {
		public Mapping() {
			Parameters = new List<Parameter>();
		}

		public string InShopCode { get; set; }
		public string ExternalCode { get; set; }
		public List<Parameter> Parameters { get; private set; }
	}
}
