/*
 * Holds the stored fields of a payment method: parent, type codes, ordering, currency and VAT
 * rate, the price and discount it adds, and the order-price limits it applies to. The key
 * accessors map onto IDPaymentMethod.
 */
using System;

namespace Quaretix.InShop.MicroCore.Orders
{
	/// <summary>
	/// Stored fields of a payment method.
	/// IDPaymentMethod is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PaymentMethodAttributes : LangISObjectBaseAttributes
	{
		public int IDPaymentMethod = int.MinValue;
		public int IDParentPayment = int.MinValue;
		public short PaymentType = 0;
		public short AccountType = 0;
		public int Ordering = int.MinValue;
		public bool UsageEnabled = false;
		public int IDCurrency = int.MinValue;
		public int IDVATRate = int.MinValue;
		public double PaymentPrice = int.MinValue;
		public double PaymentPriceWithVat = int.MinValue;
		public double PaymentDiscount = int.MinValue;
		/// <summary>
		/// MinPrice and MaxPrice start at int.MinValue converted to double, -2147483648.0;
		/// MinMaxPriceWithVat says whether the limits are compared with or without VAT.
		/// </summary>
		public double MinPrice = int.MinValue;
		public double MaxPrice = int.MinValue;
		public bool MinMaxPriceWithVat = false;
		public bool QueryForPaymentState = false;

		public override int GetPrimaryKey()
		{
			return IDPaymentMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDPaymentMethod = Value;
		}
	}
}
