/*
 * Holds opening-hours entries and offers lookup by position, by day and per pickup point. GetDay
 * scans linearly and returns the first entry whose Day matches, or null. getOpeningsForPointAsync
 * groups all items by IDPickupPoint on its first call, the same way the message collection does.
 * It then returns the matching group, or a new empty collection owned by the point.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public class PickupPointOpeningCollection : BasicCollection
    {
        private Dictionary<int, PickupPointOpeningCollection> _tableByIDPoint = null; //key - IDPoint, value - opening collection

        internal PickupPointOpeningCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public PickupPointOpeningCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PickupPointOpeningCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        public PickupPointOpening this[int index]
        {
            get { return (PickupPointOpening)GetObject(index); }
        }

        /// <summary>
        /// For entries with Day 1, 2, 2, GetDay(2) returns the second item; a day that appears in
        /// no entry gives null.
        /// </summary>
        public PickupPointOpening GetDay(int day)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Day == day)
                    return this[i];
            }
            return null;
        }

        /// <summary>
        /// Reads the count and each item through the asynchronous base calls. Each opening is
        /// appended to the sub-collection for its point, and a sub-collection is created the first
        /// time its point ID is seen.
        /// </summary>
        private async Task fillTableAsync()
        {
            _tableByIDPoint = new Dictionary<int, PickupPointOpeningCollection>();
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                PickupPointOpening opening = (PickupPointOpening)await GetObjectAsync(i);

                PickupPointOpeningCollection coll = null;
                if (!_tableByIDPoint.TryGetValue(opening.IDPickupPoint, out coll))
                {
                    // Owned by this collection's ParentObject and marked ManuallyFilled before any
                    // items are added.
                    coll = new PickupPointOpeningCollection(_BusinessCore, "PickupPointOpenings", ParentObject);
                    coll.ManuallyFilled = true;
                    _tableByIDPoint.Add(opening.IDPickupPoint, coll);
                }
                coll.Add(opening);
                coll = null;
            }
        }

        public async Task<PickupPointOpeningCollection> getOpeningsForPointAsync(PickupPoint point)
        {
            if (_tableByIDPoint == null)
                await fillTableAsync();

            PickupPointOpeningCollection coll = null;
            if (!_tableByIDPoint.TryGetValue(point.IDPickupPoint, out coll))
            {
                // This empty fallback is not added to _tableByIDPoint, so each miss returns a
                // different instance.
                coll = new PickupPointOpeningCollection(_BusinessCore, "PickupPointOpenings", point);
                coll.ManuallyFilled = true;
            }
            return coll;
        }
    }
}
