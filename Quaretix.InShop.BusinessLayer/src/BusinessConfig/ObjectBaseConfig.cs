namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// What business object and collection configs share: the name and the .NET type they configure.
    /// </summary>
    public class ObjectBaseConfig
    {
        /// <summary>
        /// Name as the config gives it; the configs are looked up by its upper-case form.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Full name of the assembly that holds ItemType.
        /// </summary>
        public string Assembly { get; protected set; }

        /// <summary>
        /// Full name of the configured class.
        /// </summary>
        public string ItemType { get; protected set; }

        public virtual MappedColumn GetIdentity()
        {
            return null;
        }
    }
}
