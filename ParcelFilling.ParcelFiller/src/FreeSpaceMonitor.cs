using System;
using System.Collections.Generic;
using ParcelFilling.ParcelInterfaces;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// This object tracks free space in the parcel to speed up searching new free spaces for boxes
    /// </summary>
    public class FreeSpaceMonitor
    {
        // Size of the block should be divisor of 125 (1,5,25,125)
        private const int BLOCKSIZE = 5;
 
        /// <summary>
        /// Grid of unit cells indexed from the parcel's left-front-bottom corner. Each dimension is
        /// rounded up and given one extra slot, so a 10.2 long parcel gets indices 0..11.
        /// </summary>
        private bool[,,] _usedSpace; // True - used, False - not
        /// <summary>
        /// Coarse index over _usedSpace. Each block covers BLOCKSIZE cells per axis, so 10 cells
        /// with BLOCKSIZE 5 give block indices 0..2. Only allocated when blocks are used.
        /// </summary>
        private SpaceBlock[,,] _Blocks;
        private IParcel _parcel;
        private int _maxX, _maxY, _maxZ, _maxBlockX, _maxBlockY, _maxBlockZ;

        private bool _useBlocks = false;
        private bool _blockUsageNeeded = false;
        /// <summary>
        /// Lets the line and plane checks test every other cell in a checkerboard pattern. A used
        /// area smaller than two cells can then be missed.
        /// </summary>
        private bool _skippingPointsAllowed = true;

        /// <summary>
        /// Creates the monitor of free space for the specified parcel
        /// </summary>
        /// <param name="parcel">Parcel prepared for filling</param>
        /// <param name="useBlocks">Whether to use optimalized methods internally</param>
        /// <param name="usageOfBlocks">whether to mark used space inside blocks, this adds small amount of processing time, but gives decent optimalizations of checks of whether block is free</param>
        public FreeSpaceMonitor(IParcel parcel, bool useBlocks, bool usageOfBlocks)
        {
            _useBlocks = useBlocks;
            _blockUsageNeeded = usageOfBlocks;
            _parcel = parcel;
            _maxX = (int)Math.Ceiling(parcel.Length);
            _maxY = (int)Math.Ceiling(parcel.Width);
            _maxZ = (int)Math.Ceiling(parcel.Height); 
            _usedSpace = new bool[_maxX+1, _maxY+1, _maxZ+1];
            // The block count per axis is rounded up, so a partial block at the far edge still
            // gets an entry; 12 cells / 5 gives 3 blocks.
            _maxBlockX = (int)Math.Ceiling((double)_maxX / BLOCKSIZE);
            _maxBlockY = (int)Math.Ceiling((double)_maxY / BLOCKSIZE);
            _maxBlockZ = (int)Math.Ceiling((double)_maxZ / BLOCKSIZE);
            if (_useBlocks)
            {
                // Every block is created up front, so later lookups never meet a null block.
                _Blocks = new SpaceBlock[_maxBlockX+1, _maxBlockY+1, _maxBlockZ+1];
                for (int x = 0; x <= _maxBlockX; x++)
                    for (int y = 0; y <= _maxBlockY; y++)
                        for (int z = 0; z <= _maxBlockZ; z++)
                            _Blocks[x, y, z] = new SpaceBlock();
            }
        }

        /// <summary>
        /// Returns parcel space position in box coordinates
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getX(SpacePoint point)
        {
            // Floor maps a coordinate to the cell it starts in; 3.7 relative to the parcel origin
            // gives cell 3.
            return (int)Math.Floor(point.X - _parcel.LeftFrontBottom.X);
        }

        /// <summary>
        /// Returns parcel space position in box coordinates (for "end" positions - if point is to the left, the returned X is one position to left)
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getMaxX(SpacePoint point)
        {
            // Used for end coordinates. A box ending exactly on 4.0 occupies cells up to 3, so an
            // integer end is moved one cell back. A box ending at 4.5 still occupies cell 4.
            int index = (int)Math.Floor(point.X - _parcel.LeftFrontBottom.X);
            // Treats anything within 0.001 of an integer as an integer, so float noise such as
            // 3.9999 or 4.0001 counts as ending on a cell boundary.
            float diff = (float)Math.Abs(Math.Floor(point.X - _parcel.LeftFrontBottom.X) - (point.X - _parcel.LeftFrontBottom.X));
            if (diff < 0.001f)  // if X is integer - we are in left position and index must be one place to left
                index--;
            return index;
        }

        /// <summary>
        /// Returns parcel space position in box coordinates
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getY(SpacePoint point)
        {
            // Y is measured from LeftRearBottom, while X is measured from LeftFrontBottom; the two
            // reference corners must agree on Y for this to line up.
            return (int)Math.Floor(point.Y - _parcel.LeftRearBottom.Y);
        }

        /// <summary>
        /// Returns parcel space position in box coordinates (for "end" positions - if point is to the left, the returned Y is one position to left)
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getMaxY(SpacePoint point)
        {
            int index = (int)Math.Floor(point.Y - _parcel.LeftRearBottom.Y);
            float diff = (float)Math.Abs(Math.Floor(point.Y - _parcel.LeftRearBottom.Y) - (point.Y - _parcel.LeftRearBottom.Y));
            if (diff < 0.001f)  // if Y is integer - we are in left position and index must be one place to left
                index--;
            return index;
        }

        /// <summary>
        /// Returns parcel space position in box coordinates
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getZ(SpacePoint point)
        {
            // Z is also taken from LeftRearBottom, which sits on the same bottom plane as
            // LeftFrontBottom.
            return (int)Math.Floor(point.Z - _parcel.LeftRearBottom.Z);
        }

        /// <summary>
        /// Returns parcel space position in box coordinates (for "end" positions - if point is to the left, the returned Z is one position to left)
        /// </summary>
        /// <param name="point">Coordinates of point in box</param>
        /// <returns></returns>
        private int getMaxZ(SpacePoint point)
        {
            int index = (int)Math.Floor(point.Z - _parcel.LeftRearBottom.Z);
            float diff = (float)Math.Abs(Math.Floor(point.Z - _parcel.LeftRearBottom.Z) - (point.Z - _parcel.LeftRearBottom.Z));
            if (diff < 0.001f)  // if Z is integer - we are in left position and index must be one place to left
                index--;
            return index;
        }

        /// <summary>
        /// index to block index
        /// </summary>
        private int getBlockIndex(int index)
        {
            // Floor is used rather than integer division, so a negative cell index maps to a
            // negative block (-1 → -1) instead of 0.
            return (int)Math.Floor((double)index / BLOCKSIZE);
        }

        /// <summary>
        /// Mark unused space in parcel
        /// </summary>
        public void MarkUsedSpace(List<IPlacedBox> boxes, bool onlySurface, bool inAbsCoordinates)
        {
            // A box in parcel-relative coordinates is first converted to absolute coordinates,
            // because the grid is measured from the parcel's absolute corner.
            foreach (IPlacedBox box in boxes)
            {
                if (!inAbsCoordinates)
                {
                    IPlacedBox absBox=box.GetBoxInAbsoluteCoordinates();
                    MarkUsedSpace(absBox,onlySurface);
                }
                else MarkUsedSpace(box,onlySurface);
            }
        }

        /// <summary>
        /// Mark unused space in parcel
        /// </summary>
        public void MarkUsedSpace(IPlacedBox box, bool onlySurface)
        {
            if (!onlySurface)
                MarkUsedSpaceFull(box);
            else
                MarkUsedSpaceSurface(box);
        }

        /// <summary>
        /// Marks every cell of the box as used. Indices are clamped into the grid, so a box
        /// reaching past the parcel only marks the part inside it.
        /// </summary>
        private void MarkUsedSpaceFull(IPlacedBox box)
        {
            int minX = checkMin(getX(box.LeftFrontBottom), 0);
            int maxX = checkMax(getMaxX(box.RightFrontBottom), _maxX);
            int minY = checkMin(getY(box.LeftRearBottom), 0);
            // The Y end is read from the front corner and the start from the rear corner, so the
            // front side is treated as the larger Y.
            int maxY = checkMax(getMaxY(box.LeftFrontBottom), _maxY);
            int minZ = checkMin(getZ(box.LeftFrontBottom), 0);
            int maxZ = checkMax(getMaxZ(box.LeftFrontTop), _maxZ);

            if (_useBlocks)
            {

                int minBlockX = getBlockIndex(minX);
                // Only the upper block index is clamped. The lower one comes from a cell index
                // that has already been clamped to 0 or more.
                int maxBlockX = checkMax(getBlockIndex(maxX), _maxBlockX);
                int minBlockY = getBlockIndex(minY);
                int maxBlockY = checkMax(getBlockIndex(maxY), _maxBlockY);
                int minBlockZ = getBlockIndex(minZ);
                int maxBlockZ = checkMax(getBlockIndex(maxZ), _maxBlockZ);

                for (int blockX = minBlockX; blockX <= maxBlockX; blockX++)
                {
                    // The cell range inside one block is intersected with the box range, so edge
                    // blocks only mark the part of the box they contain.
                    int blockMinX = checkMin(blockX * BLOCKSIZE, minX);
                    int blockMaxX = checkMax((blockX + 1) * BLOCKSIZE - 1, maxX);
                    for (int blockY = minBlockY; blockY <= maxBlockY; blockY++)
                    {
                        int blockMinY = checkMin(blockY * BLOCKSIZE, minY);
                        int blockMaxY = checkMax((blockY + 1) * BLOCKSIZE - 1, maxY);
                        for (int blockZ = minBlockZ; blockZ <= maxBlockZ; blockZ++)
                        {
                            SpaceBlock block = _Blocks[blockX, blockY, blockZ];
                            if (!block.IsUsed)
                                block.IsUsed = true;
                            int blockMinZ = checkMin(blockZ * BLOCKSIZE, minZ);
                            int blockMaxZ = checkMax((blockZ + 1) * BLOCKSIZE - 1, maxZ);
                            for (int x = blockMinX; x <= blockMaxX; x++)
                                for (int y = blockMinY; y <= blockMaxY; y++)
                                    for (int z = blockMinZ; z <= blockMaxZ; z++)
                                    {
                                        // The count grows only when a cell becomes used, so
                                        // overlapping boxes do not count the same cell twice.
                                        if (_blockUsageNeeded && !_usedSpace[x, y, z])
                                            block.IncUsed();
                                        _usedSpace[x, y, z] = true;
                                    }
                        }
                    }
                }
            }
            else
            {
                for (int x = minX; x <= maxX; x++)
                    for (int y = minY; y <= maxY; y++)
                        for (int z = minZ; z <= maxZ; z++)
                        {
                            if (!_usedSpace[x, y, z])
                                _usedSpace[x, y, z] = true;
                        }
            }
        }


        /// <summary>
        /// Marks only the box shell: 12 edges plus 6 faces with their edges trimmed. This is enough
        /// for the corner and side checks of later boxes, but full-interior scans see the inside as
        /// free.
        /// </summary>
        private void MarkUsedSpaceSurface(IPlacedBox box)
        {
            int minX = checkMin(getX(box.LeftFrontBottom), 0);
            int maxX = checkMax(getMaxX(box.RightFrontBottom), _maxX);
            int minY = checkMin(getY(box.LeftRearBottom), 0);
            int maxY = checkMax(getMaxY(box.LeftFrontBottom), _maxY);
            int minZ = checkMin(getZ(box.LeftFrontBottom), 0);
            int maxZ = checkMax(getMaxZ(box.LeftFrontTop), _maxZ);

            // Blocks are flagged as used but never counted here, so a shell-only box never makes a
            // block report IsFull.
            if (_useBlocks) // mark blocks as used
            {
                int minBlockX = getBlockIndex(minX);
                int maxBlockX = checkMax(getBlockIndex(maxX), _maxBlockX);
                int minBlockY = getBlockIndex(minY);
                int maxBlockY = checkMax(getBlockIndex(maxY), _maxBlockY);
                int minBlockZ = getBlockIndex(minZ);
                int maxBlockZ = checkMax(getBlockIndex(maxZ), _maxBlockZ);

                for (int blockX = minBlockX; blockX <= maxBlockX; blockX++)
                {
                    for (int blockY = minBlockY; blockY <= maxBlockY; blockY++)
                    {
                        for (int blockZ = minBlockZ; blockZ <= maxBlockZ; blockZ++)
                        {
                            SpaceBlock block = _Blocks[blockX, blockY, blockZ];
                            if (!block.IsUsed)
                                block.IsUsed = true;
                        }
                    }
                }
            }

            // For lines X
            MarkUsedLineX(minX, maxX, minY, minZ);
            MarkUsedLineX(minX, maxX, maxY, minZ);
            MarkUsedLineX(minX, maxX, minY, maxZ);
            MarkUsedLineX(minX, maxX, maxY, maxZ);
            MarkUsedLineY(minX, minY, maxY, minZ);
            MarkUsedLineY(maxX, minY, maxY, minZ);
            MarkUsedLineY(minX, minY, maxY, maxZ);
            MarkUsedLineY(maxX, minY, maxY, maxZ);
            MarkUsedLineZ(minX, minY, minZ, maxZ);
            MarkUsedLineZ(maxX, minY, minZ, maxZ);
            MarkUsedLineZ(minX, maxY, minZ, maxZ);
            MarkUsedLineZ(maxX, maxY, minZ, maxZ);

            // Face ranges are shrunk by one on each side because the edge lines above already
            // cover those cells. If max is below min + 2, the range is empty and the loop does
            // nothing.
            MarkUsedPlaneX(minX, minY + 1, maxY - 1, minZ + 1, maxZ - 1);
            MarkUsedPlaneX(maxX, minY + 1, maxY - 1, minZ + 1, maxZ - 1);
            MarkUsedPlaneY(minX + 1, maxX - 1, minY, minZ + 1, maxZ - 1);
            MarkUsedPlaneY(minX + 1, maxX - 1, maxY, minZ + 1, maxZ - 1);
            MarkUsedPlaneZ(minX + 1, maxX - 1, minY + 1, maxY - 1, minZ);
            MarkUsedPlaneZ(minX + 1, maxX - 1, minY + 1, maxY - 1, maxZ);
        }

        private void MarkUsedLineX(int minX, int maxX, int y, int z)
        {
            for (int i = minX; i <= maxX; i++)
                _usedSpace[i, y, z] = true;
        }

        private void MarkUsedLineY(int x, int minY, int maxY, int z)
        {
            for (int i = minY; i <= maxY; i++)
                _usedSpace[x, i, z] = true;
        }

        private void MarkUsedLineZ(int x, int y, int minZ, int maxZ)
        {
            for (int i = minZ; i <= maxZ; i++)
                _usedSpace[x, y, i] = true;
        }

        private void MarkUsedPlaneX(int x, int minY, int maxY, int minZ, int maxZ)
        {
            for (int y = minY; y <= maxY; y++)
                for (int z = minZ; z <= maxZ; z++)
                    _usedSpace[x, y, z] = true;
        }

        private void MarkUsedPlaneY(int minX, int maxX, int y, int minZ, int maxZ)
        {
            for (int x = minX; x <= maxX; x++)
                for (int z = minZ; z <= maxZ; z++)
                    _usedSpace[x, y, z] = true;
        }

        private void MarkUsedPlaneZ(int minX, int maxX, int minY, int maxY, int z)
        {
            for (int x = minX; x <= maxX; x++)
                for (int y = minY; y <= maxY; y++)
                    _usedSpace[x, y, z] = true;
        }

        /// <summary>
        /// Checks if the free space monitor knows, that point is free (on otherwise a new space to place box should be created)
        /// </summary>
        /// <param name="point"></param>
        /// <returns>True if point is free, false if point is not free or is out of parcel dimensions</returns>
        public bool IsFreePoint(SpacePoint point)
        {
            // Only the upper bound is tested. A point below the parcel origin gives a negative
            // index and the array access throws.
            int x = getX(point);
            int y = getY(point);
            int z = getZ(point);

            // Uses >= against _maxX although the grid has _maxX + 1 slots, so the last slot counts
            // as outside the parcel.
            if(x>=_maxX || y>=_maxY || z >=_maxZ)
                return false;

            return !_usedSpace[x,y,z]; 
        }

        /// <summary>
        /// Checks if the free space monitor knows, that point is free (on otherwise a new space to place box should be created)
        /// </summary>
        /// <returns>True if point is free, false if point is not free or is out of parcel dimensions</returns>
        private bool IsFree(int x, int y, int z)
        {
            if(x>=_maxX || y>=_maxY || z >=_maxZ)
                return false;

            return !_usedSpace[x,y,z]; 
        }


        /// <summary>
        /// Checks whether the specified box is unused in parcel and can be placed there. This method uses information about
        /// </summary>
        /// <param name="box"></param>
        /// <param name="onlySides">Checks only box sides (usually faster before current implementation, use this only if should be faster or if parcel is not filled very well yet)</param>
        /// <returns>True if can be placed, false if there is a used space inside</returns>
        public bool CanBePlaced(IPlacedBox box, bool onlySides)
        {
            // Both paths give the same answer only if blocks were flagged by every mark. The
            // blocked path trusts IsUsed to skip blocks that were never marked.
            if (!_useBlocks)
                return CanBePlaced_FullScan(box, onlySides);
            else
                return CanBePlaced_WithBlocks(box, onlySides);
        }


        private bool CanBePlaced_FullScan(IPlacedBox box, bool onlySides)
        {
            // Lower indices are not clamped, so a box starting before the parcel origin throws
            // instead of returning false.
            int minX = getX(box.LeftFrontBottom);
            int maxX = checkMax(getMaxX(box.RightFrontBottom), _maxX);
            int minY = getY(box.LeftRearBottom);
            int maxY = checkMax(getMaxY(box.LeftFrontBottom), _maxY);
            int minZ = getZ(box.LeftFrontBottom);
            int maxZ = checkMax(getMaxZ(box.LeftFrontTop), _maxZ);

            // A cheap test of eight cells rejects most overlaps before any scan.
            if (!AreFreeAllCorners(minX, maxX, minY, maxY, minZ, maxZ))
                return false;

            if (!onlySides)
            {
                for (int x = minX; x <= maxX; x++)
                    for (int y = minY; y <= maxY; y++)
                        for (int z = minZ; z <= maxZ; z++)
                        {
                            if (_usedSpace[x, y, z])
                                return false;
                        }
            }
            else
            {
                // Checks only the six faces. This is correct when every used area reaches a face
                // of the candidate box or is larger than the checked pattern; a box lying entirely
                // inside is not detected.
                if (IsUsedPlaneX(minX, minY, maxY, minZ, maxZ)) return false;
                if (IsUsedPlaneX(maxX, minY, maxY, minZ, maxZ)) return false;
                if (IsUsedPlaneY(minX, maxX, minY, minZ, maxZ)) return false;
                if (IsUsedPlaneY(minX, maxX, maxY, minZ, maxZ)) return false;
                if (IsUsedPlaneZ(minX, maxX, minY, maxY, minZ)) return false;
                if (IsUsedPlaneZ(minX, maxX, minY, maxY, maxZ)) return false;
            }
            return true;
        }

        private bool CanBePlaced_WithBlocks(IPlacedBox box, bool onlySides)
        {
            int minX = getX(box.LeftFrontBottom);
            int maxX = checkMax(getMaxX(box.RightFrontBottom), _maxX);
            int minY = getY(box.LeftRearBottom);
            int maxY = checkMax(getMaxY(box.LeftFrontBottom), _maxY);
            int minZ = getZ(box.LeftFrontBottom);
            int maxZ = checkMax(getMaxZ(box.LeftFrontTop), _maxZ);

            if (!AreFreeAllCorners(minX, maxX, minY, maxY, minZ, maxZ))
                return false;

            int minBlockX = getBlockIndex(minX);
            int maxBlockX = checkMax(getBlockIndex(maxX), _maxBlockX);
            int minBlockY = getBlockIndex(minY);
            int maxBlockY = checkMax(getBlockIndex(maxY), _maxBlockY);
            int minBlockZ = getBlockIndex(minZ);
            int maxBlockZ = checkMax(getBlockIndex(maxZ), _maxBlockZ);

            for (int blockX = minBlockX; blockX <= maxBlockX; blockX++)
            {
                // A block is central on an axis only when it lies strictly between the first and
                // last block, so a box spanning two or fewer blocks on an axis has no central
                // blocks there.
                bool isXCenterBlock = (blockX > minBlockX && blockX < maxBlockX);
                int blockMinX = checkMin(blockX * BLOCKSIZE, minX);
                int blockMaxX = checkMax((blockX + 1) * BLOCKSIZE - 1, maxX);
                for (int blockY = minBlockY; blockY <= maxBlockY; blockY++)
                {
                    bool isYCenterBlock = (blockY > minBlockY && blockY < maxBlockY);
                    int blockMinY = checkMin(blockY * BLOCKSIZE, minY);
                    int blockMaxY = checkMax((blockY + 1) * BLOCKSIZE - 1, maxY);
                    for (int blockZ = minBlockZ; blockZ <= maxBlockZ; blockZ++)
                    {
                        bool isZCenterBlock = (blockZ > minBlockZ && blockZ < maxBlockZ);
                        // A fully central block can only hold space inside the box, not on its
                        // faces, so a faces-only check can skip it.
                        if (onlySides && isXCenterBlock && isYCenterBlock && isZCenterBlock)
                        {
                            // center block on both ways.
                            // can skip now, as only faces are checked, won't speed up for Bruteforce mode
                        }
                        else
                        {
                            SpaceBlock block = _Blocks[blockX, blockY, blockZ];
                            if (block.IsUsed)
                            {
                                bool isCenterBlock = isXCenterBlock && isYCenterBlock && isZCenterBlock;
                                // Outside faces-only mode, a used central block lies entirely
                                // inside the box, so any use in it means an overlap.
                                if (isCenterBlock)
                                    return false;
                                // A full block holds no free cell, and the box overlaps it in at
                                // least one cell.
                                if (block.IsFull)
                                    return false;

                                int blockMinZ = checkMin(blockZ * BLOCKSIZE, minZ);
                                int blockMaxZ = checkMax((blockZ + 1) * BLOCKSIZE - 1, maxZ);

                                if (onlySides)
                                {
                                    // Only the face segments that fall inside this block are
                                    // tested, and only on the block layers that the box's faces
                                    // cross.
                                    if (blockX == minBlockX)
                                        if (IsUsedPlaneX(blockMinX, blockMinY, blockMaxY, blockMinZ, blockMaxZ)) return false;
                                    if (blockX == maxBlockX)
                                        if (IsUsedPlaneX(blockMaxX, blockMinY, blockMaxY, blockMinZ, blockMaxZ)) return false;
                                    if (blockY == minBlockY)
                                        if (IsUsedPlaneY(blockMinX, blockMaxX, blockMinY, blockMinZ, blockMaxZ)) return false;
                                    if (blockY == maxBlockY)
                                        if (IsUsedPlaneY(blockMinX, blockMaxX, blockMaxY, blockMinZ, blockMaxZ)) return false;
                                    if (blockZ == minBlockZ)
                                        if (IsUsedPlaneZ(blockMinX, blockMaxX, blockMinY, blockMaxY, blockMinZ)) return false;
                                    if (blockZ == maxBlockZ)
                                        if (IsUsedPlaneZ(blockMinX, blockMaxX, blockMinY, blockMaxY, blockMaxZ)) return false;
                                }
                                else
                                {
                                    for (int x = blockMinX; x <= blockMaxX; x++)
                                        for (int y = blockMinY; y <= blockMaxY; y++)
                                            for (int z = blockMinZ; z <= blockMaxZ; z++)
                                            {
                                                if (_usedSpace[x, y, z])
                                                    return false;
                                            }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Checks whether all 8 corners of the cuboid are free
        /// </summary>
        private bool AreFreeAllCorners(int minX, int maxX, int minY, int maxY, int minZ, int maxZ)
        {
            if (_usedSpace[minX, minY, minZ]) return false;
            if (_usedSpace[minX, minY, maxZ]) return false;
            if (_usedSpace[minX, maxY, minZ]) return false;
            if (_usedSpace[minX, maxY, maxZ]) return false;
            if (_usedSpace[maxX, minY, minZ]) return false;
            if (_usedSpace[maxX, minY, maxZ]) return false;
            if (_usedSpace[maxX, maxY, minZ]) return false;
            if (_usedSpace[maxX, maxY, maxZ]) return false;
            return true;
        }

        private bool IsUsedLineX(int minX, int maxX, int y, int z)
        {
            // With a step of 2, only every other cell along the line is checked.
            int dec=1;
            if(_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int x = minX; x <= maxX;x+=dec)
                if (_usedSpace[x, y, z])
                    return true;
            return false;
        }

        private bool IsUsedLineY(int x, int minY, int maxY, int z)
        {
            int dec = 1;
            if (_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int y = minY; y <= maxY; y+=dec)
                if (_usedSpace[x, y, z])
                    return true;
            return false;
        }

        private bool IsUsedLineZ(int x, int y, int minZ, int maxZ)
        {
            int dec = 1;
            if (_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int z = minZ; z <= maxZ; z+=dec)
                if (_usedSpace[x, y, z])
                    return true;
            return false;
        }

        private bool IsUsedPlaneX(int x, int minY, int maxY, int minZ, int maxZ)
        {
            // Probes the face midpoints and centre first so that a large used area is found before
            // the sampled scan.
            if (_usedSpace[x, minY, (minZ + maxZ) / 2]) return true;
            if (_usedSpace[x, maxY, (minZ + maxZ) / 2]) return true;
            if (_usedSpace[x, (minY + maxY) / 2, minZ]) return true;
            if (_usedSpace[x, (minY + maxY) / 2, maxZ]) return true;
            if (_usedSpace[x, (minY + maxY) / 2, (minZ + maxZ) / 2]) return true;
                        
            int dec = 1;
            if (_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int y = minY; y <= maxY; y++)
            {
                int offset = 0;
                if (_skippingPointsAllowed)
                {
                    // Even rows start one cell later than odd rows, making a checkerboard across
                    // the face. Any used area covering two adjacent cells is still found.
                    if ((y % 2) == 0)
                        offset = 1;
                }
                for (int z = minZ + offset; z <= maxZ; z+=dec)
                    if (_usedSpace[x, y, z])
                        return true;
            }
            return false;
        }

        private bool IsUsedPlaneY(int minX, int maxX, int y, int minZ, int maxZ)
        {
            if (_usedSpace[minX, y, (minZ + maxZ) / 2]) return true;
            if (_usedSpace[maxX, y, (minZ + maxZ) / 2]) return true;
            if (_usedSpace[(minX + maxX) / 2, y, minZ]) return true;
            if (_usedSpace[(minX + maxX) / 2, y, maxZ]) return true;
            if (_usedSpace[(minX + maxX) / 2, y, (minZ + maxZ) / 2]) return true;
       
            int dec = 1;
            if (_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int x = minX; x <= maxX; x++)
            {
                int offset = 0;
                if (_skippingPointsAllowed)
                {
                    if ((x % 2) == 0)
                        offset = 1;
                }
                for (int z = minZ + offset; z <= maxZ; z+=dec)
                    if (_usedSpace[x, y, z])
                        return true;
            }
            return false;
        }

        private bool IsUsedPlaneZ(int minX, int maxX, int minY, int maxY, int z)
        {
            if (_usedSpace[minX, (minY + maxY) / 2, z]) return true;
            if (_usedSpace[maxX, (minY + maxY) / 2, z]) return true;
            if (_usedSpace[(minX + maxX) / 2, minY, z]) return true;
            if (_usedSpace[(minX + maxX) / 2, maxY, z]) return true;
            if (_usedSpace[(minX + maxX) / 2, (minY + maxY) / 2, z]) return true;

            int dec = 1;
            if (_skippingPointsAllowed)
                dec=2; // test only odd or even points if possible
            for (int x = minX; x <= maxX; x++)
            {
                int offset = 0;
                if (_skippingPointsAllowed)
                {
                    if ((x % 2) == 0)
                        offset = 1;
                }
                for (int y = minY+offset; y <= maxY; y+=dec)
                    if (_usedSpace[x, y, z])
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Clamps from below: returns minValue when value is smaller.
        /// </summary>
        private int checkMin(int value, int minValue)
        {
            if (value < minValue)
                return minValue;
            return value;
        }

        /// <summary>
        /// Clamps from above: returns maxValue when value is larger.
        /// </summary>
        private int checkMax(int value, int maxValue)
        {
            if (value > maxValue)
                return maxValue;
            return value;
        }

        /// <summary>
        /// Returns the absolute X where the next block starts, but only when the block at position
        /// is full. Returns null when blocks are off, when the block is not full, or when the next
        /// block lies past the parcel.
        /// </summary>
        internal int? GetNextFreeX(SpacePoint position)
        {
            if (!_useBlocks)
                return null;  // NOT SUPPORTED

            int index = getX(position);
            int blockX = getBlockIndex(index);

            int index2 = getY(position);
            int blockY = getBlockIndex(index2);

            int index3 = getZ(position);
            int blockZ = getBlockIndex(index3);
            SpaceBlock block = _Blocks[blockX, blockY, blockZ];
            if (block.IsFull)
            {
                // full block - can jump already to next block
                int newBlockIndex = (blockX + 1) * BLOCKSIZE;
                // Adds the whole-unit part of the parcel origin, so the result is an absolute
                // coordinate. For example, a parcel starting at X = 2 and block 0 gives 2 + 5 = 7.
                if (newBlockIndex <= _maxX)
                    return (int)Math.Floor(_parcel.LeftFrontBottom.X) + newBlockIndex;
                return null;
            }
            // too many things are changed between blocks
            return null;
        }

        /// <summary>
        /// Represents block 5x5x5 points in the _usedSpace array
        /// </summary>
        private class SpaceBlock
        {
            /// <summary>
            /// 125 cells when BLOCKSIZE is 5.
            /// </summary>
            const int FULLCOUNT = BLOCKSIZE * BLOCKSIZE * BLOCKSIZE;

            public int UsedCount
            {
                get
                {
                    return _usedCount;
                }
            }

            internal void IncUsed()
            {
                _usedCount++;
                // Full is latched once the count reaches exactly FULLCOUNT and is never cleared.
                if (_usedCount == FULLCOUNT)
                    _isFull = true;

            }

            public bool IsFull
            {
                get { return _isFull; }
            }

            private bool isFull()
            {
                return (this.UsedCount == FULLCOUNT);
            }

            private bool _isFull = false;
            private int _usedCount = 0;
            public bool IsUsed = false;
        }

    }
}
