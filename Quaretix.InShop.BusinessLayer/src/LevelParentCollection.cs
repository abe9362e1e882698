/*
 * A level collection whose Level-owned constructor appends a LEVELDEPTH ordering after the
 * LEVELORDERING the base constructor already adds. IsHiddenBranch returns true as soon as any
 * loaded item is hidden.
 */
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    public class LevelParentCollection : LevelCollection
    {
        public LevelParentCollection(BusinessCore inpBussinessCore, string inpName) : base(inpBussinessCore, inpName) { }
        public LevelParentCollection(BusinessCore inpBussinessCore, string inpName, Level Owner) : base(inpBussinessCore, inpName, Owner) {
            //inicializace
            Ordering newOrdering = new Ordering(_BusinessCore.Config.Constraints["LEVELDEPTH"]);
            this.DynamicSql.Ordering.Add(newOrdering);
        } 

        //Metody
        public bool IsHiddenBranch() {
            for (int i = 0; i < Count; i++)
                if (this[i].Hidden) return true;
            return false;
        }

        /// <summary>
        /// In XML feed mode it is always cacheable, with no owner check unlike LevelCollection;
        /// otherwise the base rule decides.
        /// </summary>
        public override bool CanBeCached()
        {
            if (_BusinessCore.XmlFeedMode)
                return true;
            else
                return base.CanBeCached();
        }
    }
}
