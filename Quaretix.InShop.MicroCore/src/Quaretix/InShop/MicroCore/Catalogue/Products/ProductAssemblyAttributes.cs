using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// Assembly settings of a product made of components.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ProductAssemblyAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProduct = int.MinValue;
		public bool CanChooseFromAllParts = false;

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
