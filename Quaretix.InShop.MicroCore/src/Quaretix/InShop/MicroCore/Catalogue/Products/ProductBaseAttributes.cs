/*
 * Holds the language-independent base data of a product: catalogue number, type and kind codes,
 * guarantee and delivery time, packing rules, and five numeric and three date slots. The key
 * accessors map onto IDProductBase, which ProductAttributes.IDProductBase refers to.
 */
using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// The language-independent base data of a product.
	/// IDProductBase is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ProductBaseAttributes : BaseAttributes
	{
		public int IDProductBase = int.MinValue;
		public string CatalogueNumber = string.Empty;
		/// <summary>
		/// Type and Kind are short codes that start at 0, so 0 is both the default and a possible
		/// stored code.
		/// </summary>
		public short Type = 0;
		public short Kind = 0;
		public double Guarantee = int.MinValue;
		public double DeliveryTime = int.MinValue;
		public double PiecesInPackage = int.MinValue;
		public bool AllInOnePack = false;
		public bool AlwaysSeparatePack = false;
		/// <summary>
		/// Number1 to Number5 start at int.MinValue converted to double, -2147483648.0, and Date1
		/// to Date3 at DBEngine.DATETIME_NULL_VALUE.
		/// </summary>
		public double Number1 = int.MinValue;
		public double Number2 = int.MinValue;
		public double Number3 = int.MinValue;
		public double Number4 = int.MinValue;
		public double Number5 = int.MinValue;
		public DateTime Date1 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date2 = DBEngine.DATETIME_NULL_VALUE;
		public DateTime Date3 = DBEngine.DATETIME_NULL_VALUE;

		public override int GetPrimaryKey()
		{
			return IDProductBase;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDProductBase = Value;
		}
	}
}
