namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A table in a query's result: the property path of the object whose columns it holds ("this" for
    /// the item itself) and the prefix of its column aliases ("prefix_column"), which is also its SQL alias.
    /// </summary>
    public class MappedTable
    {
        private string _Property = string.Empty;
        private string _Prefix = string.Empty;

        public MappedTable()
        {
        }

        public MappedTable(string property, string prefix, string objectName)
        {
            Property = property;
            Prefix = prefix;
            ObjectName = objectName;
        }

        public string Property
        {
            get { return _Property; }
            set
            {
                _Property = value ?? string.Empty;
                LProperty = _Property.ToLower();
            }
        }

        public string LProperty { get; private set; } = string.Empty;

        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                _Prefix = value ?? string.Empty;
                LPrefix = _Prefix.ToLower();
            }
        }

        public string LPrefix { get; private set; } = string.Empty;

        /// <summary>
        /// Name of the business object config whose columns the table gives.
        /// </summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// Config of that business object, set when the business config is loaded.
        /// </summary>
        public BusinessObjectConfig ObjectConfig { get; set; }
    }
}
