/*
 * Holds the applied-discount records of one Order as a BasicCollection owned by that order. It
 * adds a typed indexer and a lookup by discount type.
 */
using System.Data.SqlClient;
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;
using Quaretix.InShop.BusinessLayer.DynSql;

namespace Quaretix.InShop.BusinessLayer
{
    /// <summary>
    /// Pro každý druh aplikovaného discountu se sem uloží informace o použití, nekonsistentní s hodnotami z orderu
    /// </summary>
    public class OrderAppliedDiscountCollection : BasicCollection
    {
        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Orders.PaymentMethod;
        }

        public new OrderAppliedDiscount this[int index]
        {
            get
            {
                return (OrderAppliedDiscount)GetObject(index);
            }
        }

        /// <summary>
        /// Linear scan in index order that returns the first item whose DiscountType equals the
        /// enum cast to short, or null when none matches. If two entries share a type, only the
        /// earlier one is returned.
        /// </summary>
        public OrderAppliedDiscount FindByDiscountType(EnumDiscountType discountType)
        {
            for (int Ind = 0; Ind < Count; Ind++)
            {
                if (this[Ind].DiscountType == (short)discountType) return this[Ind];
            }
            return null;
        }
        public OrderAppliedDiscountCollection(BusinessCore inpBussinessCore, string inpName, Order Owner)
            : base(inpBussinessCore, inpName, Owner)
        {
        }

        public OrderAppliedDiscountCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }
    }
}
