// Stand-in for the outside Aukro auction module: the states of a product's auction.
namespace Quaretix.InShop.Modules.Aukro
{
    /// <summary>
    /// State of a product's auction on the portal.
    /// </summary>
    public enum EnumAuctionState
    {
        NotSent,
        Done,
        DoneWithProblem,
        Error
    }
}
