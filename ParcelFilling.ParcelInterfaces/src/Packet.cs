/*
 * Packet passes the packing dimensions and the keep-up-side rule to Box and sets its own name and
 * weight once, in the constructor. The catalogue number, description, fragility, ids and
 * multiplicator can be set afterwards. Count and CountInPacking start at 1.
 */
namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// A packet to be packed: a box with a name and a weight.
    /// </summary>
    public class Packet : Box, IPacket
    {
        public Packet(string name, float length, float width, float height, double weight, bool keepUpSide)
            : base(length, width, height, keepUpSide)
        {
            Name = name;
            Weight = weight;
        }

        public string Name { get; }
        public double Weight { get; }
        public int IDItem { get; set; }
        public string CatalogueNumber { get; set; }
        public string Description { get; set; }
        public double Count { get; } = 1;
        public int PackedCount { get; }
        public bool Fragile { get; set; }
        public bool IsAllPacking { get; }
        public double CountInPacking { get; } = 1;
        public int Id { get; set; }
        public IPacket OriginalPacket { get; }
        public IPacketMultiplicator Multiplicator { get; set; }
    }
}
