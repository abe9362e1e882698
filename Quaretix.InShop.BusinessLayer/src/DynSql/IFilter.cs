namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// A node of a filter tree: a condition or a group of them.
    /// </summary>
    public interface IFilter
    {
        FilterBindOperator Parent { get; set; }

        string ToText();
    }
}
