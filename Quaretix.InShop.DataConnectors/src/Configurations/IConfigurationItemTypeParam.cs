namespace Quaretix.InShop.DataConnectors.Configurations
{
    /// <summary>
    /// The parameter that selects an item of the configuration in IConfigurationItemType.
    /// </summary>
    internal interface IConfigurationItemTypeParam
    {
    }
}
