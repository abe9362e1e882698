namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Settings of the external shop connector: its preferences.
	/// </summary>
	public class ExternalShopSetuper : BaseSetuper {
		public ExternalShopSetuper(string configurationPath) : base(configurationPath) {
			PreferenceWraper = Configuration.GetPreferenceWraper<ExternalShopPreferenceWraper>();
		}

		public ExternalShopPreferenceWraper PreferenceWraper { get; private set; }
	}
}
