/*
 * A level collection whose basic conditions add two filters after the inherited ones: LevelType
 * must differ from UNASSIGNED and ParentLevelID must be empty.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce volnych kategorii.
    /// </summary>
    public class UnassignedLevelCollection : LevelCollection
    {

        public UnassignedLevelCollection(BusinessCore core, string name) : base(core, name) { }

        public UnassignedLevelCollection(BasicCollection parentCollection) : base(parentCollection) { }

        
        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            
            this.setFilterCondition("LevelType", (int)EnumLevelType.UNASSIGNED, EnumCompareOperator.NotEqual);
            // IsEmpty needs no comparison value, so null is passed.
            this.setFilterCondition("ParentLevelID", null, EnumCompareOperator.IsEmpty);
            
        }

    }
}
