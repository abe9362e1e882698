namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes the files of a deleted URL reference (IFileRemover.RemoveFiles with the reference).
	/// </summary>
	public interface IURLReferenceFileRemover : IFileRemover
	{
	}
}
