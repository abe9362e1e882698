// Stand-in for the outside Aukro auction module: an auction portal account.
namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// An account on an auction portal and the shop's auctions there. An empty UserName means no
    /// account is set up.
    /// </summary>
    public class AuctionProvider
    {
        public string UserName = string.Empty;

        public AuctionCollection Auctions = new AuctionCollection();

        /// <summary>
        /// Whether the account's login data are filled in.
        /// </summary>
        public bool CheckFillLoginData()
        {
            return !string.IsNullOrEmpty(UserName);
        }

        /// <summary>
        /// The state of the product's auction; null: the product has no auction (none is known
        /// here).
        /// </summary>
        public EnumAuctionState? GetAuctionStateOfProduct(int idProduct)
        {
            return null;
        }
    }
}
