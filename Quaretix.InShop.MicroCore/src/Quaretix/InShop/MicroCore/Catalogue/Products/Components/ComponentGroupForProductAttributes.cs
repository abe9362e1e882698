using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	/// <summary>
	/// A component group as used by one assembled product.
	/// IDComponentGroupForProduct is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ComponentGroupForProductAttributes : BaseAttributes
	{
		public int IDComponentGroupForProduct = int.MinValue;
		public int IDProductAssembly = int.MinValue;
		public int IDComponentGroup = int.MinValue;
		public int GroupOrdering = int.MinValue;
		public bool Required = false;
		public bool CanChooseMoreParts = false;
		public bool CanChooseDifferentAmountThanDefault = false;
		public double DefaultAmount = int.MinValue;
		public short ChoosingMethod = 0;

		public override int GetPrimaryKey()
		{
			return IDComponentGroupForProduct;
		}

		public override void SetPrimaryKey(int Value)
		{
			IDComponentGroupForProduct = Value;
		}
	}
}
