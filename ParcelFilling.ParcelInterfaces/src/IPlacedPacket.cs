/*
 * A placed packet that can be copied into parent or absolute coordinates.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public interface IPlacedPacket : IPlacedBox, IPacket
    {
        IPlacedPacket GetPacketInParentCoordinates();
        IPlacedPacket ToAbsoluteCoordinates();
    }
}
