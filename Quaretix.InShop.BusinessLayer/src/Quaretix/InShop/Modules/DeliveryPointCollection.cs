/*
 * Holds delivery points in an InShopCollection and derives new collections from them. Search keeps
 * the points whose Match accepts a text, RemoveDisabledNetworks drops points that belong to listed
 * networks, and GetTableByUniqueID indexes the points by unique ID. Each derived collection is a
 * new object, so it does not share the source's cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaretix.InShop.BusinessLayer;
using Quaretix.InShop.Misc.General;
using Quaretix.InShop.Misc.Exceptions;
namespace Quaretix.InShop.Modules {
    public class EDuplicateDeliveryPointID : System.Exception { public EDuplicateDeliveryPointID(string duplicateID) : base("Duplicitni ID: " + duplicateID) { } }

    public class DeliveryPointCollection : InShopCollection {
        /// <summary>
        /// The sequence is copied into an array, so later changes to the source do not reach the
        /// collection.
        /// </summary>
        public DeliveryPointCollection(IEnumerable<IDeliveryPoint> points) : base(points.ToArray()) { }
        public IDeliveryPoint CurrentPoint {
            get {
                // CurrentItem throws EInvalidItemInCollection when the cursor is not on an item,
                // so reading this property needs a prior First or Next that returned true.
                IDeliveryPoint point = (IDeliveryPoint)CurrentItem();
                if (point != null) {
                    return point;
                }
                return null;
            }
        }

        /// <summary>
        /// Needed because the base Count always returns 0, which would leave First, Next and Eof
        /// with nothing to move over.
        /// </summary>
        public override int Count {
            get {
                return this.List.Count;
            }
        }
        public override object this[int index] {
            get {
                return this.List[index];
            }
        }

        public string ForRegion { get; set; }
        public string ForCounty { get; set; }
        public int IDCountry { get; set; }
        public int IDDeliveryMethod { get; set; }
        public string[] DisabledNetworks { get; set; }

        public DeliveryPointCollection Search(string text) {
            List<IDeliveryPoint> searchList = new List<IDeliveryPoint>();
            for (int i = 0; i < Count; i++) {
                IDeliveryPoint point = (IDeliveryPoint)this[i];
                if (point.Match(text)) {
                    searchList.Add(point);
                }
            }
            // Only the matching points are carried over; ForRegion, ForCounty, IDCountry,
            // IDDeliveryMethod and DisabledNetworks keep their defaults in the result.
            return new DeliveryPointCollection(searchList);
        }

        public Dictionary<string, IDeliveryPoint> GetTableByUniqueID() {
            Dictionary<string, IDeliveryPoint> result = new Dictionary<string, IDeliveryPoint>();
            for (int i = 0; i < this.Count; i++) {
                IDeliveryPoint point = (IDeliveryPoint)this[i];
                // Points with the ID "error" are left out, and when two points share an ID the
                // first one keeps the slot.
                if (point.UniqueID == "error") continue;
                if (!result.ContainsKey(point.UniqueID))
                    result.Add(point.UniqueID, point);
            }
            return result;
        }

        public DeliveryPointCollection RemoveDisabledNetworks(string[] disabledNetworks) {
            List<IDeliveryPoint> modifiedPoints = new List<IDeliveryPoint>();
            for (int i = 0; i < this.Count; i++) {
                IDeliveryPoint point = this[i]  as IDeliveryPoint;
                string network = point.getDetail("network");
                bool contains = false;
                if (!string.IsNullOrEmpty(network)) {
                    // A point is dropped only when its network detail is non-empty and found in
                    // disabledNetworks, so points without a network are always kept.
                    if (StaticFunctions.IndexInArray(disabledNetworks, network) != -1) contains = true;
                }
                if (!contains) modifiedPoints.Add(point);
            }
            DeliveryPointCollection retVal = new DeliveryPointCollection(modifiedPoints);
            // The country and delivery method carry over to the result, while ForRegion and
            // ForCounty are not copied.
            retVal.IDDeliveryMethod = IDDeliveryMethod;
            retVal.IDCountry = IDCountry;
            retVal.DisabledNetworks = disabledNetworks;
            return retVal;
        }
    }

}
