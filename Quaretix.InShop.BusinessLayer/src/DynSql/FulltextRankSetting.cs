using System;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// How fulltext matches are ranked.
    /// </summary>
    public class FulltextRankSetting
    {
        /// <summary>
        /// A match in the name ranks like any other match.
        /// </summary>
        public bool FlatRankForName { get; set; }

        /// <summary>
        /// Reads "FlatRankForName=true" (';'-separated "name=value" pairs).
        /// </summary>
        public static FulltextRankSetting CreateFromString(string setting)
        {
            FulltextRankSetting result = new FulltextRankSetting();
            foreach (string pair in setting.Split(';'))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), "FlatRankForName", StringComparison.OrdinalIgnoreCase))
                    result.FlatRankForName = parts[1].Trim() == "1" || string.Equals(parts[1].Trim(), "true", StringComparison.OrdinalIgnoreCase);
            }
            return result;
        }
    }
}
