namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marks the link objects that put a product into a component group.
	/// </summary>
	public interface IComponentInComponentGroup
	{
		Product Product { get; }
	}
}
