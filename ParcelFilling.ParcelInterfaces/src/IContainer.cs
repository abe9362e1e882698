/*
 * Describes a container that nests other containers and holds placed packets, reports how full it
 * is, and converts points and dimensions from its own frame into its parent's frame or into
 * absolute coordinates.
 */
using System.Collections.Generic;

namespace ParcelFilling.ParcelInterfaces
{
    public interface IContainer : IPlacedBox, IBox
    {
        IContainer ParentContainer { get; }

        List<IContainer> Containers { get; }

        List<IPlacedPacket> Packets { get; }

        List<IPlacedPacket> AllPackets { get; }

        IContainer TopContainer { get; }
        IContainer BackContainer { get; }
        IContainer SideContainer { get; }

        string Name { get; set; }

        /// <summary>
        /// Заполнено.
        /// </summary>
        float FilledVolume { get; }

        /// <summary>
        /// Процент заполнения.
        /// </summary>
        double FilledVolumePercentage { get; }

        /// <summary>
        /// Контейнер пуст.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Контейнер закрыт.
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// Points and dimensions each have a parent and an absolute conversion; PlacedPacket uses
        /// both to build copies of a packet placed inside this container.
        /// </summary>
        SpacePoint RelToParent(SpacePoint point);

        SpacePoint RelToAbsolute(SpacePoint point);

        SpacePoint RelToAbsolute(SpacePoint point, bool isRelative);

        Dimensions RelToParent(Dimensions dimensions);

        Dimensions RelToAbsolute(Dimensions dimensions);

        bool IsFinished { get; }

        int NestingDepth { get; }

        List<IPlacedBox> GetAllPacketsInAbsCoordinates();

        List<IPlacedPacket> AllPacketsInContainerCoordinates { get; }
    }
}
