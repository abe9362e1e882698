using System;
using Quaretix.InShop.DatabaseLayer;

namespace Quaretix.InShop.MicroCore.Orders.OrderProducts
{
	/// <summary>
	/// A property value the customer chose for an ordered product.
	/// IDDecidedProductProperty is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class DecidedProductPropertyAttributes : ISObjectBaseAttributes
	{
		public int IDDecidedProductProperty = int.MinValue;
		public int IDOrderedProductBase = int.MinValue;
		public int IDProperty = int.MinValue;
		public short Type = 0;
		public string PropertyNameForCust = string.Empty;
		public string PropertyNameForMerch = string.Empty;
		public int IDChosenTextValue = int.MinValue;
		public string ChosenStringValueForCust = string.Empty;
		public string ChosenStringValueForMerch = string.Empty;
		public bool ChosenBoolValue = false;
		public double ChosenFloatValue = int.MinValue;
		public DateTime ChosenDateValue = DBEngine.DATETIME_NULL_VALUE;
		public double Charge = int.MinValue;
		public double ChargeWithVat = int.MinValue;

		public override int GetPrimaryKey()
		{
			return IDDecidedProductProperty;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDDecidedProductProperty = Value;
		}
	}
}
