namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes the files of a deleted URL reference.
	/// </summary>
	public interface IURLReferenceFileRemover : IFileRemover
	{
		void RemoveFiles(URLReference reference, string reason);
	}
}
