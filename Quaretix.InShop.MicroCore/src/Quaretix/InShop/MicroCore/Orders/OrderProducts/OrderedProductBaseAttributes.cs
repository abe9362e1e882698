/*
 * Holds the product data copied into an order line: numbers, names for the customer and for the
 * merchant, unit, pieces, prices, catalogue prices, the VAT rate id and value, storeroom and free
 * text fields. The key accessors map onto IDOrderedProductBase.
 */
using System;

namespace Quaretix.InShop.MicroCore.Orders.OrderProducts
{
	/// <summary>
	/// The product data copied into an order line.
	/// IDOrderedProductBase is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class OrderedProductBaseAttributes : BaseAttributes
	{
		public int IDOrderedProductBase = int.MinValue;
		public string ProductNo = string.Empty;
		public string CatalogueNumber = string.Empty;
		public string EAN = string.Empty;
		public string ProductNameForCust = string.Empty;
		public string ProductNameForMerch = string.Empty;
		public string MeasurementUnit = string.Empty;
		/// <summary>
		/// Pieces and all prices start at int.MinValue converted to double, -2147483648.0, so an
		/// uncopied value stays distinct from 0.
		/// </summary>
		public double Pieces = int.MinValue;
		public double PiecePrice = int.MinValue;
		public double PiecePriceWithVAT = int.MinValue;
		public double AllPiecesPrice = int.MinValue;
		public double AllPiecesPriceWithVAT = int.MinValue;
		public double CataloguePrice = int.MinValue;
		public double CataloguePriceWithVAT = int.MinValue;
		/// <summary>
		/// Both the VAT rate id and its numeric rate are kept, so the line keeps its rate value
		/// even if the rate row it points to is later changed.
		/// </summary>
		public int IDVATRate = int.MinValue;
		public double VATRate = int.MinValue;
		public int IDStoreroom = int.MinValue;
		public string ExtraPay = string.Empty;
		public string IDES = string.Empty;
		public string IDES2 = string.Empty;
		public string ESData = string.Empty;
		public string UserField1 = string.Empty;
		public string UserField2 = string.Empty;
		public string UserField3 = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDOrderedProductBase;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderedProductBase = Value;
		}
	}
}
