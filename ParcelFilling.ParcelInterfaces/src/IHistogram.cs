using System;
using System.Collections.Generic;

namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// Hystogram
    /// <para>Содержит интервалы и их значения</para>
    /// </summary>
    public interface IHistogram
    {
        /// <summary>
        /// Min
        /// </summary>
        float Min { get; }

        /// <summary>
        /// Max
        /// </summary>
        float Max { get; }

        /// <summary>
        /// Hits - total count of samples
        /// </summary>
        int TotalHits { get; }

        /// <summary>
        /// histogram range minimum sample
        /// </summary>
        float MinHit { get; }

        //histogram range maximum sample
        float MaxHit { get; }

        /// <summary>
        /// Maximum percentage over all ranges
        /// <para>Similar to largest element from array</para>
        /// </summary>
        float MaxPercent { get; }

        /// <summary>
        /// Range - Hystogram range
        /// <para>Similar to Array</para>
        /// </summary>
        IEnumerable<IHistogramRange> Ranges { get; }

        /// <summary>
        /// Step - Hystogram step
        /// </summary>
        float Step { get; }

        /// <summary>
        /// Create clone
        /// </summary>
        /// <returns></returns>
        IHistogram Clone();

        /// <summary>
        /// Copies the histogram with new bounds and step.
        /// </summary>
        IHistogram Clone(float min, float max, float step);

        /// <summary>
        /// Returns the interval that holds the given value.
        /// </summary>
        IHistogramRange FindRange(float value);
    }
}
