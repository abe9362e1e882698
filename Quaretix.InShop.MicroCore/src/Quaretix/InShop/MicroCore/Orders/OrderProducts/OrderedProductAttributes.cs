/*
 * Holds one product line of an order: its order, its copied base data, the product, piece counts,
 * prices, discounts, exchange rate, guarantee, points and state flags. The key accessors map onto
 * IDOrderedProduct.
 */
using System;

namespace Quaretix.InShop.MicroCore.Orders.OrderProducts
{
	/// <summary>
	/// One ordered product of an order.
	/// IDOrderedProduct is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class OrderedProductAttributes : ISObjectBaseAttributes
	{
		public int IDOrderedProduct = int.MinValue;
		public int IDOrder = int.MinValue;
		/// <summary>
		/// IDOrderedProductBase links to an OrderedProductBaseAttributes row, which holds the
		/// copied product data.
		/// </summary>
		public int IDOrderedProductBase = int.MinValue;
		public int IDProduct = int.MinValue;
		/// <summary>
		/// Pieces and CustomerPieces are separate fields, so the count a customer asked for can
		/// differ from the count in the order.
		/// </summary>
		public double Pieces = int.MinValue;
		public double CustomerPieces = int.MinValue;
		public double PiecePrice = int.MinValue;
		public double PiecePriceWithVAT = int.MinValue;
		public double AllPiecesPrice = int.MinValue;
		public double AllPiecesPriceWithVAT = int.MinValue;
		public double OtherDiscountsValue = int.MinValue;
		public double OtherDiscountsValueWithVat = int.MinValue;
		public double ExchangeRateUsedForConversion = int.MinValue;
		public double Guarantee = int.MinValue;
		public bool AsGift = false;
		public bool BuyedForPoints = false;
		public double PriceInPoints = int.MinValue;
		public bool Cancelled = false;
		public bool WasInOriginalOrder = false;

		public override int GetPrimaryKey()
		{
			return IDOrderedProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDOrderedProduct = Value;
		}
	}
}
