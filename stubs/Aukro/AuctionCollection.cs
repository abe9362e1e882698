// Stand-in for the outside Aukro auction module: a list of auctions.
using System.Collections.Generic;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Auctions of a provider.
    /// </summary>
    public class AuctionCollection : List<Auction>
    {
        /// <summary>
        /// The auctions not yet verified and offered on the portal.
        /// </summary>
        public AuctionCollection GetNewAuctions()
        {
            AuctionCollection result = new AuctionCollection();
            result.AddRange(FindAll(a => !a.IsVerified));
            return result;
        }
    }
}
