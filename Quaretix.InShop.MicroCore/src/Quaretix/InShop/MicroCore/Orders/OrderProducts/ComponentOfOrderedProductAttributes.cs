using System;

namespace Quaretix.InShop.MicroCore.Orders.OrderProducts
{
	/// <summary>
	/// One component of an ordered assembled product.
	/// IDComponentOfOrderedProduct is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ComponentOfOrderedProductAttributes : BaseAttributes
	{
		public int IDComponentOfOrderedProduct = int.MinValue;
		public int IDOrderedProduct = int.MinValue;
		public int IDOrderedProductBase = int.MinValue;
		public int IDProduct = int.MinValue;
		public int IDComponentOfProduct = int.MinValue;
		public int IDComponentGroup = int.MinValue;
		public string ComponentGroupNameForCust = string.Empty;
		public string ComponentGroupNameForMerch = string.Empty;
		public string Guid = string.Empty;

		public override int GetPrimaryKey()
		{
			return IDComponentOfOrderedProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentOfOrderedProduct = Value;
		}
	}
}
