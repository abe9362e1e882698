/*
 * Holds a typed list of DeliveringParcel objects on top of BasicCollection and answers questions
 * about it by plain index scans: lookups by order or guid, predicate counts and tests, and the
 * number of distinct orders. The OnlyInvalid and OnlyOpened properties do not filter the items
 * already held; they pass conditions to the base class's filter helpers. The two subclasses add no
 * logic and only expose a public constructor that takes a DeliveringParcelSet or an Order as
 * owner, routed to the protected three-argument constructor.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer.ParcelServices 
{
    public class DeliveringParcelCollection : BasicCollection
    {
        public DeliveringParcelCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public DeliveringParcelCollection(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        protected DeliveringParcelCollection(BusinessCore inBusinessCore, string inpName, BaseBusinessObject Owner)
            : base(inBusinessCore, inpName, Owner)
        {
        }

        protected override void AddBasicConditions()
        {
            base.AddBasicConditions();
        }

        /// <summary>
        /// Hides the base indexer with new and casts GetObject's result, so an element of another
        /// type throws InvalidCastException here.
        /// </summary>
        public new DeliveringParcel this[int index] { get { return (DeliveringParcel)GetObject(index); } }

        /// <summary>
        /// Returns the first parcel of the order whose OrderNumber is 1 or less; with parcels of
        /// OrderNumber 2 and 1 it returns the second, and with only OrderNumber 2 and 3 it returns
        /// null. A null order throws on order.IDOrder.
        /// </summary>
        public DeliveringParcel FindByOrder(Order order)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IDOrder == order.IDOrder && this[i].OrderNumber <= 1) return this[i];
            }
            return null;
        }

        /// <summary>
        /// Keeps collection order and returns an empty list, never null, when nothing matches.
        /// </summary>
        public List<DeliveringParcel> FindAllByOrder(Order order)
        {
            List<DeliveringParcel> res = new List<DeliveringParcel>();
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IDOrder == order.IDOrder) res.Add(this[i]);
            }
            return res;
        }

        public List<DeliveringParcel> FindAllByGuid(string aGuid)
        {
            List<DeliveringParcel> res = new List<DeliveringParcel>();
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                // String.Compare with ignoreCase true, so "AB" matches "ab", and a null aGuid
                // matches items whose Guid is also null.
                if (String.Compare(item.Guid, aGuid, true) == 0) res.Add(item);
            }
            // Sorts ascending by OrderNumber; List.Sort is not stable, so parcels with equal
            // OrderNumber may come out in any order.
            res.Sort(compareParcelsByOrdering);
            return res;
        }

        int compareParcelsByOrdering(DeliveringParcel item1, DeliveringParcel item2)
        {
            return item1.OrderNumber.CompareTo(item2.OrderNumber);
        }

        /// <summary>
        /// Nastavi pro celou kolekci ParserParcelů receivera podle tohoto parceru
        /// Typicky se pouziva u kolekci avisPasswordTrack.FindAllByGuid - a v prvnim receiverem nacteme kompletni info. U dalsich uz mame guid, takze doplnime pouze tuto info
        /// </summary>
        /// <param name="source">Prvek, ktery budeme pouzivat jako zdroj dat receivera</param>
        public void UpdateReceiverBy(DeliveringParcel source)
        {
            // Skips the item whose IDDeliveringParcel equals the source's, so the source can sit
            // in this same collection without copying onto itself.
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                if (item.IDDeliveringParcel != source.IDDeliveringParcel)
                {
                    source.CloneReceiverTo(item);
                }
            }
        }

        /// <summary>
        /// Returns 0 for an empty collection; every item is tested.
        /// </summary>
        public int CountOf(Predicate<DeliveringParcel> predicate)
        {
            int count = 0;
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                if (predicate.Invoke(item)) count++;
            }
            return count;
        }

        /// <summary>
        /// Stops at the first failing item and returns true for an empty collection.
        /// </summary>
        public bool TrueForAll(Predicate<DeliveringParcel> predicate)
        {
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                if (!predicate.Invoke(item)) return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first match and returns false for an empty collection.
        /// </summary>
        public bool Exists(Predicate<DeliveringParcel> predicate)
        {
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                if (predicate.Invoke(item)) return true;
            }
            return false;
        }

        private bool _OnlyInvalid;
        public bool OnlyInvalid
        {
            get { return _OnlyInvalid; }
            set
            {
                _OnlyInvalid = value;
                // The flag goes straight to the base helper, so false is passed on as a value too.
                setBoolFilterCondition("IsParcelUnprepared", value);
            }
        }


        private bool _OnlyOpened;
        public bool OnlyOpened
        {
            get { return _OnlyOpened; }
            set
            {
                _OnlyOpened = value;
                // When true the IsClosed condition is false, asking for open parcels; when false
                // it is set to null instead of true, so switching the flag off does not ask for
                // closed parcels.
                if (value)
                    setBoolFilterConditionNullable("IsClosed", !value);
                else
                    setBoolFilterConditionNullable("IsClosed", null);
            }
        }

        public int GetOrdersCount()
        {
            // The dictionary is used as a set of IDOrder values: orders 5, 5, 7 give 2.
            // Non-positive IDs such as int.MinValue count as an order here, unlike
            // DeliveringParcelSet.OrdersCount.
            Dictionary<Int32, Boolean> d = new Dictionary<Int32, Boolean>();
            for (int i = 0; i < this.Count; i++)
            {
                DeliveringParcel item = this[i];
                if (!d.ContainsKey(item.IDOrder))
                {
                    d.Add(item.IDOrder, true);
                }
            }
            return d.Count;
        }
    }

    /// <summary>
    /// Gives a public constructor typed to a DeliveringParcelSet owner;
    /// DeliveringParcelSet.DeliveringParcels creates this kind.
    /// </summary>
    public class DeliveringParcelCollectionForParcelSet : DeliveringParcelCollection
    {
        public DeliveringParcelCollectionForParcelSet(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public DeliveringParcelCollectionForParcelSet(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public DeliveringParcelCollectionForParcelSet(BusinessCore inBusinessCore, string inpName, DeliveringParcelSet Owner)
            : base(inBusinessCore, inpName, Owner)
        {
        }
    }

    /// <summary>
    /// Gives a public constructor typed to an Order owner; otherwise identical to the base
    /// collection.
    /// </summary>
    public class DeliveringParcelCollectionForOrder : DeliveringParcelCollection
    {
        public DeliveringParcelCollectionForOrder(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public DeliveringParcelCollectionForOrder(BasicCollection inParentCollection)
            : base(inParentCollection)
        {
        }

        public DeliveringParcelCollectionForOrder(BusinessCore inBusinessCore, string inpName, Order Owner)
            : base(inBusinessCore, inpName, Owner)
        {
        }
    }
}
