// Stand-in for the outside Aukro auction module: the portal's service cannot be reached from
// here, so every auction is refused with that message and no orders are made.
using Quaretix.InShop.BusinessLayer;

namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// Talks to the auction portal for one provider: verifies and offers auctions, and makes the
    /// shop's orders from finished auctions (through the shop at url).
    /// </summary>
    public class AukroConnector
    {
        private const string NotReachable = "The auction portal is not reachable.";

        private readonly BusinessCore _core;
        private readonly AuctionProvider _provider;

        public string url;

        public AukroConnector(BusinessCore core, AuctionProvider provider)
        {
            _core = core;
            _provider = provider;
        }

        public bool verifikujAukci(Auction auction, out float cena, out string chyba)
        {
            cena = 0;
            chyba = NotReachable;
            return false;
        }

        public bool vystavAukci(Auction auction, out string chyba)
        {
            chyba = NotReachable;
            return false;
        }

        /// <summary>
        /// Without an account on the provider the answer is the error "loginempty".
        /// </summary>
        public AukroService3.RequestResult generateOrders()
        {
            AukroService3.RequestResult result = new AukroService3.RequestResult();
            result.Result = false;
            result.Error = string.IsNullOrEmpty(_provider.UserName) ? "loginempty" : NotReachable;
            return result;
        }
    }
}
