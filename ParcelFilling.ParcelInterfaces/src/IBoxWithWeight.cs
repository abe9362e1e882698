/*
 * Adds a weight to the basic box contract.
 */
namespace ParcelFilling.ParcelInterfaces
{
    public interface IBoxWithWeight : IBox
    {
        double Weight { get; }
    }
}
