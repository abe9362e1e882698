/*
 * Runs one packing attempt of a list of packets into the Parcel assigned beforehand and reports
 * the outcome as a PlaceListResult. PlacePackets numbers the packets, checks total volume and
 * per-packet fit against the parcel, and then runs one of two placement methods. A FoldingContext
 * answers the yes/no decision points along the way and can replay a recorded decision list. The
 * context receives the result's DecisionList, and its tree navigator, when present, is kept on the
 * filler afterwards. The Parcel property must be set before PlacePackets is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;


using Quaretix.InShop.Utils.Optimalization;
using ParcelFilling.ParcelInterfaces;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Outcome of one PlacePackets call. Result ends true only when no packet remains unplaced.
    /// Reason is set only on the failing paths. UnplacedPackets is set when oversize packets are
    /// found or when packets remain, but not when the volume check fails.
    /// </summary>
    public class PlaceListResult
    {

        public bool Result;
        public EnumFailReason Reason;
        public List<IPacket> UnplacedPackets;
        public EnumFillingMethod Method;
        public double UsedPercent;
        public int InBoxCheckCount { get; set; }
        public int CollisionCheckCount { get; set; }
        public int PlacedPacketsCount { get; set; }

        public DecisionList Decisions;

        public PlaceListResult(FoldingOptions options)
        {
            Decisions = new DecisionList(options);   
        }

    };

    public class ParcelFiller
    {
        private string _logFileName = System.IO.Path.Combine (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Balikovac", @"Parcel.log");
        
        public Parcel Parcel
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned only after a run whose context had a tree navigator; otherwise it keeps the
        /// value from an earlier run, or stays null.
        /// </summary>
        ITreeNavigator _TreeNavigator;
        public ITreeNavigator TreeNavigator { get { return _TreeNavigator; } }

        /// <summary>
        /// The volume check returns before the parcel's packets are cleared, so that failure leaves
        /// the parcel's earlier contents in place. Every later path starts from an empty parcel.
        /// </summary>
        public virtual PlaceListResult  PlacePackets(List<IPacket> packets, FoldingOptions options)
        {
            DateTime started = DateTime.Now;

            PlaceListResult result = new PlaceListResult(options); ;
            result.Result = false;


            // Ids are written onto the caller's packet objects as their positions in the caller's
            // list, so repeated runs over the same list assign the same values.
            for (int i = 0; i < packets.Count; i++)
                packets[i].Id = i;

            if (options == null)
                options = new FoldingOptions();

            // Replaying a recorded decision list requires that the options match those it was
            // recorded with; the comparison passes false as its second argument. The list's
            // current position is reset before the run.
            if (options.MakeDecisions != null)
            {
                if (!options.Equals(options.MakeDecisions.WithOptions, false))
                    throw new Exception("Decisions were made with another options!");
                options.MakeDecisions.ResetCurrent();
            }

            FoldingContext context = new FoldingContext(options, result.Decisions);

            if (context.TreeNavigator != null)
            {
                context.TreeNavigator.StartNewPath();
            }

            // The sorted and analyzed copy is what the placement works on; the caller's list keeps
            // its order.
            PacketList packetList = new PacketList(packets);

            // quick end: vypocitat obsah zbozi
            // pokud je vetsi jak objem krabice, skoncit

            if (packetList.SumVolume > Parcel.Volume)
            {
                result.Reason = EnumFailReason.InsufficientVolume;
                return result;
            }

            this.Parcel.Packets.Clear();


            SortedBox sortBox = new SortedBox(this.Parcel);


            // quick end: je nejakyvhodny balik?

            // pokud () nejaky balik je vetsi nez krabice, skoncit
            var packetsOutBox = packetList.GetListOfUnFittingIn(sortBox);
            // A single packet that cannot fit the parcel makes the whole run fail, and every such
            // packet is reported.
            if (packetsOutBox!=null && packetsOutBox.Count > 0)
            {
                result.Reason = EnumFailReason.PacketSizeExceedsParcel;
                result.UnplacedPackets = packetsOutBox;
                return result;
            }

            // First decision point. When the context answers true, the largest packet is moved to
            // the end so that another packet leads.
            bool omitFirst = context.GetNextBoolDecisionValue(20, DecisionType.OmitFirst);
            if (omitFirst)
            {
                packetList.MoveFirstToEnd();
            }

            // Provisional; it is recomputed from the unplaced count once placement is done.
            result.Result = true;

            List<IPacket> unplaced = null;

           
            // FillFromCorner applies whenever the options name no method.
            var method = EnumFillingMethod.FillFromCorner;
            if (options.Method.HasValue)
                method = options.Method.Value;

            if (method == EnumFillingMethod.FillMainRow)
            {
                unplaced = PlacePacketsByFillingMainRowMethod(packetList, context);
                result.Method = EnumFillingMethod.FillMainRow;
            }
            else
            {
                unplaced = Parcel.PlacePacketsFromCorner(packetList, false, Corner.TopRightBottom, context);
                result.Method = EnumFillingMethod.FillFromCorner;
            }
             
            // Decisions are finished and the navigator kept only when the context created one.
            if (context.TreeNavigator != null)
            {
                context.FinishDecisions();
                _TreeNavigator = context.TreeNavigator;
            }

            result.PlacedPacketsCount = Parcel.PlacedPackets;
            result.InBoxCheckCount = context.InBoxCheckCount;
            result.CollisionCheckCount = context.CollisionCheckCount;

            // The wrapper serves the count check only; UnplacedPackets receives the list exactly
            // as the placement method returned it.
            PacketList unplacedList = new PacketList (unplaced);
            result.Result = (unplacedList.Count == 0);

            if (!result.Result)
            {
                result.Reason = EnumFailReason.RemainsPackets;
                result.UnplacedPackets = unplaced;
            }

            // Recorded even on success, where Reason still holds its default value.
            Parcel.FailReason = result.Reason;
            Parcel.Duration = DateTime.Now - started;

            return result;
        }

        /// <summary>
        /// Consumes packetList from the front. Each step takes item 0, or item 1 when two or more
        /// remain and the TakeNext decision is true. It asks the parcel to add that packet and then
        /// removes it, so packetList is empty afterwards. Packets the parcel refused are retried
        /// from a corner, and what is still left goes to FillInRemainingPlace. The returned list
        /// holds what none of the passes placed, and it is empty when every packet was added.
        /// </summary>
        private List<IPacket> PlacePacketsByFillingMainRowMethod(PacketList packetList, FoldingContext context)
        {
            List<IPacket> result = new List<IPacket>();

            List<IPacket> unplaced = new List<IPacket>();
            List<IPacket> unplacedToEnd = new List<IPacket>();

            FoldingOptions options = context.Options;


            // count is fixed at the start because each iteration removes one item.
            for (int i = 0, count = packetList.Count; i < count; i++)
            {
                // get first
                int index = 0;
                if (packetList.Count > 1)
                {
                    bool takeNext = context.GetNextBoolDecisionValue(30, DecisionType.TakeNext);
                    if (takeNext)
                        index = 1;
                }


                var packet = packetList[index];

                bool added = Parcel.AddPacket(packet, context);

                if (!added)
                {
                    unplacedToEnd.Add(packet);
                }

                packetList.RemoveAt(index);
            }

            if (unplacedToEnd.Count > 0)
            {
                bool breakAtUnfit = false;
                unplaced = unplacedToEnd;

                if (!breakAtUnfit)
                {
                    unplaced = Parcel.PlaceRemainingPacketsFromCorner(unplaced, context);
                }

                if (unplaced.Count > 0)
                {
                    unplaced = Parcel.FillInRemainingPlace(unplaced, context);
                }

            }
            result = unplaced;
            return result;
        }



    }
}
