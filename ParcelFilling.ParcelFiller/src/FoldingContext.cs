/*
 * Carries the state of one folding run: the options, the list where each choice is recorded, some
 * counters and an optional tree navigator. GetNextBoolDecision and GetNextAxisDecision each append
 * exactly one decision to Decisions. The value comes from the replay list in Options.MakeDecisions
 * when its next entry has the requested type, and otherwise from the tree navigator, random
 * variation or a default. When a navigator is in use, each call first steps into the branch chosen
 * by the previous call and then selects a new one. Calls must therefore come in the order the
 * choices are made, with FinishDecisions stepping into the last branch at the end.
 */
using ParcelFilling.ParcelInterfaces;
using System;
using Optim = Quaretix.InShop.Utils.Optimalization;

namespace ParcelFilling.ParcelFiller
{
    public class FoldingContext
    {
        public FoldingOptions Options;
        public DecisionList Decisions;
        public int CollisionCheckCount = 0;
        public int DistanceComparisionCount = 0;
        public int InBoxCheckCount = 0;
        public int PlacePacketAttempt = 0;
        public IPlacedBox affectedPacket;
        Optim.ITreeNavigator _TreeNavigator;
        /// <summary>
        /// Branch picked by the latest decision call; the next call, or FinishDecisions, steps into
        /// it before anything else is selected.
        /// </summary>
        Optim.IBranch _currentTreeBranch;
        public FoldingContext( FoldingOptions options, DecisionList decisions)
        {
            this.Options = options;
            this.Decisions = decisions;
            // A null options object leaves the navigator null; when UseTreeNavigator is set, a
            // TreeWalker is created lazily on the first decision call.
            this._TreeNavigator = options !=null ? options.TreeNavigator : null;
        }

        public Optim.ITreeNavigator TreeNavigator { get { return this._TreeNavigator; } }

        internal bool GetNextBoolDecisionValue(int probability, DecisionType  type)
        {
            BoolDecision result = this.GetNextBoolDecision(probability, type);
            return result.UsedBoolValue;
        }


        /// <summary>
        /// Priority order is replay, then tree navigator, then random variation, then false. The
        /// probability argument is used only in the random path and is replaced by 50 when
        /// UniformProbabilityDistribution is set.
        /// </summary>
        internal BoolDecision GetNextBoolDecision(int probability, DecisionType  type)
        {
            BoolDecision decision = null;
            bool boolValue = false;

            // Created here with two branches, one for each boolean value.
            if (Options.UseTreeNavigator && this._TreeNavigator == null)
                this._TreeNavigator = new Optim.TreeWalker(2,0, this.Options.TreeWalkingOptions);
            // Descends into the branch selected last time before choosing this one; on the first
            // call no branch exists yet, so the step is skipped.
            if (_currentTreeBranch != null && this._TreeNavigator != null)
            {
                this._TreeNavigator.StepIn(this._currentTreeBranch, 2, 0);
            }

            if (this.Options.MakeDecisions != null && this.Options.MakeDecisions.IsNext(type))
            {
                boolValue = this.Options.MakeDecisions.getNextBool();
                // The replayed entry's validation flag, packet name and point name are copied so
                // that the new record matches the recorded one.
                this.Decisions.AddBool(boolValue, type, this.Options.MakeDecisions.CurrentDecision.IsValidated);
                decision = this.Decisions[this.Decisions.Count - 1] as BoolDecision;
                decision.PacketName = this.Options.MakeDecisions.CurrentDecision.PacketName;
                decision.PointName = this.Options.MakeDecisions.CurrentDecision.PointName;
                if (this._TreeNavigator != null)
                {
                    int branchIndex = 0;
                    // Branch 1 stands for true and 0 for false, matching the tree path below. This
                    // keeps the navigator aligned with replayed choices, so once IsNext fails the
                    // tree path continues from the replayed position.
                    if (boolValue)
                        branchIndex = 1;
                    this._currentTreeBranch = this._TreeNavigator.SelectBranch(branchIndex);
                }
            }

            else if (this.Options.UseTreeNavigator)
            {
                // The navigator chooses the branch itself; index 1 yields true and any other index
                // yields false.
                this._currentTreeBranch = this._TreeNavigator.SelectBranch();
                if (this._currentTreeBranch.Index == 1)
                    boolValue = true;
                this.Decisions.AddBool(boolValue, type);
                decision = this.Decisions[this.Decisions.Count - 1] as BoolDecision;
            }

            else if (this.Options.UseVariations)
            {
                int _probability = probability;
                if (this.Options.UniformProbabilityDistribution)
                    _probability = 50;

                boolValue = this.Decisions.AddRandomBool(_probability, type);
                decision = this.Decisions[this.Decisions.Count - 1] as BoolDecision;
            }

            else // any variation is not used
            {
                // With no variation source in use, the value stays false.
                this.Decisions.AddBool(boolValue, type);
                decision = this.Decisions[this.Decisions.Count - 1] as BoolDecision;
            }

            return decision;
        }




