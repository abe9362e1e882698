/*
 * BusinessCollectionConfig builds a collection's config from its XML element. It reads the queries
 * from Query elements, finds the item's object config in the shared BusinessLayerConfig, and binds
 * every query's mapped tables to object configs. The item's config and every mapped object's
 * config must already be registered in config.BusinessObjects under the upper-case name; otherwise
 * construction stops with EConfigMissing. After construction, GetSqlQuery finds a query by its
 * name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Quaretix.InShop.Misc.Exceptions;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// Config of one collection: its item type and its queries, tried in order by the dynamic SQL. A
    /// collection without queries reads every row of its item's table; "owner" names the column that holds
    /// the owner's key.
    /// </summary>
    public class BusinessCollectionConfig : ObjectBaseConfig
    {
        private BusinessLayerConfig _Config;
        private string _SubItemConfigName;
        private List<CollectionSqlQuery> _Queries = new List<CollectionSqlQuery>();

        public BusinessCollectionConfig(XmlElement element, BusinessLayerConfig config, Type collectionType, Type subItemType)
        {
            _Config = config;
            Name = element.GetAttribute("name");
            ItemType = collectionType.FullName;
            Assembly = collectionType.Assembly.FullName;
            SubItem = subItemType.FullName;
            _SubItemConfigName = subItemType.Name.ToUpper();
            string owner = ConfigXml.Text(element, "owner");
            foreach (XmlElement q in element.GetElementsByTagName("Query"))
            {
                CollectionSqlQuery query = new CollectionSqlQuery(q);
                // A query without its own owner column takes the collection's owner.
                if (query.Owner == null)
                    query.Owner = owner;
                _Queries.Add(query);
            }
            BusinessObjectConfig itemConfig = SubItemConfig;
            if (itemConfig == null)
                throw new EConfigMissing(string.Format("Business config: collection {0} has no config of its item {1}", Name, subItemType.Name));
            // The fallback query is named after the collection itself and reads the item's table.
            if (_Queries.Count == 0)
                _Queries.Add(new CollectionSqlQuery(Name, itemConfig.SqlTable, owner));
            foreach (CollectionSqlQuery query in _Queries)
            {
                // A query that maps no tables maps its rows onto the item object as "this".
                if (query.MappedTables.Count == 0)
                {
                    PatchingSelectedTable table = new PatchingSelectedTable("this", string.Empty, itemConfig.Name);
                    table.PatchProperty = "this";
                    query.SelectedTables.Add(table);
                    query.MappedTables.Add(table);
                }
                foreach (MappedTable table in query.MappedTables)
                {
                    // The object name is chosen in this order: the table's explicit object, then
                    // the item's config for the "this" table, then the property name. For example,
                    // a table for property Currency with no object looks up "CURRENCY".
                    string objectName = string.IsNullOrEmpty(table.ObjectName) ? (table.LProperty == "this" ? itemConfig.Name : table.Property) : table.ObjectName;
                    table.ObjectConfig = (BusinessObjectConfig)config.BusinessObjects[objectName.ToUpper()];
                    if (table.ObjectConfig == null)
                        throw new EConfigMissing(string.Format("Business config: query {0} of {1} maps {2}, which has no config", query.Name, Name, objectName));
                }
            }
        }

        /// <summary>
        /// Full name of the items' class.
        /// </summary>
        public string SubItem { get; private set; }

        public BusinessObjectConfig SubItemConfig
        {
            get { return (BusinessObjectConfig)_Config.BusinessObjects[_SubItemConfigName]; }
        }

        public List<CollectionSqlQuery> Queries
        {
            get { return _Queries; }
        }

        public CollectionSqlQuery GetSqlQuery(string name)
        {
            // Names are compared ignoring case. The first match wins, and null means there is no
            // such query.
            return _Queries.Find(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
