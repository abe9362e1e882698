/*
 * Describes a box with a position inside a container: its center, eight settable corner points,
 * axis-aligned bounds and distances from a reference point, plus tests for containment and overlap
 * against other placed boxes.
 */
using System.Collections.Generic;

namespace ParcelFilling.ParcelInterfaces
{
    public interface IPlacedBox : IBox
    {
        IContainer MainContainer { get; }
        IContainer Container { get; }
        SpacePoint Center { get; }
        SpacePoint[] GetCorners();

        /// <summary>
        /// Declared in the same order as the Corner enum values 0 to 7, so that enum names these
        /// properties.
        /// </summary>
        SpacePoint LeftFrontBottom { get; set; }
        SpacePoint RightFrontBottom { get; set; }
        SpacePoint LeftRearBottom { get; set; }
        SpacePoint RightRearBottom { get; set; }
        SpacePoint LeftFrontTop { get; set; }
        SpacePoint RightFrontTop { get; set; }
        SpacePoint LeftRearTop { get; set; }
        SpacePoint RightRearTop { get; set; }

        /// <summary>
        /// Reference point used for the distance properties below.
        /// </summary>
        SpacePoint InitialPoint { get; set; }

        float MinDistanceFromInitialPoint { get; }

        float MaxDistanceFromInitialPoint { get; }

        float MinX { get; }
        float MinY { get; }
        float MinZ { get; }
        float MaxX { get; }
        float MaxY { get; }
        float MaxZ { get; }

        IPlacedBox InnerPlacedBox { get; }
        /// <summary>
        /// The PlacedPacket implementation returns a converted copy and keeps its own
        /// container-relative center and dimensions.
        /// </summary>
        IPlacedBox GetBoxInAbsoluteCoordinates();
        bool IsInPlacedBox(IPlacedBox container);
        bool IsOutOf(IPlacedBox box);

        /// <summary>
        /// Returns true on the first overlap and reports that box through overlapped.
        /// </summary>
        bool IntersectsWithAny(IEnumerable<IPlacedBox> boxes, out IPlacedBox overlapped);
    }
}
