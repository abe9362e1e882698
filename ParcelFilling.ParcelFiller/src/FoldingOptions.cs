/*
 * Holds the settings of one packing run, which FoldingContext reads to choose the source of each
 * decision: a replay list, a tree navigator, random variation or a fixed default. The copy
 * constructor duplicates most fields but passes the replay list and navigator on by reference, and
 * Equals compares most fields, with the replay settings only on request.
 */
using ParcelFilling.ParcelInterfaces;
using Optim = Quaretix.InShop.Utils.Optimalization;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Settings for one packing run; the copy constructor and Equals must be changed together when
    /// a field is added.
    /// </summary>
    public class FoldingOptions
    {
        public EnumFillingMethod? Method { get; set; }

        public float SpacesBetweenPacking { get; set; } = 0;

        /// <summary>
        /// When no replay entry or navigator applies, this turns on random choices; for axes, it
        /// also lets replay run even when MakeDecisions is empty.
        /// </summary>
        public bool UseVariations = false;

        /// <summary>
        /// With this set and TreeNavigator null, FoldingContext creates a TreeWalker on first use:
        /// two branches if the first decision is boolean, three if it is an axis.
        /// </summary>
        public bool UseTreeNavigator = false;

        public Optim.TreeWalkingOptions TreeWalkingOptions = new Optim.TreeWalkingOptions();

        public bool UseDistanceFromInitPoint = false;

        /// <summary>
        /// Replaces the caller's probability with 50 for random boolean decisions only.
        /// </summary>
        public bool UniformProbabilityDistribution = false;

        public bool UseFreeSpaceMonitor = false;
        public bool SpaceMonitorWithBlocks = true;

        public bool FindEmptySpaces = false;

        public bool UseQuadrants = false;

        public bool EliminateInaccessiblePoints = false;

        public int PointsEliminationFrequency = 3;

        /// <summary>
        /// For random axes, true gives x 45%, y 46% and z 9%, and it passes axis option 2 to the
        /// tree walker instead of 0.
        /// </summary>
        public bool PreferXYAxis = true;

        public int MaxCount = 0;

        internal bool StartFromTwoCorners = false;

        internal bool UsePointsSwitching = false;

        /// <summary>
        /// Replay list whose cursor is advanced by every read; ResetCurrent must be called on it
        /// before a replayed run.
        /// </summary>
        public DecisionList MakeDecisions;

        public Optim.ITreeNavigator TreeNavigator;

        public FoldingOptions()
        {

        }

        /// <summary>
        /// TreeWalkingOptions, UniformProbabilityDistribution and UseTreeNavigator are not copied
        /// and fall back to their defaults. MakeDecisions and TreeNavigator are shared by
        /// reference.
        /// </summary>
        public FoldingOptions(FoldingOptions source)
        {
            this.Method = source.Method;
            this.SpacesBetweenPacking = source.SpacesBetweenPacking;
            this.UseVariations = source.UseVariations;
            this.UseQuadrants = source.UseQuadrants;
            this.UseDistanceFromInitPoint = source.UseDistanceFromInitPoint;
            this.PointsEliminationFrequency = source.PointsEliminationFrequency;
            this.EliminateInaccessiblePoints = source.EliminateInaccessiblePoints;
            this.MaxCount = source.MaxCount;
            this.PreferXYAxis = source.PreferXYAxis;
            this.StartFromTwoCorners = source.StartFromTwoCorners;
            this.FindEmptySpaces = source.FindEmptySpaces;
            this.UsePointsSwitching = source.UsePointsSwitching;
            // Because the list is shared, its read cursor is shared too, so replaying through one
            // copy moves it for the other.
            this.MakeDecisions = source.MakeDecisions;
            this.TreeNavigator = source.TreeNavigator;
            this.UseFreeSpaceMonitor = source.UseFreeSpaceMonitor;
            this.SpaceMonitorWithBlocks = source.SpaceMonitorWithBlocks;
        }


        /// <summary>
        /// MakeDecisions is compared by reference, so two lists with the same content still count
        /// as different.
        /// </summary>
        public bool Equals(FoldingOptions source, bool withDecisions)
        {
            bool result;
            // SpacesBetweenPacking is compared exactly as a float, and UseVariations joins the
            // comparison only when withDecisions is set.
            result =
                this.Method == source.Method
                && this.SpacesBetweenPacking == source.SpacesBetweenPacking
                && this.UseQuadrants == source.UseQuadrants
                && this.UseDistanceFromInitPoint == source.UseDistanceFromInitPoint
                && this.PointsEliminationFrequency == source.PointsEliminationFrequency
                && this.EliminateInaccessiblePoints == source.EliminateInaccessiblePoints
                && this.MaxCount == source.MaxCount
                && this.PreferXYAxis == source.PreferXYAxis
                && this.StartFromTwoCorners == source.StartFromTwoCorners
                && this.FindEmptySpaces == source.FindEmptySpaces
                && this.UsePointsSwitching == source.UsePointsSwitching
                && this.UseFreeSpaceMonitor == source.UseFreeSpaceMonitor
                && this.SpaceMonitorWithBlocks == source.SpaceMonitorWithBlocks;
            if (withDecisions)
            {
                result = result
                    && this.MakeDecisions == source.MakeDecisions
                    && this.UseVariations == source.UseVariations;
            }
            return result;
        }

    }
}
