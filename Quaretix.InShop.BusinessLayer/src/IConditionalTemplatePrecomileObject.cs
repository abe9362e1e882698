namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// An exported object that may require the shop's templates to be precompiled.
	/// </summary>
	public interface IConditionalTemplatePrecomileObject
	{
		bool TemplatePrecompileRequired { get; }
	}
}
