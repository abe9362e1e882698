/*
 * Searches for the best packing of a packet list by running many ParcelFiller attempts, with
 * variations enabled, on fresh copies of a parcel, and ranks them by filled-volume percentage.
 * Optimize runs a short first look. Unless that packs everything, it repeats thorough looks seeded
 * with the best branches so far, until a look packs everything, a stop is requested, continuous
 * search is off, or the overall time limit passes. Each look samples main branches, then replays a
 * leading share of each kept branch's recorded decisions and samples variations after it in
 * parallel. Progress, better results and histograms are reported through events, and Stop may be
 * called from another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using ParcelFilling.ParcelInterfaces;

namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Carries the planned number of attempts for a look and is raised before that look starts.
    /// </summary>
    public class CountEventArgs : EventArgs
    {
        public int Count;

        public CountEventArgs(int count)
            : base()
        {
            Count = count;
        }
    }

    public class TryResultEventArgs : EventArgs
    {
        public ParcelOptimizer.TryResult TryResult;

        public TryResultEventArgs(ParcelOptimizer.TryResult tryResult)
            : base()
        {
            TryResult = tryResult;
        }
    }

    /// <summary>
    /// RaiseProgress passes the progress counter as CurrentIndex and the running total of attempts
    /// as TryCount.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public int CurrentIndex;
        public int TryCount;


        public ProgressEventArgs(int mainBranchIndex, int tryCount)
            : base()
        {
            CurrentIndex = mainBranchIndex;
            TryCount = tryCount;
        }
    }

    /// <summary>
    /// Histogram is set after construction, to a clone of the optimizer's accumulated histogram.
    /// </summary>
    public class HistogramEventArgs : EventArgs
    {
        public Histogram Histogram;

        public HistogramEventArgs()
            : base()
        {
        }
    }

    public class ParcelOptimizer
    {
        /// <summary>
        /// Holds 0 or 1 and is read and written only through Interlocked, so Stop can be called
        /// from another thread while workers poll it.
        /// </summary>
        long _stopRequest = 0;
        bool _reportBestFoundEnabled = false;

        Histogram _currentHistogram = null;
        public event EventHandler<TryResultEventArgs> OnBetterResultFound;
        public event EventHandler<CountEventArgs> OnMainBranchesCountChanged;
        public event EventHandler<ProgressEventArgs> OnProgress;
        public event EventHandler<HistogramEventArgs> OnHistogramUpdated;

        /// <summary>
        /// _progressCounter counts the attempts of the current look and is reset when each look
        /// starts. It also counts the attempts credited for skipped duplicate branches.
        /// </summary>
        long _progressCounter = 0;
        long _duplicityCounter = 0;

        Histogram _fullHistogram = new Histogram();

        /// <summary>
        /// Replay prefixes already explored, keyed by their decision text. Nothing clears it, so a
        /// prefix seen in an earlier look, or in an earlier Optimize call on the same optimizer, is
        /// skipped unless its branch is marked top.
        /// </summary>
        ConcurrentDictionary<string, bool> _mainBranchesTable = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Only sets the flag. Attempts already running finish, and the loops check the flag
        /// between attempts.
        /// </summary>
        public void Stop ()
        {
            Interlocked.Exchange(ref _stopRequest, 1);
        }

        private bool IsStopRequest()
        {
            long res = Interlocked.Read(ref _stopRequest);
            return (res == 1);
        }

        /// <summary>
        /// When prevBestResult is given, it seeds the ranking and is marked top for the first look,
        /// so its prefix is explored even if it is already in the duplicate table. The method
        /// expects at least one branch back, since it reads bestBranches[0] at the end.
        /// optimizerOptions must not be null.
        /// </summary>
        public ParcelOptimizer.TryResult Optimize(Parcel parcel, List<IPacket> packets, FoldingOptions options, ParcelOptimizer.TryResult prevBestResult, ParcelOptimizer.OptimizerOptions optimizerOptions)
        {
            DateTime started = DateTime.Now;
            // Clears a stop left over from an earlier call.
            Interlocked.Exchange(ref _stopRequest, 0);

            if (options == null)
                options = new FoldingOptions();

            List<TryResult> allResults = new List<TryResult>();

            if (prevBestResult != null)
            {
                allResults.Add(prevBestResult);
                _BestTryResult = prevBestResult;
                prevBestResult.IsTop = true;

                RaiseBetterResultFound();
            }

            // The first look runs with best-result reporting off, so CheckBetterResult ignores its
            // attempts.
            OptimizeOptions optionsForLook = optimizerOptions.FirstLookOptions;
            ResetProgressCounter();

            _reportBestFoundEnabled = false;

            // Changes the caller's options object: main branches then run without a replay list.
            options.MakeDecisions = null;
            List<TryResult> bestBranches = GetTopBranchesWithVariations(parcel, packets, options, allResults, optionsForLook, 5);

            if (prevBestResult != null)
                prevBestResult.IsTop = false;

            // The look's histogram is merged into the running total before handlers are notified.
            _fullHistogram.AddHistogram(_currentHistogram);
            RaiseHistogramUpdated();

            _reportBestFoundEnabled = true;

            // Only the first look's best branch is reported, now that reporting is on.
            if (bestBranches.Count>0)
                CheckBetterResult(bestBranches[0]);

            if (!IsFinished(bestBranches))
            {
                if (optimizerOptions.ThoroughLookEnabled && !IsStopRequest())
                {

                    // pokracovat s nejlepsimi lepsim dobu
                    optionsForLook = optimizerOptions.ThoroughLookOptions;
                    int counter = 1;
                    while (true)
                    {
                        // Only the current best branch is marked top, so that branch alone
                        // bypasses the duplicate-prefix check in the next look.
                        MarkTopResult(bestBranches, 1);

                        // Each thorough look keeps at most 4 branches, merged with the branches
                        // carried over from before.
                        bestBranches = GetTopBranchesWithVariations(parcel, packets, options, bestBranches, optionsForLook, 4);


                        _fullHistogram.AddHistogram(_currentHistogram);
                        RaiseHistogramUpdated();


                        TimeSpan passed = DateTime.Now - started;

                        // When ThoroughLookContinually is false, exactly one thorough look runs.
                        // Overall MaxSeconds is measured from the start of Optimize and is checked
                        // only between looks.
                        if (IsFinished(bestBranches) 
                            || IsStopRequest() 
                            || !optimizerOptions.ThoroughLookContinually
                            || (optimizerOptions.MaxSeconds>0 && passed.TotalSeconds>=optimizerOptions.MaxSeconds))
                        {
                            break;
                        }

                        // Early collection in the next look requires beating the best fill so far
                        // plus 0.05; a best of 82.3 sets 82.35. This writes into the
                        // ThoroughLookOptions object held by optimizerOptions, so the raised
                        // threshold carries into later calls that use the same options.
                        optionsForLook.TopBranchTreshold = _BestTryResult.FillPercent + 0.05;

                        counter++;
                    }
                }
            }
            
            	// The outcome is stored on the winning attempt's own parcel copy, not on the
            	// parcel passed in.
            	Parcel p = bestBranches[0].Parcel;
            p.LastResult = bestBranches[0].Result;
            p.Duration = DateTime.Now - started;

            return bestBranches[0];
        }

        /// <summary>
        /// The first item is always marked top. Of the rest, indexes below topCount are marked, so
        /// a topCount of 1 marks only the first.
        /// </summary>
        private static void MarkTopResult(List<TryResult> allResults, int topCount)
        {
            if (allResults.Count > 0)
                allResults[0].IsTop = true;

            for (int i = 1; i < allResults.Count; i++)
            {
                bool isTop = (i < topCount);
                allResults[i].IsTop = isTop;
            }
        }

        /// <summary>
        /// A look is finished when its best-ranked attempt placed every packet. Callers pass lists
        /// that are sorted best-first or that hold a single successful attempt.
        /// </summary>
        private bool IsFinished(List<TryResult> results)
        {
            if (results.Count > 0 && results[0].Result.Result)
                return true;
            return false;
        }



        private void RaiseMainBranchesCountChanged(int count)
        {
            if (OnMainBranchesCountChanged != null)
                OnMainBranchesCountChanged(this, new CountEventArgs(count));
        }



        /// <summary>
        /// One look. It samples up to MaxMainBranches attempts and keeps the best TopMainBranches.
        /// Unless one of them packed everything, it replays the first 50% of each kept branch's
        /// decisions and samples variations. With LookDeeper it repeats that at 90% from the new
        /// results. The outcome is cut to maxTopCount, merged with prevBestResults, sorted again
        /// and cut again.
        /// </summary>
        private List<ParcelOptimizer.TryResult> GetTopBranchesWithVariations(Parcel parcel, List<IPacket> packets, FoldingOptions options, List<TryResult> prevBestResults, OptimizeOptions optimizeOptions, int maxTopCount)
        {
            Container.RefreshRandom();

            DateTime startTime = DateTime.Now;

            if (options == null)
                options = new FoldingOptions();

            // This is set on the caller's options object as well, before the copy is taken.
            options.UseVariations = true;

            FoldingOptions foldingOptions = new FoldingOptions(options);

            int mainBranchesCount = optimizeOptions.MaxMainBranches;
            int topBranchesCount = optimizeOptions.TopMainBranches;
            ResetProgressCounter();
            _currentHistogram = new Histogram();

            // kolik bude vetvi? maximalne pocet hlavnich + top hlvaniho krat kolik se ma variaci brat 
            int totalBranches = mainBranchesCount + topBranchesCount * optimizeOptions.MaxMainBranchVariations;
            if (optimizeOptions.LookDeeper)
            {
                totalBranches += topBranchesCount * optimizeOptions.MaxMainBranchVariations;
            }
            // With the first-look defaults this reports 50 + 20 * 5 = 150. The thorough defaults
            // give 1000 + 20 * 100 + 20 * 100 = 5000.
            RaiseMainBranchesCountChanged(totalBranches);

            List<TryResult> allResults = getBestBranches(-1, parcel, packets, foldingOptions, mainBranchesCount, topBranchesCount, 150, startTime, optimizeOptions.MaxSeconds, optimizeOptions.TopBranchTreshold);



            List<TryResult> finalBranches = new List<TryResult>();
            // A complete packing among the main branches ends the look with that single attempt,
            // and no variations are tried.
            if (allResults.Count > 0 && !allResults[0].Result.Result)
            {
                finalBranches = SearchForBestVariations (parcel, packets, options, optimizeOptions, startTime, allResults, 50);

                if (optimizeOptions.LookDeeper)
                    finalBranches = SearchForBestVariations(parcel, packets, options, optimizeOptions, startTime, finalBranches, 90);


            }
            else if (allResults.Count > 0)
            {
                finalBranches.Add(allResults[0]);
            }


            if (finalBranches.Count > maxTopCount)
                finalBranches = finalBranches.Take(maxTopCount).ToList(); // <--- minimalne jeden

            // Only the branches kept by this look are added here; LookForBestVariation adds each
            // main branch it handles as well.
            foreach (var res in finalBranches)
            {
                _currentHistogram.AddHit((float)res.FillPercent);
            }


            // Previous best results compete with the new ones, so the best returned is never worse
            // than the best received.
            if (prevBestResults != null && prevBestResults.Count>0)
            {
                finalBranches.AddRange(prevBestResults);
                finalBranches.Sort(compareByFillPercentage);
                if (finalBranches.Count > maxTopCount)
                    finalBranches = finalBranches.Take(maxTopCount).ToList(); // <--- minimalne jeden
            }

            return finalBranches;
        }


        private List<TryResult> SearchForBestVariations(Parcel parcel, List<IPacket> packets, FoldingOptions options, OptimizeOptions optimizeOptions, DateTime startTime, List<TryResult> mainBranches, int decisionsPercent)
        {
            return SearchForBestVariations_TPL(parcel, packets, options, optimizeOptions, startTime, mainBranches, decisionsPercent);
        }

        /// <summary>
        /// Runs LookForBestVariation for each main branch in parallel. Workers add to allResults
        /// under its lock. After all of them finish, the combined list, main branches included, is
        /// sorted best-first. state.Stop keeps further iterations from starting but lets running
        /// ones finish.
        /// </summary>
        private List<TryResult> SearchForBestVariations_TPL(Parcel parcel, List<IPacket> packets, FoldingOptions options, OptimizeOptions optimizeOptions, DateTime startTime, List<TryResult> mainBranches, int decisionsPercent)
        {
            List<TryResult> allResults = new List<TryResult>();

            Parallel.For(0, mainBranches.Count, (iMainBranchIndex, state) =>
            {
                LookForBestVariation(parcel, packets, options, optimizeOptions, startTime, mainBranches, decisionsPercent, iMainBranchIndex, state, allResults);
            });


            allResults.Sort(compareByFillPercentage);

            return allResults;
        }
        


        /// <summary>
        /// Builds the replay prefix from the branch's decisions. If another branch already claimed
        /// the same prefix text and this branch is not marked top, it credits tryCount attempts to
        /// progress and contributes nothing. Otherwise it samples up to MaxMainBranchVariations
        /// attempts that replay the prefix, keeps TakeVariations of them, and adds the main branch
        /// itself.
        /// </summary>
        private void LookForBestVariation(Parcel parcel, List<IPacket> packets, FoldingOptions options, ParcelOptimizer.OptimizeOptions optimizeOptions, 
            DateTime startTime, 
            List<ParcelOptimizer.TryResult> mainBranches, int decisionsPercent, 
            int iMainBranchIndex, 
            ParallelLoopState state,
            List<TryResult> allResults)
        {
            TryResult mainBranch = mainBranches[iMainBranchIndex];

            _currentHistogram.AddHit((float)mainBranch.FillPercent);

            FoldingOptions foldingOptions = new FoldingOptions(options);
            FoldingOptions branchOptions = getBranchOptions(foldingOptions, mainBranch, decisionsPercent);
            string decisionsText = branchOptions.MakeDecisions.ToString(false);

            int tryCount = optimizeOptions.MaxMainBranchVariations;

            if (!_mainBranchesTable.TryAdd(decisionsText, true) && !mainBranch.IsTop)
            {
                IncDuplicityCounter();
                IncProgressCounter(tryCount);
                RaiseProgress(GetProgressCounter(), _TotalTries);
            }
            else
            {
                int takeVariations = optimizeOptions.TakeVariations;
                List<TryResult> finalResults = getBestBranches(iMainBranchIndex, parcel, packets, branchOptions, tryCount, takeVariations, tryCount / 2, startTime, optimizeOptions.MaxSeconds, optimizeOptions.TopBranchTreshold);
                lock (allResults)
                {
                    allResults.AddRange(finalResults);
                    allResults.Add(mainBranch);
                }

                if (IsFinished(finalResults))
                    state.Stop();
            }

            if (IsStopRequest())
                state.Stop();
        }

        /// <summary>
        /// Integer division rounds down: with 37 recorded decisions, 50 percent keeps 37 * 50 / 100
        /// = 18 of them and 90 percent keeps 33.
        /// </summary>
        private FoldingOptions getBranchOptions (FoldingOptions options, TryResult mainBranch, int decisionsPercent)
        {
            FoldingOptions branchOptions = new FoldingOptions(options);
            int num = mainBranch.Result.Decisions.Count * decisionsPercent / 100;
            branchOptions.MakeDecisions = mainBranch.Result.Decisions.TakeFirst(num);
            return branchOptions;
        }

        /// <summary>
        /// Runs up to maxCount attempts, each on a new parcel with the same name and dimensions. A
        /// complete packing returns just that attempt. Once 2 * topCount attempts have each beaten
        /// a rising threshold, the best topCount of those are returned. Otherwise it stops at
        /// maxCount, at the time limit or on a stop request, and returns the best topCount of all
        /// attempts.
        /// </summary>
        private List<TryResult> getBestBranches(int mainIndex, Parcel parcel, List<IPacket> packets, FoldingOptions options, int maxCount, int topCount, int countWithoutPreferXY, DateTime startTime, int maxSeconds, double bestTreshold)
        {
            List<TryResult> finalResults = new List<TryResult>();

            List<TryResult> resultsAbove = new List<TryResult>();
            for (int i = 0; i < maxCount; i++)
            {
                Parcel p = new Parcel(parcel.Name, parcel.Length, parcel.Width, parcel.Height);

                ParcelFiller filler = new ParcelFiller();
                filler.Parcel = p;
                _TotalTries++;
                


                PlaceListResult res = filler.PlacePackets(packets, options);
                TryResult tryResult = new TryResult(p, res);
                IncProgressCounter();
                RaiseProgress(GetProgressCounter(), _TotalTries);

                CheckBetterResult(tryResult);

                if (res.Result)
                {
                    finalResults = new List<TryResult>();
                    finalResults.Add(tryResult);
                    return finalResults;

                }
                else
                {
                    finalResults.Add(tryResult);
                    TimeSpan passed = DateTime.Now - startTime;

                    // Each attempt above the threshold raises it to that attempt's fill plus 0.1,
                    // so only clearly improving attempts are collected. With a threshold of 85, an
                    // attempt at 86.0 is collected and the next one must exceed 86.1. A threshold
                    // of 0 or less turns collection off.
                    if (bestTreshold > 0 && tryResult.FillPercent > bestTreshold)
                    {
                        resultsAbove.Add(tryResult);
                        bestTreshold = tryResult.FillPercent + 0.1;
                        if (resultsAbove.Count == 2 * topCount)
                        {
                            resultsAbove.Sort(compareByFillPercentage);
                            return resultsAbove.Take(topCount).ToList();
                        }
                    }

                    // The time limit counts from the look's start time, not from this call, so
                    // branches handled late in a look may get little or no time. A maxSeconds of 0
                    // or less means no time limit.
                    if ((maxSeconds > 0 && passed.TotalSeconds > maxSeconds || IsStopRequest()))
                    {
                        break;
                    }
                }
            }

            // Reached only when no early return happened.
            finalResults.Sort(compareByFillPercentage);

            if (finalResults.Count > topCount)
                resultsAbove = finalResults.Take(topCount).ToList();
            else
                resultsAbove = finalResults;

            return resultsAbove;
        }

        private void RaiseProgress(int mainIndex, int i)
        {
            if (OnProgress != null)
            {
                ProgressEventArgs args = new ProgressEventArgs(mainIndex, i);
                OnProgress(this, args);
            }
        }
        /// <summary>
        /// Handlers run on the calling thread, which may be a Parallel.For worker, and, when called
        /// from CheckBetterResult, while _bestResultLock is held.
        /// </summary>
        private void RaiseBetterResultFound()
        {
            if (OnBetterResultFound != null)
            {
                OnBetterResultFound(this, new TryResultEventArgs(_BestTryResult));
            }
        }

        private void RaiseHistogramUpdated()
        {
            if (OnHistogramUpdated != null)
            {
                HistogramEventArgs args = new HistogramEventArgs();
                args.Histogram = _fullHistogram.Clone() as Histogram;
                OnHistogramUpdated(this, args);
            }
        }

        TryResult _BestTryResult = null;
        int _TotalTries = 0;
        private object _bestResultLock = new object();

        /// <summary>
        /// Only a strictly higher FillPercent replaces the best, so equal fills keep the earlier
        /// result.
        /// </summary>
        private void CheckBetterResult (TryResult tryResult)
        {
            if (!_reportBestFoundEnabled)
                return ;

            if (_BestTryResult == null || tryResult.FillPercent > _BestTryResult.FillPercent)
            {
                lock (_bestResultLock)
                {
                    _BestTryResult = tryResult;
                    RaiseBetterResultFound();
                }
            }
        }

        /// <summary>
        /// Descending by FillPercent, so the best attempt comes first.
        /// </summary>
        private int compareByFillPercentage(TryResult item1, TryResult item2)
        {
            if (item1 == item2)
                return 0;

            double p1 = item1.FillPercent;
            double p2 = item2.FillPercent;

            return -p1.CompareTo(p2);

        }

        /// <summary>
        /// FillPercent is read from the parcel once, when the result is built. IsTop lets a branch
        /// bypass the duplicate-prefix check.
        /// </summary>
        public class TryResult
        {
            public Parcel Parcel;
            public PlaceListResult Result;
            public double FillPercent;
            public DateTime RunAt = DateTime.Now;
            public bool IsTop = false;


            public TryResult(Parcel parcel, PlaceListResult result)
            {
                this.Parcel = parcel;
                this.Result = result;
                FillPercent = parcel.FilledVolumePercentage;
            }
        }

        /// <summary>
        /// MaxSeconds limits the thorough-look loop of Optimize as a whole; each
        /// OptimizeOptions.MaxSeconds limits a single look.
        /// </summary>
        public class OptimizerOptions
        {
            public OptimizeOptions FirstLookOptions = new OptimizeOptions { MaxSeconds = 5, TopBranchTreshold = 81 };
            public OptimizeOptions ThoroughLookOptions = new OptimizeOptions { MaxSeconds = 5*60, TopBranchTreshold = 85, MaxMainBranches = 1000, MaxMainBranchVariations = 100, LookDeeper = true };
            public bool ThoroughLookEnabled = true;
            public bool ThoroughLookContinually = true;

            public int MaxSeconds = 300;
        }
        /// <summary>
        /// Per-look settings. MaxMainBranches attempts run first and TopMainBranches of them are
        /// kept. Each kept branch gets MaxMainBranchVariations attempts, of which TakeVariations
        /// are kept. TopBranchTreshold is the fill above which attempts start being collected
        /// early.
        /// </summary>
        public class OptimizeOptions
        {
            public int MaxMainBranches = 50;
            public int TopMainBranches = 20;
            public double TopBranchTreshold = 85;
            public int MaxMainBranchVariations = 5;
            public int TakeVariations = 2;
            public int MaxSeconds = 5;

            public bool LookDeeper = false;
        }
        #region private

        private void ResetProgressCounter()
        {
            // atomicky reset
            Interlocked.Exchange(ref _progressCounter, 0);
        }
        private void IncProgressCounter()
        {
            // atomicke zvyseni

            Interlocked.Increment(ref _progressCounter);
        }
        
        private void IncProgressCounter(int dif)
        {
            // atomicke zvyseni

            Interlocked.Add(ref _progressCounter, dif);
        }
        
        private void IncDuplicityCounter()
        {
            // atomicke zvyseni

            Interlocked.Increment(ref _duplicityCounter);
        }
        

        /// <summary>
        /// Narrows the 64-bit counter to int for the event arguments.
        /// </summary>
        private int GetProgressCounter()
        {
            // atomicke cteni 
            long res = Interlocked.Read(ref _progressCounter);
            return (int)res;
        }
        #endregion private
    }
}
