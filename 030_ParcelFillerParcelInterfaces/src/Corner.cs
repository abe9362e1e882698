using System.Xml.Serialization;

namespace ParcelFiller.ParcelInterfaces
{
    /// <summary>
    /// Same order as the corner properties of IPlacedBox.
    /// </summary>
    public enum Corner
    {
        LeftFrontBottom,
        RightFrontBottom,
        LeftRearBottom,
        RightRearBottom,
        LeftFrontTop,
        RightFrontTop,
        LeftRearTop,
        RightRearTop
    }
}
