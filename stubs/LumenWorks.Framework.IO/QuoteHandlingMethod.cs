// Stand-in for the outside CSV reader library (LumenWorks-style API): how quote characters are read.
namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// How the reader treats the quote character.
    /// </summary>
    public enum QuoteHandlingMethod
    {
        /// <summary>
        /// A field that starts with the quote is quoted (a doubled quote, or the escape character
        /// before a quote, stands for one quote inside); a quote anywhere else is plain text.
        /// </summary>
        NoneOutsideQuotes,

        /// <summary>
        /// A quote inside a quoted field must be escaped (doubled, or the escape character before it):
        /// quoted fields are read as with NoneOutsideQuotes.
        /// </summary>
        ForceToBeEscaped
    }
}
