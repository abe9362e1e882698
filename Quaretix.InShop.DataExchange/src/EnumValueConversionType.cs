using System.Linq;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// How a value is converted while being transferred; the numbers are stored values and must not
    /// change.
    /// </summary>
    public enum EnumValueConversionType
    {
        /// <summary>
        /// 1:1 no action 
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Full replace of value by table value
        /// </summary>
        FULLREPLACEBYTABLE = 1,

        /// <summary>
        /// There is a match by partial text in value
        /// </summary>
        PARTIALREPLACEBYTABLE = 2,

        /// <summary>
        /// There is match in searched values as substring
        /// </summary>
        CONTAINSBYTABLE = 3,

        /// <summary>
        /// Cull file name from URL
        /// </summary>
        FILENAMEFROMURL = 4,

        /// <summary>
        /// Get file name if is possibe or hash if not is possibe
        /// </summary>
        FILENAMEORHASHFROMURL = 5,

        /// <summary>
        /// Hex value hash
        /// </summary>
        HASH = 6,

        /// <summary>
        /// Add prefix
        /// </summary>
        ADDPREFIX = 7,

        /// <summary>
        /// Remove prefix
        /// </summary>
        REMOVEPREFIX = 8,

        /// <summary>
        /// Remove Sufix
        /// </summary>
        REMOVESUFIX = 9

    }
}
