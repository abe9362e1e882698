// Stand-in for the outside Aukro auction module: one auction of a product.
namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// One auction: its id, whether the portal accepted it, and the portal's message when not.
    /// </summary>
    public class Auction
    {
        public string UniqueID;
        public bool IsVerified;
        public string VerifyMessage;
    }
}
