/*
 * Wraps a packet as a placed box: name, weight, catalogue data and id are read through to the
 * wrapped packet, while the counts can be overridden locally and the fragile and keep-up-side
 * flags are copied once when it is built. It works out how the wrapped packet's multiplicator
 * counts line up with its own current length, width and height, and it builds copies of itself
 * whose center and dimensions its container has converted into parent or absolute coordinates.
 * Orientation checks depend only on the keep-up-side flag.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public class PlacedPacket : PlacedBox, IPlacedPacket
    {
        private IPacket _packet;

        public IPacket Packet => _packet;
        public int IDItem { get; set; }

        public string Name => _packet.Name;

        public string CatalogueNumber { get => _packet.CatalogueNumber; set => _packet.CatalogueNumber = value; }
        public string Description { get => _packet.Description; set => _packet.Description = value; }

        /// <summary>
        /// IDItem, Fragile and KeepUpSide are copied here, so later changes on either the wrapped
        /// packet or this object do not reach the other; the other catalogue properties write
        /// through to the wrapped packet.
        /// </summary>
        public PlacedPacket(IPacket packet) : base(packet)
        {
            _packet = packet;
            IDItem = packet.IDItem;
            Fragile = packet.Fragile;
            KeepUpSide = packet.KeepUpSide;
        }

        public double Weight => _packet.Weight;

        public bool Fragile { get; set; }

        public int Id { get => _packet.Id; set => _packet.Id = value; }
        
        /// <summary>
        /// Local override of the count: null until the setter is used, and until then the wrapped
        /// packet's Count is returned.
        /// </summary>
        double? _Count;
        public double Count
        {
            get
            {
                if (_Count.HasValue)
                    return _Count.Value;
                else
                    return _packet.Count;
            }
            set => _Count = value;
        }

        /// <summary>
        /// Same scheme as Count: the wrapped packet's value is returned until a local value is set.
        /// </summary>
        int? _PackedCount;
        public int PackedCount
        {
            get
            {
                if (_PackedCount.HasValue)
                    return _PackedCount.Value;
                else
                    return _packet.PackedCount;
            }
            set => _PackedCount = value;
        }

        public IPacket OriginalPacket => _packet.OriginalPacket;

        IPacketMultiplicator _multiplicator;
        /// <summary>
        /// The getter computes the value on first read and caches it in _multiplicator; the setter
        /// passes the value to the wrapped packet, and only when that packet is a Packet.
        /// </summary>
        public IPacketMultiplicator Multiplicator
        {
            get
            {
                if (_multiplicator == null)
                {
                    _multiplicator = getMultiplicator();
                }
                return _multiplicator;
            }
            set
            {
                if (_packet is Packet)
                    (_packet as Packet).Multiplicator = value;
            }
        }

        public bool IsAllPacking { get => _packet.IsAllPacking; }

        public double CountInPacking { get => _packet.CountInPacking; }

        /// <summary>
        /// Returns null when the wrapped packet has no multiplicator and returns that multiplicator
        /// itself when there is no original packet. Otherwise it reorders the counts so that X goes
        /// with Length, Y with Width and Z with Height. For each ordering of (mx, my, mz) it tests
        /// all six ways of assigning the original's sizes, and the first ordering that matches
        /// exactly wins.
        /// </summary>
        private IPacketMultiplicator getMultiplicator()
        {
            if (_packet.Multiplicator == null)
                return null;

            PacketMultiplicator newMultiplicator = new PacketMultiplicator();

            var m = _packet.Multiplicator;

            if (_packet.OriginalPacket == null)
                return m;

            var lw = _packet.OriginalPacket.Length;
            var ww = _packet.OriginalPacket.Width;
            var hw = _packet.OriginalPacket.Height;

            var mx = m.X;
            var my = m.Y;
            var mz = m.Z;

            // Exact float equality is used, so sizes must equal the products with no rounding.
            // Example: original 10 × 4 × 2 with m = (1, 3, 5) and this box 10 × 20 × 6. This group
            // fails because Width 20 is neither 4 × 3 nor 2 × 3. The next group matches 10 = 10 ×
            // 1, 20 = 4 × 5 and 6 = 2 × 3, giving X = 1, Y = 5 and Z = 3.
            if ((Length == lw * mx && Width == ww * my && Height == hw * mz) ||
                (Length == lw * mx && Width == hw * my && Height == ww * mz) ||
                (Length == ww * mx && Width == lw * my && Height == hw * mz) ||
                (Length == ww * mx && Width == hw * my && Height == lw * mz) ||
                (Length == hw * mx && Width == lw * my && Height == ww * mz) ||
                (Length == hw * mx && Width == ww * my && Height == lw * mz))
            {
                newMultiplicator.X = m.X;
                newMultiplicator.Y = m.Y;
                newMultiplicator.Z = m.Z;
            }
            else
            if ((Length == lw * mx && Width == ww * mz && Height == hw * my) ||
                (Length == lw * mx && Width == hw * mz && Height == ww * my) ||
                (Length == ww * mx && Width == lw * mz && Height == hw * my) ||
                (Length == ww * mx && Width == hw * mz && Height == lw * my) ||
                (Length == hw * mx && Width == lw * mz && Height == ww * my) ||
                (Length == hw * mx && Width == ww * mz && Height == lw * my))
            {
                newMultiplicator.X = m.X;
                newMultiplicator.Y = m.Z;
                newMultiplicator.Z = m.Y;
            }
            else
            if ((Length == lw * my && Width == ww * mx && Height == hw * mz) ||
                (Length == lw * my && Width == hw * mx && Height == ww * mz) ||
                (Length == ww * my && Width == lw * mx && Height == hw * mz) ||
                (Length == ww * my && Width == hw * mx && Height == lw * mz) ||
                (Length == hw * my && Width == lw * mx && Height == ww * mz) ||
                (Length == hw * my && Width == ww * mx && Height == lw * mz))
            {
                newMultiplicator.X = m.Y;
                newMultiplicator.Y = m.X;
                newMultiplicator.Z = m.Z;
            }
            else
            if ((Length == lw * my && Width == ww * mz && Height == hw * mx) ||
                (Length == lw * my && Width == hw * mz && Height == ww * mx) ||
                (Length == ww * my && Width == lw * mz && Height == hw * mx) ||
                (Length == ww * my && Width == hw * mz && Height == lw * mx) ||
                (Length == hw * my && Width == lw * mz && Height == ww * mx) ||
                (Length == hw * my && Width == ww * mz && Height == lw * mx))
            {
                newMultiplicator.X = m.Y;
                newMultiplicator.Y = m.Z;
                newMultiplicator.Z = m.X;
            }
            else
            if ((Length == lw * mz && Width == ww * mx && Height == hw * my) ||
                (Length == lw * mz && Width == hw * mx && Height == ww * my) ||
                (Length == ww * mz && Width == lw * mx && Height == hw * my) ||
                (Length == ww * mz && Width == hw * mx && Height == lw * my) ||
                (Length == hw * mz && Width == lw * mx && Height == ww * my) ||
                (Length == hw * mz && Width == ww * mx && Height == lw * my))
            {
                newMultiplicator.X = m.Z;
                newMultiplicator.Y = m.X;
                newMultiplicator.Z = m.Y;
            }
            else
            if ((Length == lw * mz && Width == ww * my && Height == hw * mx) ||
                (Length == lw * mz && Width == hw * my && Height == ww * mx) ||
                (Length == ww * mz && Width == lw * my && Height == hw * mx) ||
                (Length == ww * mz && Width == hw * my && Height == lw * mx) ||
                (Length == hw * mz && Width == lw * my && Height == ww * mx) ||
                (Length == hw * mz && Width == ww * my && Height == lw * mx))
            {
                newMultiplicator.X = m.Z;
                newMultiplicator.Y = m.Y;
                newMultiplicator.Z = m.X;
            }

            // If no ordering matched, X, Y and Z are still 0, so the result's Count is 0.
            return newMultiplicator;
        }

        /// <summary>
        /// Mutable counts filled in by getMultiplicator; Count is computed on each read, so it
        /// always reflects the current X, Y and Z.
        /// </summary>
        internal class PacketMultiplicator : IPacketMultiplicator
        {
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public int Count { get => X * Y * Z; }
        }

        /// <summary>
        /// The copy wraps this object, so its pass-through properties read from this placed packet.
        /// With a container, both center and dimensions are converted before CornersChanged is
        /// called once on the copy; without one, only the center is assigned here.
        /// </summary>
        public override IPlacedBox GetBoxInAbsoluteCoordinates()
        {
            var result = new PlacedPacket(this);
            
            result.Center = Center;
            result.Id = Id;

            if (Container != null)
            {
                result.Center = Container.RelToAbsolute(Center);
                result.Dimensions = Container.RelToAbsolute(_dimensions);
                result.CornersChanged();
            }
            return result;
        }
        /// <summary>
        /// Same as the absolute copy, but it converts only one level up through RelToParent, and it
        /// assigns no center when there is no container.
        /// </summary>
        public IPlacedPacket GetPacketInParentCoordinates()
        {
            var result = new PlacedPacket(this);
            if (Container != null)
            {
                result.Center = Container.RelToParent(Center);
                result.Dimensions = Container.RelToParent(_dimensions);
                result.CornersChanged();
            }
            return result;
        }
        public IPlacedPacket ToAbsoluteCoordinates()
        {
            // The cast holds because the override above always returns a PlacedPacket.
            return (IPlacedPacket)this.GetBoxInAbsoluteCoordinates();
        }

        /// <summary>
        /// When KeepUpSide is set, Axis.Z is always reported as disabled, and X or Y only when
        /// onCant is true; without KeepUpSide, no axis is disabled.
        /// </summary>
        public bool isDisabledOrientation(Axis axis, bool onCant)
        {
            if (KeepUpSide)
            {
                if (((axis == Axis.X || axis == Axis.Y)) & onCant)
                    return true;
                if (axis == Axis.Z)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The double arguments are narrowed to float before they are stored.
        /// </summary>
        public void SetDimensions(double length, double width, double height)
        {
            Length = (float)length;
            Width = (float)width;
            Height = (float)height;
        }
    }
}
