/*
 * Holds pickup points loaded through the collection base class and offers lookup by position or by
 * unique ID. The unique-ID lookup builds a case-insensitive dictionary from the current items on
 * its first use and reuses that dictionary for every later lookup. The OnlyActive setter pushes an
 * IsEnabled filter condition to the base class and also keeps its own copy of the flag for the
 * getter.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.BusinessLayer
{
    public class PickupPointCollection : BasicCollection
    {

        /// <summary>
        /// Null until the first string-indexer call; FillTableByUniqueID replaces it as a whole.
        /// </summary>
        private Dictionary<string, PickupPoint> _tableByUniqueID = null; //key - unique id, value - pickup point

        //only active
        private bool _OnlyActive = false;

        internal PickupPointCollection(BusinessCore inpBusinessCore, string inpName)
            : base(inpBusinessCore, inpName)
        {
        }

        public PickupPointCollection(BusinessCore inpBussinessCore, string inpName, DeliveryMethod Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PickupPointCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }
        public PickupPointCollection(BusinessCore inpBussinessCore, ObjectAttributesList objAttrsList)
            : base(inpBussinessCore, objAttrsList) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        public PickupPoint this[int index]
        {
            get { return (PickupPoint)GetObject(index); }
        }

        public bool OnlyActive
        {
            get
            {
                return _OnlyActive;
            }
            set
            {
                // The filter is applied before the flag is stored, so the flag changes only if
                // setBoolFilterCondition returns without throwing.
                this.setBoolFilterCondition("IsEnabled", value);
                _OnlyActive = value;
            }
        }

        public PickupPoint this[string uniqueID]
        {
            get
            {
                // Only the first call builds the table; later calls reuse it as it is.
                EnsureTableByUniqueID();

                PickupPoint pp = null;
                if (_tableByUniqueID.TryGetValue(uniqueID, out pp))
                    return pp;
                else
                    return null;
            }
        }

        private void EnsureTableByUniqueID()
        {
            if (_tableByUniqueID == null)
            {
                FillTableByUniqueID();
            }
        }

        private void FillTableByUniqueID()
        {
            // Keys compare ignoring case under the invariant culture, so "ab1" and "AB1" map to
            // the same entry.
            Dictionary<string, PickupPoint> table = new Dictionary<string, PickupPoint>(StringComparer.InvariantCultureIgnoreCase);
            for (int i = 0; i < this.Count; i++)
            {
                PickupPoint pp = this[i];
                try
                {
                    // A duplicate unique ID makes Add throw ArgumentException, which is swallowed,
                    // so the first pickup point with that ID wins. A null ID throws
                    // ArgumentNullException, a subclass of ArgumentException, so that point is
                    // skipped too.
                    table.Add(pp.UniqueID, pp);
                }
                catch (ArgumentException)
                {
                }
            }
            // The field is assigned only after the loop ends, so if reading an item throws, the
            // field stays null and the next lookup starts the fill again.
            _tableByUniqueID = table;
        }
    }
}
