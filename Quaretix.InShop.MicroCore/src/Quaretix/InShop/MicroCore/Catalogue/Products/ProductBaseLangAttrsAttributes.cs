using System;

namespace Quaretix.InShop.MicroCore.Catalogue.Products
{
	/// <summary>
	/// The texts of a product base in one language.
	/// IDRow is the primary key (int.MinValue until the record is stored).
	/// </summary>
	[Serializable]
	public class ProductBaseLangAttrsAttributes : BaseAttributes
	{
		public int IDRow = int.MinValue;
		public int IDProductBase = int.MinValue;
		public int IDLanguage = int.MinValue;
		public bool Disabled = false;
		public string Name = string.Empty;
		public string EnhancedName = string.Empty;
		public string Description = string.Empty;
		public string EnhancedDescription = string.Empty;
		public string FriendlyName = string.Empty;
		public string AutoFriendlyName = string.Empty;
		public string OldUrl = string.Empty;
		public string Title = string.Empty;
		public string Keywords = string.Empty;
		public string PageDescription = string.Empty;
		public string Text1 = string.Empty;
		public string Text2 = string.Empty;
		public string Text3 = string.Empty;
		public string Text4 = string.Empty;
		public string Text5 = string.Empty;
		public string Text6 = string.Empty;
		public string Text7 = string.Empty;
		public string Text8 = string.Empty;
		public string Text9 = string.Empty;
		public string Text10 = string.Empty;

		/// <summary>
		/// True when the row holds no text at all (every string field is empty), so it carries no
		/// translation of the product.
		/// </summary>
		public bool IsEmpty()
		{
			foreach (System.Reflection.FieldInfo f in GetType().GetFields())
			{
				if (f.FieldType == typeof(string) && !string.IsNullOrEmpty((string)f.GetValue(this))) return false;
			}
			return true;
		}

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
