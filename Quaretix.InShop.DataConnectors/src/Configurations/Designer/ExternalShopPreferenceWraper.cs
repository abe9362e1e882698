using System;
using Quaretix.InShop.DataConnectors.Configurations;

namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// The external shop connector's preferences, each stored under its own name.
	/// </summary>
	public class ExternalShopPreferenceWraper : PreferenceWraper {
		public bool ImportDataFromFiles { get { return GetBool(); } set { Set(value); } }
	}
}
