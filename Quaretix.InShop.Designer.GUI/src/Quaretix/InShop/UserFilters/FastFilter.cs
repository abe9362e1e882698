namespace Quaretix.InShop.UserFilters
{
    /// <summary>
    /// A filter offered beside the search box under its caption; a built-in one (made by the
    /// module, not saved) cannot be edited or deleted.
    /// </summary>
    public class FastFilter
    {
        public FastFilter(Filter filter, string name)
        {
            Filter = filter;
            Name = name;
            BuiltIn = filter == null || filter.ID <= 0;
        }

        public Filter Filter { get; private set; }

        public string Name { get; set; }

        public bool BuiltIn { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
