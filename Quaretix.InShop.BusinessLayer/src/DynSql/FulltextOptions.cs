namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// Settings of a query's fulltext search.
    /// </summary>
    public class FulltextOptions
    {
        /// <summary>
        /// Search one field that holds all the searched texts.
        /// </summary>
        public bool UseCommonFulltextField { get; set; }

        public FulltextRankSetting RankSetting { get; set; } = new FulltextRankSetting();
    }
}
