// Stand-in for the outside Aukro auction module: no portal account is set up on this machine.
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// The auction module of a shop: gives the shop's Aukro provider (account and auctions).
    /// </summary>
    public class AukroBaseModule
    {
        private readonly BusinessCore _core;

        public AukroBaseModule(BusinessCore core)
        {
            _core = core;
        }

        /// <summary>
        /// The shop's provider for aukro.cz; here without an account and without auctions.
        /// </summary>
        public AuctionProvider GetAukroczProvider()
        {
            return new AuctionProvider();
        }
    }
}
