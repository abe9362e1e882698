namespace Quaretix.InShop.DataConnectors.DataTransformLayer
{
    /// <summary>
    /// Specifies the type of an item from transformation data.
    /// </summary>
    public enum TransformItemType
    {
        /// <summary>
        /// Represents the route nodes.
        /// </summary>
        Routes,

        /// <summary>
        /// Represents specific route node identified by its ID value stored in the name attribute
        /// </summary>
        RouteByID
    } // enum TransformItemType
}
