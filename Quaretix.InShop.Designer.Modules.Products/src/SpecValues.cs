namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Special values of the business objects' fields.
    /// </summary>
    public static class SpecValues
    {
        /// <summary>
        /// A number field without a value.
        /// </summary>
        public const int NullInteger = int.MinValue;
    }
}
