namespace Quaretix.InShop.BusinessLayer.BusinessConfig
{
    /// <summary>
    /// A constraint name with an SQL operator ("=", "&lt;&gt;", "&lt;" ...), used to find an applied condition.
    /// </summary>
    public class WhereConstraint
    {
        public string Constraint { get; set; }

        public string Operator { get; set; }
    }
}
