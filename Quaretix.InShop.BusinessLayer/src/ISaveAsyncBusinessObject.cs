namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Marks business objects that support the asynchronous save path; SaveAsync of any other
	/// object falls back to the synchronous Save.
	/// </summary>
	public interface ISaveAsyncBusinessObject
	{
	}
}
