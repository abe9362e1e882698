using System;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Allows store an EnumActionCategory-Guid subactionId pairs to re-use the subactionIds.
    /// The use case: The action can be divided to more exchanges, but each exchange can use the same subactionId.
    /// </summary>
    public interface ISubactionsByCategories
    {
        /// <summary>
        /// Returns a subaction ID for the category. Implementations can return the same ID again so
        /// that several exchanges of one action share it.
        /// </summary>
        Guid GetNextSubactionId(EnumActionCategory category);
    }
}
