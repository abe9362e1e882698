namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Counts the objects of one type against a licence limit (registered with
	/// BusinessCore.RegisterMaxCountValidator).
	/// </summary>
	public interface IMaxCountValidator
	{
		void IncAddedCount(BaseBusinessObject obj);
		void IncDeletedCount(BaseBusinessObject obj);
		void OnEdited(BaseBusinessObject obj);
		bool IsValid();
	}
}
