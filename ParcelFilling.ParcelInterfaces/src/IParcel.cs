/*
 * Extends a container with a read-only name and a settable corner container.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public interface IParcel : IContainer
    {
        string Name { get; }
        IContainer CornerContainer { get; set; }
    }
}
