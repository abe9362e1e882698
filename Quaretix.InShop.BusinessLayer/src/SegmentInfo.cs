/*
 * Holds one segment of products: an inclusive IDProduct range MinID to MaxID, an item count and
 * per-bind-type item counts. ProductBindCollection reads these counts through getItemsCountForBind
 * to return an empty result or decline a segment load. AppendNext merges the directly following
 * segment into this one.
 */
using System;
using Quaretix.InShop.BusinessLayer.DynSql;
using System.Collections.Generic;

namespace Quaretix.InShop.BusinessLayer
{
    internal class SegmentInfo
    {
        public int SegmentID;
        public int MinID;
        public int MaxID;
        public int ItemsCount;
        public Dictionary<ProductBindCollection.EnumProductBindType, int> BindUsage = new Dictionary<ProductBindCollection.EnumProductBindType, int>();

        public void AppendNext(SegmentInfo segment)
        {
            // The next segment must start exactly one past MaxID. For example, 1-100 followed by
            // 101-200 becomes 1-200, with counts summed per bind type.
            if (segment.MinID != this.MaxID + 1) throw new Exception("Segments are not neighbours!");

            this.MinID = MinID;
            this.MaxID = segment.MaxID;
            this.ItemsCount += segment.ItemsCount;
            foreach (ProductBindCollection.EnumProductBindType key in segment.BindUsage.Keys)
            {
                if (this.BindUsage.ContainsKey(key))
                    this.BindUsage[key] += segment.BindUsage[key];
                else
                    this.BindUsage.Add(key, segment.BindUsage[key]);
            }
        }

        public override string ToString()
        {
            return MinID.ToString() + " - " + MaxID.ToString() + " [" + ItemsCount.ToString() + "]";
        }

        internal bool Contains(int IDProduct)
        {
            return MinID <= IDProduct && IDProduct <= MaxID;
        }

        /// <summary>
        /// Returns -1 when the bind type is not recorded, which is distinct from a recorded count
        /// of 0.
        /// </summary>
        internal int getItemsCountForBind(ProductBindCollection.EnumProductBindType bindType)
        {
            if (BindUsage.ContainsKey(bindType))
                return BindUsage[bindType];
            return -1;
        }

        public int Size
        {
            // Both ends are counted, so a range of 1000 to 1999 has size 1000.
            get { return MaxID - MinID + 1; }
        }
    }
}
