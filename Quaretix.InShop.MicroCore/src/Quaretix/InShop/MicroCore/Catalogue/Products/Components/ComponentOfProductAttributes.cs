/*
 * Holds one component row of an assembled product: which product it is, how much of it goes in,
 * its own price and VAT price, and flags for how price, VAT, discount, weight and listing treat
 * it. The key accessors map onto IDComponentOfProduct.
 */
using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	/// <summary>
	/// One component (product) of an assembled product.
	/// IDComponentOfProduct is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ComponentOfProductAttributes : BaseAttributes
	{
		public int IDComponentOfProduct = int.MinValue;
		public int IDProductAssembly = int.MinValue;
		public int IDProduct = int.MinValue;
		/// <summary>
		/// Amount, Price and PriceWithVAT start at int.MinValue converted to double, -2147483648.0,
		/// so code that checks for unset values must compare against that number.
		/// </summary>
		public double Amount = int.MinValue;
		public bool GroupPart = false;
		public double Price = int.MinValue;
		public double PriceWithVAT = int.MinValue;
		public bool UseGivenPrice = false;
		public short PriceRounding = 0;
		public bool UseAssemblyPriceList = false;
		public bool UseComponentVATOnAssembly = false;
		public short ComponentDiscountApplyWay = 0;
		public bool ForceAssemblyAsService = false;
		public bool IncludeInWeightCalculation = false;
		public bool ShowInComponentList = false;

		public override int GetPrimaryKey()
		{
			return IDComponentOfProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentOfProduct = Value;
		}
	}
}
