using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// The tables of a query or procedure result.
    /// </summary>
    public class MappedTableList : List<MappedTable>
    {
        public MappedTableList()
        {
        }

        public MappedTableList(IEnumerable<MappedTable> tables) : base(tables)
        {
        }
    }
}
