/*
 * Holds a start offset, a finish offset and a source string as settable properties, with no checks
 * between them.
 */
namespace Quaretix.InShop.DataExchange
{
    class FilePosition
    {
        public long StartIndex { get; set; }
        public long FinishIndex { get; set; }

        public string Source { get; set; }

        public FilePosition()
        { }
    }
}
