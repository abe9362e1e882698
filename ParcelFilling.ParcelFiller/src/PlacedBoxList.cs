/*
 * Keeps placed boxes that, once sorted with SortByMaxDistance, stay in ascending distance from a
 * shared initial point as boxes are added. Add stamps each new box with that point and finds its
 * slot by linear scan for lists under ten items, or by binary search otherwise, falling back to
 * the scan if the search does not settle.
 */
using ParcelFilling.ParcelInterfaces;
using System;
using System.Collections.Generic;

namespace ParcelFilling.ParcelFiller
{
    internal class PlacedBoxList : List<IPlacedBox>
    {
        /// <summary>
        /// Set by SortByMaxDistance on every box present and copied onto each box Add later
        /// inserts.
        /// </summary>
        public SpacePoint InitialPoint { get; private set; }
        public bool SortedByMaxDistance { get; private set; }
        public bool SortedByMinDistance { get; private set; }

        public PlacedBoxList(IEnumerable<IPlacedBox> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Hides List.Add instead of overriding it, so calls through a List or IList reference
        /// append without ordering.
        /// </summary>
        public new void Add(IPlacedBox box)
        {
            // Until a sort flag is set, boxes are appended in arrival order with their
            // InitialPoint untouched.
            if (SortedByMaxDistance || SortedByMinDistance)
            {
                box.InitialPoint = InitialPoint;
                int newPosition = 0;
                if (SortedByMaxDistance)
                    newPosition = FindNewPositionByMaxDistance(box.MaxDistanceFromInitialPoint);
                else
                    newPosition = FindNewPositionByMinDistance(box.MinDistanceFromInitialPoint);

                if (newPosition >= Count)
                    base.Add(box);
                else
                    Insert(newPosition, box);
            }
            else
                base.Add(box);
        }

        /// <summary>
        /// Asume that list is sorted by increasing distance and find first element with greater or equal one then supplied
        /// </summary>
        private int FindNewPositionByMinScan(float distance)
        {
            // Finds the first box at or beyond the distance, so a new box lands before equal ones;
            // distances 1, 3, 5 with 3 give index 1.
            int idx = FindIndex(item => item.MinDistanceFromInitialPoint >= distance);
            if (idx == -1)
            {
                // Callers reject an empty list first, since this[0] would throw; when no box is at
                // or beyond the distance the result is Count.
                if (distance < this[0].MinDistanceFromInitialPoint)
                    return 0;
                return Count;
            }
            return idx;
        }
        /// <summary>
        /// Asume that list is sorted by increasing distance and find first element with greater or equal one then supplied
        /// </summary>
        private int FindNewPositionByMaxScan(float distance)
        {
            int idx = FindIndex(item => item.MaxDistanceFromInitialPoint >= distance);
            if (idx == -1)
            {
                if (distance < this[0].MaxDistanceFromInitialPoint)
                    return 0;
                return Count;
            }
            return idx;
        }

        private int FindNewPositionByMinDistance(float distance)
        {
            if (Count == 0)
                return 0;
            if (Count < 10) // For big list (more the 10) binary searching is more effective
            {
                return FindNewPositionByMinScan(distance);
            }

            // Once moved, left holds a box below the distance and right one at or above it; the
            // last index is tested separately below.
            int left = 0;
            int right = Count - 1;
            int size = Count;
            int steps = 0;
            while (steps < size)
            {
                int m = (right + left) / 2;

                IPlacedBox item = this[m];

                // right may still be the untouched last index, so the last value is checked
                // directly; ten boxes at 0..9 with 9.5 reach left 8 here and return 10.
                if (left == Count - 2)
                {
                    if ((distance) > this[Count - 1].MinDistanceFromInitialPoint)
                        return Count;
                }

                // left and right are adjacent, so the slot is left or the one after; distances
                // 0..9 with 3 give m 4, 2, 3, then 3 > 2 returns 3.
                if (m == left)
                {
                    if (distance <= item.MinDistanceFromInitialPoint)
                        return m;
                    return m + 1;
                }

                steps++;
                if (item.MinDistanceFromInitialPoint < distance)
                {
                    left = m;
                }
                else
                {
                    right = m;
                }
            }
            // Reached only after size steps without settling.
            return FindNewPositionByMinScan(distance);
        }

        /// <summary>
        /// Mirrors the Min search but compares MaxDistanceFromInitialPoint.
        /// </summary>
        private int FindNewPositionByMaxDistance(float distance)
        {
            if (Count == 0)
                return 0;

            if (Count < 10) // For big list (more the 10) binary searching is more effective
            {
                return FindNewPositionByMaxScan(distance);
            }

            int left = 0;
            int right = Count - 1;
            int size = Count;
            int steps = 0;
            while (steps < size)
            {
                int m = (right + left) / 2;

                IPlacedBox item = this[m];

                if (left == Count - 2)
                {
                    if ((distance) > this[Count - 1].MaxDistanceFromInitialPoint)
                        return Count;
                }

                if (m == left)
                {
                    if (distance <= item.MaxDistanceFromInitialPoint)
                        return m;
                    return m + 1;
                }

                steps++;
                if (item.MaxDistanceFromInitialPoint < distance)
                {
                    left = m;
                }
                else
                {
                    right = m;
                }
            }
            return FindNewPositionByMaxScan(distance);
        }

        public void SortByMaxDistance(SpacePoint initPoint)
        {
            InitialPoint = initPoint;
            foreach (IPlacedBox item in this)
                item.InitialPoint = initPoint;
            // Every box gets initPoint before the ascending sort; List.Sort is unstable, so equal
            // distances may swap.
            Sort((item1, item2) => item1.MaxDistanceFromInitialPoint.CompareTo(item2.MaxDistanceFromInitialPoint));
            SortedByMaxDistance = true;
        }
    }
}
