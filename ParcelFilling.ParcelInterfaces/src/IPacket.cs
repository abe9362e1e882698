/*
 * Describes a weighted item with catalogue data, counts, a fragile flag, a link to an original
 * packet and a multiplicator giving how many items lie along each axis.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public interface IPacket : IBoxWithWeight
    {
        /// <summary>
        /// ID in Items table
        /// </summary>
        int IDItem { get; set; }
        string Name { get; }
        string CatalogueNumber { get; set; }
        string Description { get; set; }
        double Count { get; }
        int PackedCount { get; }
        bool Fragile { get; set; }

        bool IsAllPacking { get; }

        double CountInPacking { get; }

        int Id { get; set; }

        IPacket OriginalPacket { get; }

        IPacketMultiplicator Multiplicator { get; }
    }

    /// <summary>
    /// In PlacedPacket's implementation Count is X × Y × Z.
    /// </summary>
    public interface IPacketMultiplicator
    {
        int X { get; }
        int Y { get; }
        int Z { get; }
        int Count { get; }
    }
}
