using System.Xml.Serialization;

namespace ParcelFilling.ParcelInterfaces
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
        RightRearTop,

        // Names used by the parcel's corner filling (Parcel.getCorner and its point stepping).
        RearRight = RightRearTop,
        RearLeft = LeftRearTop,
        FrontRightBottom = RightFrontTop,
        FrontLeftBottom = LeftFrontTop,
        // The start corner of FillFromCorner: its new points grow by +gap and the used extents
        // are measured from the low sides, which holds only for this corner.
        TopRightBottom = LeftRearBottom
    }
}
