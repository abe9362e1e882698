namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// How a group joins its conditions. None joins them as And; OrNot is true unless all of them hold.
    /// </summary>
    public enum EnumBindOperator
    {
        None,
        And,
        Or,
        OrNot,
        /// <summary>A group of its own (the user filters' OR level sits in one); its items join by AND.</summary>
        OrGroup,

        AND = And, and = And, opAnd = And,
        OR = Or, BO_OR = Or, BindOr = Or, opOr = Or, rbOr = Or,
        OR_NOT = OrNot
    }
}
