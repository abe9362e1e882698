namespace ParcelFilling.ParcelInterfaces
{
    /// <summary>
    /// Hystogram range
    /// <para>Контролирует каждый рекод из таблицы</para>
    /// <para>Similar to Element from array</para>
    /// </summary>
    public interface IHistogramRange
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
        /// Hits - sample in range
        /// </summary>
        int Hits { get; }

        /// <summary>
        /// Percentage by hits
        /// </summary>
        float Percent { get; }
    }
}
