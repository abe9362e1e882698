/*
 * One row pairing a payment method ID with a delivery method ID, keyed by IDRow. Each ID starts at
 * int.MinValue until set.
 */
using Quaretix.InShop.MicroCore;
using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer
{	
	public class PaymentDeliveryComboAttributes:BaseAttributes
	{
		public override int GetPrimaryKey()
		{
			return IDRow;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDRow = Value;
		}

		public int IDRow = int.MinValue;
		public int IDPaymentMethod = int.MinValue;
		public int IDDeliveryMethod = int.MinValue;
	}
}
