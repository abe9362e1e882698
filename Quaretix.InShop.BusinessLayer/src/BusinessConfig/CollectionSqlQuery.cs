using System.Xml;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// One query of a collection, with the tables its rows carry.
    /// </summary>
    public class CollectionSqlQuery : SqlReadQueryConfig
    {
        public CollectionSqlQuery(XmlElement element) : base(element)
        {
            MappedTables = new MappedTableList(SelectedTables);
        }

        /// <summary>
        /// The query of a collection that gives none: every row of the item's table.
        /// </summary>
        public CollectionSqlQuery(string name, string from, string owner) : base(name)
        {
            From = from;
            Owner = owner;
            MappedTables = new MappedTableList();
        }

        public MappedTableList MappedTables { get; private set; }
    }
}
