namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Values of the Designer's data conventions.
    /// </summary>
    public static class InfrastructureConstants
    {
        /// <summary>
        /// An int (or a price) that holds no value.
        /// </summary>
        public const int NoDataInt = int.MinValue;
    }
}
