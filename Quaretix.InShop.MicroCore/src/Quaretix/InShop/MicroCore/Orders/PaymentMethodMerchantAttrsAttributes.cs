using System;

namespace Quaretix.InShop.MicroCore.Orders
{
	/// <summary>
	/// One merchant setting (name = value) of a payment method.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class PaymentMethodMerchantAttrsAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDPaymentMethod = int.MinValue;
		public string Name = string.Empty;
		public string Value = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}
	}
}
