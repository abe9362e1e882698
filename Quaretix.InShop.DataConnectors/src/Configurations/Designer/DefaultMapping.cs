namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// A mapping row that comes with the connector's configuration; a user's mappings replace all
	/// rows but these.
	/// </summary>
	public class DefaultMapping : Mapping {
		public DefaultMapping() { }

		public DefaultMapping(string defaultInShopCode, string defaultExternalCode) {
			DefaultInShopCode = defaultInShopCode;
			DefaultExternalCode = defaultExternalCode;
		}

		public string DefaultInShopCode { get; set; }
		public string DefaultExternalCode { get; set; }
	}
}
