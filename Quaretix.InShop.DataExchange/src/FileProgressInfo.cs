/*
 * Holds a byte count for progress reports and formats it as a readable size.
 */
namespace Quaretix.InShop.DataExchange
{
    public class FileProgressInfo
    {
        public long Size;
        /// <summary>
        /// Set by callers; nothing in this class reads it.
        /// </summary>
        public bool IsFileSize;

        public FileProgressInfo(long position)
        {
            Size = position;
        }
        /// <summary>
        /// Chooses the unit by threshold: below 1024 bytes the raw number without a unit, below 1
        /// MiB kB, below 900 MiB MB, and otherwise GB, with fewer decimals as the value grows.
        /// Example: 1536 gives 1.5 kB and 950 MiB gives 0.93 GB. The current culture decides the
        /// decimal separator.
        /// </summary>
        public override string ToString()
        {
            double _ByteSize = Size / 1024d;

            if (_ByteSize < 1)
                return Size.ToString();
            else if (_ByteSize < 1024)
            {
                if (_ByteSize < 1)
                    return _ByteSize.ToString("F2") + " kB";
                else if (_ByteSize < 20)
                    return _ByteSize.ToString("F1") + " kB";
                else
                    return _ByteSize.ToString("F0") + " kB";
            }
            else
            {
                _ByteSize = Size / 1024d / 1024d;

                if (_ByteSize < 900)
                {
                    if (_ByteSize < 1)
                        return _ByteSize.ToString("F2") + " MB";
                    else if (_ByteSize < 20)
                        return _ByteSize.ToString("F1") + " MB";
                    else
                        return _ByteSize.ToString("F0") + " MB";
                }
                else
                {
                    _ByteSize = Size / 1024d / 1024d / 1024d;

                    if (_ByteSize < 5)
                        return _ByteSize.ToString("F2") + " GB";
                    else if (_ByteSize < 20)
                        return _ByteSize.ToString("F1") + " GB";
                    else                    
                            return _ByteSize.ToString("F0") + " GB";                   
                }
            }
        }
    }
}
