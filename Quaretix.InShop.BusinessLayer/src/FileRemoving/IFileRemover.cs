namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes files an object no longer uses; the host supplies one per object type
	/// (IGetFileRemover). True when a file was removed; reason goes to the remover's log.
	/// </summary>
	public interface IFileRemover
	{
		bool RemoveFiles(BaseBusinessObject owner);
		bool RemoveFiles(BaseBusinessObject owner, string reason);
	}
}
