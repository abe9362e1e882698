using System.Collections.Generic;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// The problems found in a connector's settings, one message each; none means valid.
	/// </summary>
	public class ValidResult : List<string> {
		public bool IsValid {
			get { return Count == 0; }
		}
	}
}