        internal ParcelInterfaces.Axis GetNextAxisDecisionValue(ParcelInterfaces.Axis defAxis, DecisionType  type)
        {
            AxisDecision result = this.GetNextAxisDecision(defAxis, type);
            return result.UsedAxis;
        }


        /// <summary>
        /// Uses the same priority as the boolean case, except that the tree and random paths are
        /// only reached when UseVariations is set or the replay list is non-empty. If no path
        /// produced a decision, defAxis is recorded.
        /// </summary>
        internal AxisDecision GetNextAxisDecision(ParcelInterfaces.Axis defAxis, DecisionType type)
        {
            AxisDecision decision = null;
            var axis = defAxis;
            int nAxisOption = 0;
            if (this.Options.PreferXYAxis)
                nAxisOption = 2;

            if (Options.UseTreeNavigator && this._TreeNavigator == null)
            {
                this._TreeNavigator = new Optim.TreeWalker(3, nAxisOption, this.Options.TreeWalkingOptions);
            }

            if (this._currentTreeBranch != null && this._TreeNavigator != null)
            {
                this._TreeNavigator.StepIn(this._currentTreeBranch, 3, nAxisOption);
            }

            if (this.Options.UseVariations || (this.Options.MakeDecisions != null && this.Options.MakeDecisions.Count > 0))
            {
                if (this.Options.MakeDecisions != null && this.Options.MakeDecisions.IsNext(type))
                {
                    axis = this.Options.MakeDecisions.getNextAxis();
                    this.Decisions.AddAxis(axis, type, this.Options.MakeDecisions.CurrentDecision.IsValidated);
                    decision = this.Decisions[this.Decisions.Count - 1] as AxisDecision;
                    decision.PacketName = this.Options.MakeDecisions.CurrentDecision.PacketName;
                    decision.PointName = this.Options.MakeDecisions.CurrentDecision.PointName;
                    // The axis value cast to int is used as the branch index, and the tree path
                    // below casts the branch index back to an axis.
                    if (this._TreeNavigator != null)
                        this._currentTreeBranch = this._TreeNavigator.SelectBranch((int)axis);
                }

                else if (this.Options.UseTreeNavigator)
                {
                    this._currentTreeBranch = this._TreeNavigator.SelectBranch();
                    axis = (ParcelInterfaces.Axis)this._currentTreeBranch.Index;
                    this.Decisions.AddAxis(axis, type);
                    decision = this.Decisions[this.Decisions.Count - 1] as AxisDecision;
                }

                else if (this.Options.UseVariations)
                {
                    axis = this.Decisions.AddRandomAxis(type, this.Options.PreferXYAxis);
                    decision = this.Decisions[this.Decisions.Count - 1] as AxisDecision;
                }
            }

            // Example: with UseVariations off and no replay list, or when the replay list's next
            // entry has another type and no other source applies, defAxis is recorded unvalidated.
            if (decision == null)
            {
                this.Decisions.AddAxis(defAxis, type);
                decision = this.Decisions[this.Decisions.Count - 1] as AxisDecision;
            }

            return decision;
        }

        public bool IsOverlapWarning { get; set; }

        /// <summary>
        /// Steps into the final selected branch with 0 where earlier calls pass 2 or 3; does
        /// nothing if no branch was ever selected.
        /// </summary>
        internal void FinishDecisions()
        {
            if (this._currentTreeBranch != null)
                this._TreeNavigator.StepIn(this._currentTreeBranch, 0);
        }

        public FreeSpaceMonitor FreeSpaceMonitor { get; internal set; }
    }
}
