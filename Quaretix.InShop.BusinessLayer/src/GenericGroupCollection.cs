/*
 * Collections of GenericGroup objects loaded through BasicCollection's dynamic SQL. The base
 * collection types its indexer and, unless the business core works for exchange, sorts by the
 * configured Ordering constraint. The packing-box variants add a filter on GenericGroupType, and
 * the InGroup variants only add owner-bound constructors.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Kolekce obsahujici vsechny skupiny
    /// </summary>
    public class GenericGroupCollection : BasicCollection
    {
        public GenericGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        public GenericGroupCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public GenericGroupCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        /// <summary>
        /// Casts the base GetObject result, so the collection must hold only GenericGroup items.
        /// </summary>
        public new GenericGroup this[int index]
        {
            get
            {
                return (GenericGroup)GetObject(index);
            }
        }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // The base conditions are added first in every case; the Ordering sort is then added
            // only when the core is not working for exchange.
            if (!_BusinessCore.ForExchange)
            {
                ConstraintDef OrderingConstraint = _BusinessCore.Config.GetConstraint("Ordering");
                _DynamicSql.Ordering.Add(new Ordering(OrderingConstraint));
            }
        }
    }

    public class GenericGroupCollectionInGroup : GenericGroupCollection
    {
        public GenericGroupCollectionInGroup(BusinessCore inpBussinessCore, string inpName, GenericGroup Owner) : base(inpBussinessCore, inpName, Owner)
        { }

        public GenericGroupCollectionInGroup(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
    public class PackingBoxGroupCollection : GenericGroupCollection
    {
        public PackingBoxGroupCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        { }

        /// <summary>
        /// Protected, so an owner-bound packing-box collection can only be built through
        /// PackingBoxGroupCollectionInGroup or another subclass.
        /// </summary>
        protected PackingBoxGroupCollection(BusinessCore inpBussinessCore, string inpName, GenericGroup Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public PackingBoxGroupCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
            // Runs after the inherited conditions, so the Ordering sort from
            // GenericGroupCollection still applies and only groups of type PackingBox are loaded.
            // The enum is cast to short to match the Int16 type that GenericGroup stores.
            setFilterCondition(nameof(GenericGroup.GenericGroupType), (short)EnumGenericGroupType.PackingBox);
        }
    }

    public class PackingBoxGroupCollectionInGroup : PackingBoxGroupCollection
    {
        public PackingBoxGroupCollectionInGroup(BusinessCore inpBussinessCore, string inpName, GenericGroup Owner)
            : base(inpBussinessCore, inpName, Owner)
        { }

        public PackingBoxGroupCollectionInGroup(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
}
