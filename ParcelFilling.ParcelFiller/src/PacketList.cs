/*
 * Holds packets sorted largest-first, together with summary figures that callers read before
 * placement: total weight and volume, and the smallest and largest length, width and height. The
 * constructor copies the given items and sorts them by a longest-dimension key. Ties are broken by
 * volume and then by each dimension. It then runs Analyze once, so the figures describe the list
 * as built and do not change when items are later moved or removed. The filter methods return new
 * PacketList instances, which repeat the sort and the analysis on their subset.
 */
using System;
using System.Collections.Generic;
using ParcelFilling.ParcelInterfaces;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Derives from List&lt;IPacket&gt;, so every list operation stays available; only the
    /// constructor sorts and analyzes.
    /// </summary>
    public class PacketList : List<IPacket>
    {
        public PacketList(List<IPacket> items)
            :base()
        {
            AddRange(items); // nephypnotizovat kolekci!
            Sort(compareByLength);
            Analyze();
        }

        /// <summary>
        /// Sorts descending by a key that is the length, or the height when the packet must keep
        /// its up side and its height is greater. Example: a packet with length 30, height 40 and
        /// KeepUpSide has key 40, so it sorts before a packet of length 35. Without KeepUpSide its
        /// key is 30 and it sorts after. Equal keys fall through to compareByVolume.
        /// </summary>
        private int compareByLength(IPacket p1, IPacket p2)
        {
            //musime brat toliko jako jednu a pozdeji muzeme jeste otocit
            float longer1 = p1.Length;
            if (p1.KeepUpSide && p1.Height > longer1)
                longer1 = p1.Height;
            float longer2 = p2.Length;
            if (p2.KeepUpSide && p2.Height > longer2)
                longer2 = p2.Height;


            int res = -longer1.CompareTo(longer2); // -, aby to bylo sestupne
            if (res == 0)
                res = compareByVolume(p1, p2);
            return res;
        }

        /// <summary>
        /// Tie-breaker: larger volume first, then larger length, width and height. Only packets
        /// equal in all four values stay unordered relative to each other.
        /// </summary>
        private int compareByVolume(IPacket p1, IPacket p2)
        {
            int res = -p1.Volume.CompareTo(p2.Volume);
            if (res == 0)
            {
                res = -p1.Length.CompareTo(p2.Length);
                if (res == 0)
                    res = -p1.Width.CompareTo(p2.Width);
                if (res == 0)
                    res = -p1.Height.CompareTo(p2.Height);
            }
            return res;
        }
        /// <summary>
        /// Filled by Analyze. Minimums start at double.MaxValue and maximums at 0, so on an empty
        /// list the Min properties stay at double.MaxValue while the sums and maximums stay at 0.
        /// </summary>
        double _sumWeight = 0;
        double _maxWeight = 0;

        double _minLength = double.MaxValue;
        double _maxLength = 0;
        double _minWidth = double.MaxValue;
        double _maxWidth = 0;
        double _minHeight = double.MaxValue;
        double _maxHeight = 0;
        double _sumVolume = 0;

        public double SumWeight { get { return _sumWeight; } }
        public double SumVolume { get { return _sumVolume;  } }
        public double MinLength { get { return  _minLength;  } }
        public double MaxLength { get { return _maxLength; } }
        public double MinWidth { get { return _minWidth; } }
        public double MaxWidth { get { return _maxWidth; } }
        public double MinHeight { get { return _minHeight; } }
        public double MaxHeight { get { return _maxHeight; } }

        /// <summary>
        /// Single pass over the items. A dimension of zero or less never becomes a minimum or a
        /// maximum, but that packet's weight and volume still count in the sums. For example, a
        /// packet with length 0 leaves MinLength unchanged.
        /// </summary>
        private void Analyze()
        {
            foreach (IPacket packet in this)
            {
                _sumWeight += packet.Weight;

                _sumVolume += packet.Volume;
                if (packet.Length > _maxLength)
                    _maxLength = packet.Length;
                if (packet.Length > 0 && packet.Length < _minLength)
                    _minLength = packet.Length;
                if (packet.Width > _maxWidth)
                    _maxWidth = packet.Width;
                if (packet.Width > 0 && packet.Width < _minWidth)
                    _minWidth = packet.Width;
                if (packet.Height > _maxHeight)
                    _maxHeight = packet.Height;
                if (packet.Height > 0 && packet.Height < _minHeight)
                    _minHeight = packet.Height;
            }
        }

        /// <summary>
        /// Keeps packets for which some pair of their dimensions fits within width by height. The
        /// six terms cover every pair of length, width and height, taken both ways round. The third
        /// dimension is not checked. Example: a packet with length 50, width 10 and height 20 fits
        /// a 15 by 25 face, because 10 &lt;= 15 and 20 &lt;= 25.
        /// </summary>
        public PacketList GetListOfFittingIn(double width, double height)
        {
            List<IPacket> items = this.FindAll(
                packet =>
                packet.Width <= width && packet.Height <= height
                || packet.Width <= height && packet.Height <= width
                || packet.Width <= width && packet.Length <= height
                || packet.Width <= height && packet.Length <= width
                || packet.Height <= width && packet.Length <= height
                || packet.Height <= height && packet.Length <= width
                );
            return new PacketList(items );
        }

        /// <summary>
        /// The fit test itself is delegated to IPacket.FitsIn.
        /// </summary>
        public PacketList GetListOfFittingIn(IBox container)
        {
            List<IPacket> items = this.FindAll(
                packet =>
                packet.FitsIn(container)
                );
            return new PacketList(items);
        }

        /// <summary>
        /// Complement of the filter above: keeps the packets for which FitsIn returns false.
        /// </summary>
        public PacketList GetListOfUnFittingIn(IBox container)
        {
            List<IPacket> items = this.FindAll(
                packet =>
                !packet.FitsIn(container)
                );
            return new PacketList(items);
        }

        /// <summary>
        /// Rotates the list by one, so the second-largest packet leads and the former first is
        /// tried last. With zero or one item nothing changes.
        /// </summary>
        internal void MoveFirstToEnd()
        {
            if (this.Count>1)
            {
                IPacket first = this[0];
                RemoveAt(0);
                Add(first);
            }
        }

        /// <summary>
        /// Replaces the length-based order with ascending height only. List.Sort is not stable, so
        /// packets of equal height may come out in any order.
        /// </summary>
        internal void SortByLowerHeight()
        {
            this.Sort( compareByLowerHeight  );
        }

        protected int compareByLowerHeight(IPacket p1, IPacket p2)
        {
            return p1.Height.CompareTo(p2.Height);
        }
    }
}
