namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A selected component of an assembly, priced by PricesForComponent for its assembly
	/// (SelectedProduct).
	/// </summary>
	public interface ICompItemForPriceCalc : ISubItemForPriceCalc, Quaretix.InShop.Modules.IInShopItem
	{
		ComponentOfProduct ComponentOfProduct { get; }
		IItemForPriceCalc SelectedProduct { get; }
		ComponentDiscountCollection ComponentDiscounts { get; }
		Quaretix.InShop.Modules.PriceModule.PricesForComponent ComponentPrices { get; }
		CalcLog CalcLog { get; set; }
		/// <summary>
		/// The component's count within one assembly.
		/// </summary>
		double Count { get; }
		double BasicPrice { get; }
		double BasicPriceWithVat { get; }
		double CataloguePrice { get; }
		double CataloguePriceWithVat { get; }
		void RecalculateCompPrice(double cartAmount);
	}
}
