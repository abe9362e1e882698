using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products.Components
{
	/// <summary>
	/// The default product of a component group of an assembled product.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class DefaultComponentForCompGroupAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDComponentGroupForProduct = int.MinValue;
		public int IDProduct = int.MinValue;
		public bool IsDefault = false;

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
