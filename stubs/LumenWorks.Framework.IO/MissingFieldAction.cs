// Stand-in for the outside CSV reader library (LumenWorks-style API): what a short record gives.
namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// What reading a field past the end of a short record gives.
    /// </summary>
    public enum MissingFieldAction
    {
        /// <summary>
        /// An exception.
        /// </summary>
        ParseError,
        /// <summary>
        /// An empty string.
        /// </summary>
        ReplaceByEmpty
    }
}
