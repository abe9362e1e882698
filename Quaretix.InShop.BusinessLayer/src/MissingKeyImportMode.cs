namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// What an import does with a key (external ID) that points to no object.
	/// </summary>
	public enum MissingKeyImportMode
	{
		ERROR = 0,
		IGNORE,
		CREATENEW,
		REPORT
	}
}
