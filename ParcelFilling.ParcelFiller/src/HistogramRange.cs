using ParcelFilling.ParcelInterfaces;


namespace ParcelFilling.ParcelFiller
{
    /// <summary>
    /// Represents range of the histogram
    /// </summary>
    public class HistogramRange : IHistogramRange
    {
        private float _Min;
        private float _Max;
        private Histogram _Owner;

        public int Hits { get; set; }

        public HistogramRange(Histogram owner,float min, float max)
        {
            _Owner = owner;
            _Min = min;
            _Max = max;
        }

        /// <summary>
        /// Gets starting value
        /// </summary>
        public float Min
        {
            get
            {
               return _Min;
            }
        }

        /// <summary>
        /// Gets end value of the interval
        /// </summary>
        public float Max
        {
            get
            {
                return _Max;
            }
        }

        /// <summary>
        /// Increases hits - needs locking the owner before (because in addition, total hits needs needs to be increased)
        /// </summary>
        public void AddHit()
        {
            this.Hits++;
        }

        /// <summary>
        /// Increases hits - needs locking the owner before (because in addition, total hits needs needs to be increased)
        /// </summary>
        public void AddHits(int hits)
        {
            this.Hits += hits;
        }

        public bool Contains(float value)
        {
            // Ranges are open at Min and closed at Max, so a boundary value belongs to the lower
            // bucket, e.g. 2 falls in (1, 2].
            return value > Min && value <= Max;
        }

        /// <summary>
        /// Gets percentage of hits that fall into this range
        /// </summary>
        public float Percent
        {
            get
            {
                // Gives 0 when there are no hits, which avoids division by zero.
                if (_Owner != null && _Owner.TotalHits > 0)
                    return (100f * Hits) / _Owner.TotalHits;
                else
                    return 0;
            }
        }
    }

}
