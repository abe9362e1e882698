namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A table of a query as a patch query gives it: the object whose columns it holds, and the property of
    /// the patched items they overwrite ("this" for the item itself, patchType its object's config).
    /// </summary>
    public class PatchingSelectedTable : MappedTable
    {
        public PatchingSelectedTable(string property, string prefix, string objectName) : base(property, prefix, objectName)
        {
        }

        /// <summary>
        /// Name of the business object config whose columns the table gives.
        /// </summary>
        public string ObjectType
        {
            get { return ObjectName; }
        }

        public string PatchProperty { get; set; }

        public string PatchPropertyType { get; set; }
    }
}
