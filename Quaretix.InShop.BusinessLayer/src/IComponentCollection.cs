namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The selected components of an assembly.
	/// </summary>
	public interface IComponentCollection
	{
		int Count { get; }
		ICompItemForPriceCalc this[int Index] { get; }
	}
}
