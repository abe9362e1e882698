/*
 * Holds pickup point messages, optionally filtered by message type, and splits them per pickup
 * point on demand. The first getMessagesForPointAsync call reads every item asynchronously and
 * groups the items into manually filled sub-collections keyed by IDPickupPoint; later calls reuse
 * that grouping. A point with no messages gets a new empty collection owned by that point, and
 * that collection is not stored in the grouping.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.Misc.Exceptions;
using Quaretix.InShop.MicroCore;
using System.Threading.Tasks;

namespace Quaretix.InShop.BusinessLayer
{
    public class PickupPointMessageCollection : BasicCollection
    {
        private short _MessageType = 0;

        /// <summary>
        /// Null until the first per-point request; fillTableAsync builds it once, and later
        /// requests reuse it.
        /// </summary>
        private Dictionary<int, PickupPointMessageCollection> _tableByIDPoint = null; //key - IDPoint, value - message collection

        internal PickupPointMessageCollection(BusinessCore inpBussinessCore, string inpName)
            : base(inpBussinessCore, inpName)
        {
        }

        public PickupPointMessageCollection(BusinessCore inpBussinessCore, string inpName, BaseBusinessObject Owner)
            : base(inpBussinessCore, inpName, Owner) { }
        public PickupPointMessageCollection(BasicCollection inParentCollection)
            : base(inParentCollection) { }

        internal override BaseModule Get_Module()
        {
            return _BusinessCore.MicroCore.Catalogue.Prices.PriceList;
        }

        public PickupPointMessage this[int index]
        {
            get { return (PickupPointMessage)GetObject(index); }
        }

        public short MessageType
        {
            get
            {
                return _MessageType;
            }
            set
            {
                this._MessageType = value;
                setFilterCondition("MessageType", value);
            }
        }

        /// <summary>
        /// Groups the items by IDPickupPoint in their original order. For example, items with point
        /// IDs 5, 7, 5 give two sub-collections: 5 holds two messages and 7 holds one.
        /// </summary>
        private async Task fillTableAsync()
        {
            _tableByIDPoint = new Dictionary<int, PickupPointMessageCollection>();
            int cnt = await GetCountAsync();
            for (int i = 0; i < cnt; i++)
            {
                PickupPointMessage opening = (PickupPointMessage)await GetObjectAsync(i);

                PickupPointMessageCollection coll = null;
                if (!_tableByIDPoint.TryGetValue(opening.IDPickupPoint, out coll))
                {
                    // Sub-collections are owned by this collection's ParentObject, not by the
                    // pickup point, and are marked ManuallyFilled before any items are added.
                    coll = new PickupPointMessageCollection(_BusinessCore, "PickupPointMessages", ParentObject);
                    coll.ManuallyFilled = true;
                    _tableByIDPoint.Add(opening.IDPickupPoint, coll);
                }
                coll.Add(opening);
                coll = null;
            }
        }

        public async Task<PickupPointMessageCollection> getMessagesForPointAsync(PickupPoint point)
        {
            if (_tableByIDPoint == null)
                await fillTableAsync();

            PickupPointMessageCollection coll = null;
            // A missing key means no loaded message refers to this point, so an empty collection
            // owned by the point is returned; a repeated miss returns a different instance each
            // time.
            if (!_tableByIDPoint.TryGetValue(point.IDPickupPoint, out coll))
            {
                coll = new PickupPointMessageCollection(_BusinessCore, "PickupPointMessages", point);
                coll.ManuallyFilled = true;
            }
            return coll;
        }
    }
}
