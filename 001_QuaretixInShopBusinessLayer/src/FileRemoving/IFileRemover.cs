namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes files an object no longer uses; the host supplies one per object type
	/// (IGetFileRemover).
	/// </summary>
	public interface IFileRemover
	{
	}
}
