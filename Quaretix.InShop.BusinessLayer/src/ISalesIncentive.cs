namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A special sales incentive of a cart.
	/// </summary>
	public interface ISalesIncentive
	{
	}
}
