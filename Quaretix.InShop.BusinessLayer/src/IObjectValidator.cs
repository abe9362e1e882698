namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Checks single objects against a licence restriction.
	/// </summary>
	public interface IObjectValidator
	{
		bool IsValid(BaseBusinessObject obj);
		void Validate(BaseBusinessObject obj);
	}
}
