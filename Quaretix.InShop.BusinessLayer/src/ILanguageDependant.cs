namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marks objects that hold texts per language.
	/// </summary>
	public interface ILanguageDependant
	{
	}
}
