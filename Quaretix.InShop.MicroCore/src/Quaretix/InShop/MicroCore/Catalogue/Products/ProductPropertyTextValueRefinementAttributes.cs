using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// A text value of a product's refined property, with its charge and picture.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ProductPropertyTextValueRefinementAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProductPropertyRefinement = int.MinValue;
		public int IDPropertyTextValue = int.MinValue;
		public bool IsDefault = false;
		public double ExtraCharge = int.MinValue;
		public string Picture = string.Empty;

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
