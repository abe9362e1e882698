/*
 * A component collection whose query also selects the configured RowNumber field, and whose
 * indexer returns items as SelectedComponent instead of the base ICompItemForPriceCalc.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class DefaultSelectedGroupComponentCollection : SelectedComponentCollection
    {
        public DefaultSelectedGroupComponentCollection(BusinessCore inpBussinessCore, string Name) : base(inpBussinessCore, Name){}
        public DefaultSelectedGroupComponentCollection(BusinessCore inpBussinessCore, string Name, BaseBusinessObject Owner) : base(inpBussinessCore, Name, Owner){}
        public DefaultSelectedGroupComponentCollection(BasicCollection ParentCollection) : base(ParentCollection) { }
        
        /// <summary>
        /// Adds the RowNumber constraint to the selected fields; SelectedComponent's data
        /// constructor reads it back into IDSelectedItem.
        /// </summary>
        protected override void AddBasicConditions()
        {
            _DynamicSql.SelectedFields.Add(_BusinessCore.Config.GetConstraint("RowNumber"));
        }
        public new Quaretix.InShop.BusinessLayer.SelectedComponent this[int Index]
        {
            get
            {
                return (Quaretix.InShop.BusinessLayer.SelectedComponent)GetObject(Index);
            }
        }

    }
}
