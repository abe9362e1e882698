namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// The currency and price list that imported prices go to (BusinessCore.SpecialPriceImportConds).
	/// </summary>
	public class SpecialPriceImportCond
	{
		public Currency ImportedCurrency;
		public PriceList ImportedPriceList;
	}
}
