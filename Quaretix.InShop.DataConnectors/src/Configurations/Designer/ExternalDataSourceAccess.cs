namespace Quaretix.InShop.DataConnectors.Configurations.Designer {
	/// <summary>
	/// Direct access to the external system's data source, as a setuper's settings describe it.
	/// </summary>
	public abstract class ExternalDataSourceAccess {
	}
}
