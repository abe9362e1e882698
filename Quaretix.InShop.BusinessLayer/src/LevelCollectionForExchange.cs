/*
 * A level collection subclass with two constructors that forward a parent collection, or a
 * business core and name, to LevelCollection, inheriting everything else unchanged.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore.Catalogue.Products;
using Quaretix.InShop.MicroCore.Catalogue.Levels;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelCollectionForExchange : LevelCollection
    {

        public LevelCollectionForExchange(BasicCollection ParentCollection) : base(ParentCollection) { }
        public LevelCollectionForExchange(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName){}

    }
}
