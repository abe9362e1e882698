using System;

namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Hands out the file remover of an object type (BusinessCore.FileRemovers); null when there is
	/// none.
	/// </summary>
	public interface IGetFileRemover
	{
		IFileRemover GetFileRemover(Type type);
	}
}
