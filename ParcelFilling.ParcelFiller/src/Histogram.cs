using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using ParcelFilling.ParcelInterfaces;


namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Live updates histogram of values added to it
    /// </summary>
    public class Histogram : IHistogram
    {

        protected HistogramRange[] _Ranges;
        private int _TotalHits = 0;
        private float _Min, _Max, _Step;
        private float? _MaxPercent;

        /// <summary>
        /// Creates histogram in range 0-100 with step 1
        /// </summary>
        public Histogram()
            : this(0, 100, 1)
        {
        }

        /// <summary>
        /// Creates new histogram for specified min-max range and with specified step between values
        /// </summary>
        public Histogram(float min, float max, float step)
        {
            // MinHit starts at max and MaxHit starts at 0, so the first hit replaces MinHit.
            // Negative values never update MaxHit.
            MinHit = max;
            
            // Number of buckets, rounded up. For example, 0..100 with step 1 gives 100 buckets,
            // and 0..10 with step 3 gives 4.
            int ranges = (int)Math.Ceiling((max - min) / step);
            if ((ranges * step) + min < max) ranges++;
            _Ranges = new HistogramRange[ranges];
            _Step = step;
            _Min = min;

            float previousMax = min;
            int iter = 0;
            // Accumulating a float step can drift, so the loop runs by bucket count and every
            // slot is filled.
            for (float i = min + step; iter < _Ranges.Length; i += step)
            {
                if (iter >= _Ranges.Length)
                    break;
                // The last bucket is capped at max, so 0..10 with step 3 ends with the bucket (9,
                // 10].
                HistogramRange range = new HistogramRange(this, previousMax, iter == _Ranges.Length - 1 ? max : Math.Min(i, max));
                _Ranges[iter] = range;
                previousMax = range.Max;
                iter++;
            }

            // Max becomes the upper edge of the last bucket created, which is the requested max.
            _Max = previousMax;
        }

        /// <summary>
        /// Gets minimal value inside
        /// </summary>
        public float Min
        {
            get
            {
                return _Min;
            }
        }

        /// <summary>
        /// Gets maximal value inside
        /// </summary>
        public float Max
        {
            get
            {
                return _Max;
            }
        }

        /// <summary>
        /// Gets step between simple values in the value scale (0 - means all values)
        /// </summary>
        public float Step
        {
            get
            {
                return _Step;
            }
        }

        /// <summary>
        /// Gets total number of values inside the histogram
        /// </summary>
        public int TotalHits
        {
            get
            {
                return _TotalHits;
            }
        }

        /// <summary>
        /// Gets the minimal value that was hit
        /// </summary>
        public float MinHit { get; private set; }

        /// <summary>
        /// Gets maximal value that was hit
        /// </summary>
        public float MaxHit { get; private set; }

        /// <summary>
        /// Gets all histogram ranges
        /// </summary>
        public IEnumerable<IHistogramRange> Ranges
        {
            get { return _Ranges.Cast<IHistogramRange>(); }
        }

        /// <summary>
        /// Gets maximal percentage that is captured by any range
        /// </summary>
        public float MaxPercent
        {
            get
            {
                if (!_MaxPercent.HasValue)
                {
                    float maxPercent = 0;
                    foreach (var item in _Ranges)
                    {
                        if (item != null && item.Percent > maxPercent)
                            maxPercent = item.Percent;
                    }
                    // The value is cached until further hits are added.
                    _MaxPercent = maxPercent;
                }

                return _MaxPercent.Value;
            }
        }

        /// <summary>
        /// Adds the value to the range it falls to
        /// </summary>
        /// <param name="value"></param>
        public void AddHit(float value)
        {
            // Values outside Min..Max are dropped and are not counted in TotalHits. Because
            // buckets are open at Min, a value equal to Min is counted in the first bucket.
            if (value < Min || value > Max)
                return;

            // Locks the histogram itself, so the total, the extremes and the bucket count change
            // together for concurrent callers.
            lock (this)
            {
                _TotalHits++;
                _MaxPercent = null;
                if (value < MinHit)
                    MinHit = value;
                if (value > MaxHit)
                    MaxHit = value;
                foreach (var range in _Ranges)
                {
                    if (value == Min || range.Contains(value))
                    {
                        range.AddHit();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Finds range for specified value
        /// </summary>
        public IHistogramRange FindRange(float value)
        {
            if (value < _Min || value > _Max)
                return null;

            if (_Step == 1)
            {
                // Fast path when the step is 1: value 5.5 with Min 0 gives index 5, the bucket (5,
                // 6]. An exact integer value such as 6 fails Contains on that index and falls back
                // to the linear scan.
                int index = (int)(value - _Min);
                if (index >= 0 && index < _Ranges.Length)
                {
                    var range = _Ranges[index];
                    if (range.Contains(value))
                        return range;
                }
            }

            foreach (var range in _Ranges)
            {
                if (range.Contains(value))
                {
                    return range;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds range for the value with specified minimum and maximum
        /// </summary>
        protected HistogramRange FindRange(float min, float max)
        {
            if (min < _Min || max > _Max)
                return null;

            // Step-1 buckets are found by a value just inside the bucket, which avoids comparing
            // float edges for equality.
            if (_Step == 1 && max == min + 1)
            {
                return FindRange(min + 0.1f) as HistogramRange;
            }

            foreach (var range in _Ranges)
            {
                if (range.Min == min && range.Max == max)
                {
                    return range;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds points from another histogram into current one
        /// </summary>
        public void AddHistogram(Histogram histogram)
        {
            // Merges without locking, and adds the other histogram's total even when some of its
            // buckets have no match here.
            _TotalHits += histogram.TotalHits;
            _MaxPercent = null;
            if (histogram.MinHit < MinHit)
                MinHit = histogram.MinHit;
            if (histogram.MaxHit > MaxHit)
                MaxHit = histogram.MaxHit;

            // Casting to HistogramRange throws if the other histogram ever holds a bucket of
            // another type.
            foreach (HistogramRange otherRange in histogram.Ranges)
            {
                var range = FindRange(otherRange.Min, otherRange.Max);
                if (range != null)
                {
                    range.AddHits(otherRange.Hits);
                }
            }
        }

        /// <summary>
        /// Clones histogram including all hits
        /// </summary>
        public IHistogram Clone()
        {
            // Buckets are matched by their edges. A clone with the same settings gets the same
            // edges, so every hit carries over.
            Histogram result = new Histogram(_Min, _Max, _Step);
            result.AddHistogram(this);
            return result;
        }

        /// <summary>
        /// Clones histogram including all hits. The new histogram will have specified range and step - in that case, hits are redistributed to new ranges accordingly
        /// </summary>
        public IHistogram Clone(float min, float max, float step)
        {
            // Falls back to an exact copy when the requested layout cannot be built by merging
            // whole buckets: a step below 1, a range outside this one, or a finer step.
            if (step < 1 || min < _Min || max > _Max)
                return Clone();

            if (step == _Step && min == _Min && max == _Max)
                return Clone();

            if (step < _Step)
                return Clone();

            Histogram result = new Histogram(min, max, step);
            result._TotalHits = _TotalHits;
            result.MinHit = MinHit;
            result.MaxHit = MaxHit;

            foreach (var otherRange in this._Ranges)
            {
                // Each source bucket is placed into the target bucket that contains a point just
                // above its lower edge. This assumes source buckets are at least 0.1 wide and do
                // not straddle target edges.
                var range = result.FindRange(otherRange.Min + 0.1f) as HistogramRange;
                if (range != null)
                {
                    range.AddHits(otherRange.Hits);
                }
            }

            return result;
        }

    }
}
