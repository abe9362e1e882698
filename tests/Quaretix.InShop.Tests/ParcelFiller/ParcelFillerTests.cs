/*
 * Exercises the parcel filler and optimizer. Each test builds a Parcel and a list of IPacket, runs
 * ParcelFiller.PlacePackets or ParcelOptimizer.Optimize, and checks the result, the parcel's
 * totals and the geometry. Faults is the shared geometric check, and RandomPackets makes seeded
 * packet lists, so each run sees the same packets even where the packer varies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParcelFilling.ParcelFiller;
using ParcelFilling.ParcelInterfaces;
using Xunit;
using Filler = ParcelFilling.ParcelFiller.ParcelFiller;

namespace Quaretix.InShop.Tests.ParcelFiller
{
    public class ParcelFillerTests
    {
        // Counts packets that stick out of the parcel or overlap another one, in absolute coordinates.
        static int Faults(Parcel parcel)
        {
            // Every packet, including those in sub-containers, is read in parcel coordinates, so
            // containment and overlap are tested in one frame.
            var boxes = parcel.GetAllPacketsInAbsCoordinates().Cast<PlacedBox>().ToList();
            // Each overlapping pair is counted from both sides, so one overlap adds 2; any
            // non-zero result means a bad placement.
            return boxes.Count(b => !b.IsInPlacedBox(parcel))
                + boxes.Sum(b => boxes.Count(o => o != b && b.IntersectsWith(o)));
        }

        static List<IPacket> RandomPackets(Random rnd, int count, bool keepUpSide, int maxSize = 22)
        {
            // Each side is drawn from rnd.Next(3, maxSize), so 3 to 21 with the default 22. When
            // keepUpSide is set, about one packet in three gets the flag (rnd.Next(3) == 0). Every
            // weight is 1.
            return Enumerable.Range(0, count).Select(i => (IPacket)new Packet("p" + i, rnd.Next(3, maxSize), rnd.Next(3, maxSize),
                rnd.Next(3, maxSize), 1, keepUpSide && rnd.Next(3) == 0)).ToList();
        }

        [Fact]
        public void PlacePackets_PacksAllIntoParcel()
        {
            var parcel = new Parcel("P", 40, 30, 30);
            var packets = new List<IPacket> { new Packet("A", 20, 30, 10, 1, false), new Packet("B", 20, 15, 10, 2, false), new Packet("C", 40, 30, 20, 3, false) };

            PlaceListResult result = new Filler { Parcel = parcel }.PlacePackets(packets, new FoldingOptions());

            Assert.True(result.Result);
            Assert.Equal(3, parcel.PlacedPackets);
            Assert.Equal(6, parcel.Weight);
            // Packet volumes are 6000 + 3000 + 24000 = 33000 and the parcel holds 40 × 30 × 30 =
            // 36000, giving about 91.667 %. The weight of 6 is 1 + 2 + 3.
            Assert.Equal(100.0 * 33000 / 36000, parcel.FilledVolumePercentage, 3);
            Assert.Equal(0, Faults(parcel));
        }

        [Fact]
        public void ContentBoundariesAndMass_MeasurePacketsOfSubContainersInParcelCoordinates()
        {
            var parcel = new Parcel("P", 40, 30, 30);
            var packets = new List<IPacket> { new Packet("A", 20, 30, 10, 1, false), new Packet("B", 20, 15, 10, 1, false), new Packet("C", 10, 10, 10, 1, false) };
            new Filler { Parcel = parcel }.PlacePackets(packets, new FoldingOptions { Method = EnumFillingMethod.FillMainRow });

            Assert.Contains(parcel.Containers, c => c.Packets.Count > 0);
            Assert.Equal("35 × 30 × 20", parcel.ContentBoundaries.ToString());
            Assert.Equal(0.6, parcel.MassDistributionByHeight, 3);
        }

        [Fact]
        public void Optimize_FindsFullPackingThePlainPassMisses()
        {
            var packets = RandomPackets(new Random(2), 14, false);
            // With seed 2 the single pass leaves packets out, so the optimizer's full placement
            // shows it searched beyond that pass.
            Assert.False(new Filler { Parcel = new Parcel("P", 40, 30, 30) }.PlacePackets(packets, null).Result);
            var optimizer = new ParcelOptimizer();
            var reported = new List<ParcelOptimizer.TryResult>();
            optimizer.OnBetterResultFound += (s, e) => reported.Add(e.TryResult);

            ParcelOptimizer.TryResult best = optimizer.Optimize(new Parcel("P", 40, 30, 30), packets, null, null,
                new ParcelOptimizer.OptimizerOptions { ThoroughLookContinually = false });

            Assert.True(best.Result.Result);
            Assert.Equal(14, best.Parcel.PlacedPackets);
            Assert.Equal(0, Faults(best.Parcel));
            // The best try returned must also be the last one reported through
            // OnBetterResultFound.
            Assert.Same(best, reported.Last());
        }

        [Fact]
        public void Optimize_SearchesAgainAfterAStoppedSearch()
        {
            // only one of the cubes fits, so no try ends the search early
            var packets = Enumerable.Range(0, 5).Select(i => (IPacket)new Packet("c" + i, 16, 16, 16, 1, false)).ToList();
            // The first run is stopped at its first progress event. The second run, without the
            // handler, must still make at least MaxMainBranches tries, so a stop must not carry
            // over into the next search.
            var options = new ParcelOptimizer.OptimizerOptions { ThoroughLookEnabled = false };
            var optimizer = new ParcelOptimizer();
            // The 16-unit cubes fit only singly because 2 × 16 = 32 exceeds the parcel's 30 on
            // every axis.
            EventHandler<ProgressEventArgs> stop = (s, e) => optimizer.Stop();
            optimizer.OnProgress += stop;
            optimizer.Optimize(new Parcel("P", 30, 30, 30), packets, null, null, options);
            optimizer.OnProgress -= stop;
            int tries = 0;
            optimizer.OnProgress += (s, e) => tries++;

            optimizer.Optimize(new Parcel("P", 30, 30, 30), packets, null, null, options);

            Assert.True(tries >= options.FirstLookOptions.MaxMainBranches, tries + " tries");
        }

        [Fact]
        public void PlacePackets_EliminatingInaccessiblePoints_KeepsThePointsTheSmallestPacketFits()
        {
            // 12 packets of 10 × 20 × 5 fill the parcel exactly; their middle side is the length
            var parcel = new Parcel("P", 40, 30, 10);
            // 12 × (10 × 20 × 5) = 12000 = 40 × 30 × 10, so every point removal that loses usable
            // space makes the test fail.
            var packets = Enumerable.Range(0, 12).Select(i => (IPacket)new Packet("p" + i, 10, 20, 5, 1, false)).ToList();

            PlaceListResult result = new Filler { Parcel = parcel }.PlacePackets(packets,
                new FoldingOptions { EliminateInaccessiblePoints = true, PointsEliminationFrequency = 1 });

            Assert.True(result.Result);
            Assert.Equal(0, Faults(parcel));
        }

        [Fact]
        public void PlacePackets_QuickExits()
        {
            // The length of 41 exceeds the parcel's 40, so the packet is returned as the one left
            // unplaced.
            var tooBig = new Packet("big", 41, 10, 10, 1, false);
            PlaceListResult result = new Filler { Parcel = new Parcel("P", 40, 30, 30) }.PlacePackets(new List<IPacket> { tooBig }, null);
            Assert.Equal(EnumFailReason.PacketSizeExceedsParcel, result.Reason);
            Assert.Same(tooBig, result.UnplacedPackets.Single());

            // Each packet fits alone, but together they need 2 × 600 = 1200 against the parcel's
            // 1000.
            var twoHalves = new List<IPacket> { new Packet("a", 10, 10, 6, 1, false), new Packet("b", 10, 10, 6, 1, false) };
            result = new Filler { Parcel = new Parcel("P", 10, 10, 10) }.PlacePackets(twoHalves, null);
            Assert.Equal(EnumFailReason.InsufficientVolume, result.Reason);
        }

        [Fact]
        public void FillMainRow_NothingOverlapsOrSticksOut()
        {
            // the packer's variations are random (clock-seeded), so many parcels: gaps, variations, the empty-space search
            // and packets nearly as tall as the parcel are mixed
            var rnd = new Random(7);
            for (int i = 0; i < 1000; i++)
            {
                var parcel = new Parcel("P", 40, 30, 30);
                // Across the loop, spacing alternates 0 and 1 every two rounds, variations are off
                // every third round and the empty-space search is on every fifth. The maximum size
                // alternates between 22 and 30, so some packets are up to 29 tall in a 30-high
                // parcel.
                var options = new FoldingOptions { Method = EnumFillingMethod.FillMainRow, SpacesBetweenPacking = i / 2 % 2, UseVariations = i % 3 != 0, FindEmptySpaces = i % 5 == 0 };
                new Filler { Parcel = parcel }.PlacePackets(RandomPackets(rnd, rnd.Next(3, 15), false, i % 2 == 0 ? 22 : 30), options);
                Assert.Equal(0, Faults(parcel));
            }
        }

        [Fact]
        public void FillFromCorner_KeepsUpSideAndReplaysDecisions()
        {
            var rnd = new Random(11);
            for (int i = 0; i < 20; i++)
            {
                var packets = RandomPackets(rnd, 10, true);
                var parcel = new Parcel("P", 40, 30, 30);
                var options = new FoldingOptions { UseVariations = true };
                PlaceListResult result = new Filler { Parcel = parcel }.PlacePackets(packets, options);
                // A packet that keeps its up side must keep its own height as its vertical extent,
                // so it was never tipped over.
                foreach (PlacedPacket p in parcel.AllPackets.Where(p => p.KeepUpSide))
                    Assert.Equal(p.Packet.Height, p.MaxZ - p.MinZ, 3);

                var replayed = new Parcel("P", 40, 30, 30);
                // Passing the first run's decisions back through MakeDecisions must reproduce the
                // same fill, even with random variations.
                new Filler { Parcel = replayed }.PlacePackets(packets, new FoldingOptions(options) { MakeDecisions = result.Decisions });
                Assert.Equal(parcel.FilledVolumePercentage, replayed.FilledVolumePercentage, 3);
            }
        }

        [Fact]
        public void Histogram_CountsMinAndMaxInItsEndRanges()
        {
            // 0..10 by 3: four ranges, the last one (9, 10]
            var histogram = new Histogram(0, 10, 3);
            histogram.AddHit(0);
            histogram.AddHit(10);
            // Checking the clone shows that Clone carries the hits too. The value 0 falls into the
            // first range and 10 into the last.
            Assert.Equal(new[] { 1, 0, 0, 1 }, histogram.Clone().Ranges.Select(r => r.Hits));
        }
    }
}
