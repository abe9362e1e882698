namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Kolekce objektů reprezentujících identifikaci s jazykovými verzemi.
	/// </summary>
	public class LanguageDependantCollection : BasicCollection
	{
		/// <summary>
		/// Prazdny konstruktor
		/// </summary>
		public LanguageDependantCollection()
		{
		}
	}
}
