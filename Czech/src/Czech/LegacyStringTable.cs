namespace Czech
{
    /// <summary>
    /// The numbered texts read by Czech.GetString(int). The table is not in the tree, so it is
    /// empty and every numbered id gives an empty string.
    /// </summary>
    public class LegacyStringTable
    {
        public static readonly string[] strings = { };
    }
}
