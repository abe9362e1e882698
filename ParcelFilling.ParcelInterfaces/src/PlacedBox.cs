using System;
using System.Collections.Generic;

namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// A box placed in a container. Center and corners are in the container's coordinates, whose
    /// origin is the container's centre: Left/Right are the low/high X, Rear/Front the low/high Y,
    /// Bottom/Top the low/high Z.
    /// </summary>
    public class PlacedBox : Box, IPlacedBox
    {
        /// <summary>
        /// Tolerance for touching faces, so float noise is not taken for an overlap.
        /// </summary>
        private const float TOLERANCE = 0.001f;

        private SpacePoint _center;
        private SpacePoint _min;
        private SpacePoint _max;
        /// <summary>
        /// The orientation Place starts from when it turns the box from scratch.
        /// </summary>
        private Dimensions _baseDimensions;

        /// <summary>
        /// A placed box given as the source passes on its position and container.
        /// </summary>
        public PlacedBox(IBox box)
            : base(box.Length, box.Width, box.Height, box.KeepUpSide)
        {
            _baseDimensions = _dimensions;
            if (box is IPlacedBox placed)
            {
                _center = placed.Center;
                Container = placed.Container;
            }
            CornersChanged();
        }

        public IContainer Container { get; private set; }

        public IContainer MainContainer
        {
            get
            {
                IContainer container = Container;
                while (container != null && container.ParentContainer != null)
                    container = container.ParentContainer;
                return container;
            }
        }

        public override Dimensions Dimensions
        {
            get { return _dimensions; }
            set
            {
                _dimensions = value;
                CornersChanged();
            }
        }

        public SpacePoint Center
        {
            get { return _center; }
            set
            {
                _center = value;
                CornersChanged();
            }
        }

        public IPlacedBox InnerPlacedBox { get { return _innerBox as IPlacedBox ?? this; } }

        public SpacePoint InitialPoint { get; set; }

        public Corner InitialCornerOfContainer { get; set; }

        /// <summary>
        /// Distance from InitialPoint to the nearest point of the box (0 when it lies inside).
        /// </summary>
        public float MinDistanceFromInitialPoint
        {
            get
            {
                SpacePoint p = InitialPoint;
                float dx = Math.Max(0, Math.Max(_min.X - p.X, p.X - _max.X));
                float dy = Math.Max(0, Math.Max(_min.Y - p.Y, p.Y - _max.Y));
                float dz = Math.Max(0, Math.Max(_min.Z - p.Z, p.Z - _max.Z));
                return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            }
        }

        /// <summary>
        /// Distance from InitialPoint to the farthest corner of the box.
        /// </summary>
        public float MaxDistanceFromInitialPoint
        {
            get
            {
                SpacePoint p = InitialPoint;
                float dx = Math.Max(Math.Abs(p.X - _min.X), Math.Abs(p.X - _max.X));
                float dy = Math.Max(Math.Abs(p.Y - _min.Y), Math.Abs(p.Y - _max.Y));
                float dz = Math.Max(Math.Abs(p.Z - _min.Z), Math.Abs(p.Z - _max.Z));
                return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            }
        }

        public float MinX { get { return _min.X; } }
        public float MinY { get { return _min.Y; } }
        public float MinZ { get { return _min.Z; } }
        public float MaxX { get { return _max.X; } }
        public float MaxY { get { return _max.Y; } }
        public float MaxZ { get { return _max.Z; } }

        /// <summary>
        /// Setting a corner moves the box so that the corner lies at the given point.
        /// </summary>
        public SpacePoint LeftFrontBottom { get { return getCornerPoint(Corner.LeftFrontBottom); } set { moveCorner(Corner.LeftFrontBottom, value); } }
        public SpacePoint RightFrontBottom { get { return getCornerPoint(Corner.RightFrontBottom); } set { moveCorner(Corner.RightFrontBottom, value); } }
        public SpacePoint LeftRearBottom { get { return getCornerPoint(Corner.LeftRearBottom); } set { moveCorner(Corner.LeftRearBottom, value); } }
        public SpacePoint RightRearBottom { get { return getCornerPoint(Corner.RightRearBottom); } set { moveCorner(Corner.RightRearBottom, value); } }
        public SpacePoint LeftFrontTop { get { return getCornerPoint(Corner.LeftFrontTop); } set { moveCorner(Corner.LeftFrontTop, value); } }
        public SpacePoint RightFrontTop { get { return getCornerPoint(Corner.RightFrontTop); } set { moveCorner(Corner.RightFrontTop, value); } }
        public SpacePoint LeftRearTop { get { return getCornerPoint(Corner.LeftRearTop); } set { moveCorner(Corner.LeftRearTop, value); } }
        public SpacePoint RightRearTop { get { return getCornerPoint(Corner.RightRearTop); } set { moveCorner(Corner.RightRearTop, value); } }

        /// <summary>
        /// The corners in the order of the Corner enum.
        /// </summary>
        public SpacePoint[] GetCorners()
        {
            SpacePoint[] corners = new SpacePoint[8];
            for (int i = 0; i < 8; i++)
                corners[i] = getCornerPoint((Corner)i);
            return corners;
        }

        protected SpacePoint getCornerPoint(Corner corner)
        {
            return getCorner(_center, _dimensions, corner);
        }

        /// <summary>
        /// The Corner values are bit flags: 1 = right, 2 = rear, 4 = top.
        /// </summary>
        private static SpacePoint getCorner(SpacePoint center, Dimensions dimensions, Corner corner)
        {
            int c = (int)corner;
            return new SpacePoint(
                center.X + ((c & 1) != 0 ? dimensions.Length_2 : -dimensions.Length_2),
                center.Y + ((c & 2) != 0 ? -dimensions.Width_2 : dimensions.Width_2),
                center.Z + ((c & 4) != 0 ? dimensions.Height_2 : -dimensions.Height_2));
        }

        protected static SpacePoint getLeftFrontBottom(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.LeftFrontBottom); }
        protected static SpacePoint getRightFrontBottom(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.RightFrontBottom); }
        protected static SpacePoint getLeftRearBottom(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.LeftRearBottom); }
        protected static SpacePoint getRightRearBottom(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.RightRearBottom); }
        protected static SpacePoint getLeftFrontTop(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.LeftFrontTop); }
        protected static SpacePoint getRightFrontTop(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.RightFrontTop); }
        protected static SpacePoint getLeftRearTop(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.LeftRearTop); }
        protected static SpacePoint getRightRearTop(SpacePoint center, Dimensions dimensions) { return getCorner(center, dimensions, Corner.RightRearTop); }

        /// <summary>
        /// The vector from b to a.
        /// </summary>
        protected static SpacePoint getDiff(SpacePoint a, SpacePoint b)
        {
            return new SpacePoint(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        private void moveCorner(Corner corner, SpacePoint point)
        {
            Move(getDiff(point, getCornerPoint(corner)));
        }

        public virtual void Move(SpacePoint vector)
        {
            Center = new SpacePoint(_center.X + vector.X, _center.Y + vector.Y, _center.Z + vector.Z);
        }

        public void MoveY(float dy)
        {
            Move(new SpacePoint(0, dy, 0));
        }

        public void MoveZ(float dz)
        {
            Move(new SpacePoint(0, 0, dz));
        }

        /// <summary>
        /// Orders the sizes descending; this also becomes the orientation Place starts from.
        /// </summary>
        public void SortSizes()
        {
            _baseDimensions = new Dimensions(_dimensions);
            _baseDimensions.Sort();
            Dimensions = _baseDimensions;
        }

        /// <summary>
        /// Recomputes the extents after the center or the sizes have changed.
        /// </summary>
        protected void CornersChanged()
        {
            _min = getLeftRearBottom(_center, _dimensions);
            _max = getRightFrontTop(_center, _dimensions);
        }

        public void Place(Axis axis, Corner corner, SpacePoint point, bool onCant, IContainer container)
        {
            Place(axis, corner, point, onCant, true, container);
        }

        /// <summary>
        /// Turns the box so that its Length lies along axis (onCant swaps the other two sizes) and
        /// puts the given corner at point, in container's coordinates. With fromBaseOrientation
        /// the turn starts from the base orientation; without it from the current one, so
        /// Axis.X without onCant keeps the orientation and only moves the box.
        /// </summary>
        public void Place(Axis axis, Corner corner, SpacePoint point, bool onCant, bool fromBaseOrientation, IContainer container)
        {
            if (fromBaseOrientation)
                Dimensions = _baseDimensions;
            switch (axis)
            {
                case Axis.X:
                    if (onCant)
                        RotateX();
                    break;
                case Axis.Y:
                    RotateZ();
                    if (onCant)
                        RotateY();
                    break;
                case Axis.Z:
                    RotateY();
                    if (onCant)
                        RotateZ();
                    break;
            }
            Container = container;
            SpacePoint cornerFromCenter = getCorner(new SpacePoint(0, 0, 0), _dimensions, corner);
            Center = getDiff(point, cornerFromCenter);
        }

        public bool IsInPlacedBox(IPlacedBox container)
        {
            return MinX >= container.MinX - TOLERANCE && MaxX <= container.MaxX + TOLERANCE
                && MinY >= container.MinY - TOLERANCE && MaxY <= container.MaxY + TOLERANCE
                && MinZ >= container.MinZ - TOLERANCE && MaxZ <= container.MaxZ + TOLERANCE;
        }

        public bool IsOutOf(IPlacedBox box)
        {
            return !IsInPlacedBox(box);
        }

        /// <summary>
        /// Boxes that only touch do not intersect.
        /// </summary>
        public bool IntersectsWith(IPlacedBox box)
        {
            return MinX < box.MaxX - TOLERANCE && MaxX > box.MinX + TOLERANCE
                && MinY < box.MaxY - TOLERANCE && MaxY > box.MinY + TOLERANCE
                && MinZ < box.MaxZ - TOLERANCE && MaxZ > box.MinZ + TOLERANCE;
        }

        public bool IntersectsWithAny(IEnumerable<IPlacedBox> boxes)
        {
            return IntersectsWithAny(boxes, out IPlacedBox overlapped);
        }

        /// <summary>
        /// The box itself, if it is in the list, is skipped.
        /// </summary>
        public bool IntersectsWithAny(IEnumerable<IPlacedBox> boxes, out IPlacedBox overlapped)
        {
            foreach (IPlacedBox box in boxes)
            {
                if (box != this && IntersectsWith(box))
                {
                    overlapped = box;
                    return true;
                }
            }
            overlapped = null;
            return false;
        }

        /// <summary>
        /// A copy with the center and sizes converted through all container levels.
        /// </summary>
        public virtual IPlacedBox GetBoxInAbsoluteCoordinates()
        {
            PlacedBox result = new PlacedBox(this);
            if (Container != null)
            {
                result.Center = Container.RelToAbsolute(Center);
                result.Dimensions = Container.RelToAbsolute(_dimensions);
            }
            return result;
        }
    }
}
