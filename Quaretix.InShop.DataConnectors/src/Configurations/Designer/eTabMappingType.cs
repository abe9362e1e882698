namespace Quaretix.InShop.DataConnectors.Configurations.Designer
{
    /// <summary>
    /// The code tables of the universal XML connector.
    /// </summary>
    public enum eTabMappingType
    {
        PriceLists,
        Languages,
        Currencies,
        Countries,
        RateTypes,
        Payments,
        DeliveryMethods,
        OrderStates
    }
}
