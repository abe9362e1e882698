using System;

namespace Quaretix.InShop.MicroCore.Orders
{
	/// <summary>
	/// Stored fields of a delivery method.
	/// IDDeliveryMethod is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class DeliveryMethodAttributes : LangISObjectBaseAttributes
	{
		public int IDDeliveryMethod = int.MinValue;
		public int IDParentDelivery = int.MinValue;
		public short DeliveryType = 0;
		// a new method is for every account type, each bit set (end customer 1, company 2, dealer 4), as its editor
		// shows it: the editor's boxes each clear or set their own bit
		public short AccountType = 7;
		public int Ordering = int.MinValue;
		public bool UsageEnabled = false;
		public int IDPostageCurrency = int.MinValue;
		public int IDPostageVATRate = int.MinValue;
		public int IDPackingCurrency = int.MinValue;
		public int IDPackingVATRate = int.MinValue;
		public short PostageIntervalsBy = 0;
		public short PackingIntervalsBy = 0;
		public short IntervalBordersType = 0;
		public bool PostageByParcels = false;
		public bool AlwaysUsePostageLumpPrice = false;
		public bool AlwaysUsePackingLumpPrice = false;
		public double PackingLumpPrice = int.MinValue;
		public double PackingLumpPriceWithVAT = int.MinValue;
		public bool MustSetPostageAndPackingPrices = false;
		public double MinWeight = int.MinValue;
		public double MaxWeight = int.MinValue;
		public double MinSize = int.MinValue;
		public double MaxSize = int.MinValue;
		public short MinMaxSizeType = 0;
		public short UsageWithProductKinds = 0;
		public int AllowedForProductKinds = int.MinValue;
		public short AllowedForProductKindsMode = 0;
		public int DisabledForProductKinds = int.MinValue;
		public short DisabledForProductKindsMode = 0;

		public override int GetPrimaryKey()
		{
			return IDDeliveryMethod;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDDeliveryMethod = Value;
		}
	}
}
