using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	/// <summary>
	/// Membership of a product in a component group.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ComponentInComponentAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDComponentGroup = int.MinValue;
		public int IDProduct = int.MinValue;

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
