/*
 * A level collection with no behavior of its own: its three constructors pass a business core and
 * name, or a parent collection, straight through to LevelCollection.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.MicroCore.Catalogue.Levels;

namespace Quaretix.InShop.BusinessLayer
{
    public class AllLevelCollection : LevelCollection
    {
        public AllLevelCollection() { }

        public AllLevelCollection(BusinessCore core, string name)
            : base(core, name)
        { }

        public AllLevelCollection(BasicCollection parentCollection)
            : base(parentCollection)
        { }


    }
}
