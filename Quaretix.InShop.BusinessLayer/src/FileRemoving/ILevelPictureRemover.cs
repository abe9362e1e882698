namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes a level picture file that was replaced; details go to the remover's log.
	/// </summary>
	public interface ILevelPictureRemover : IFileRemover
	{
		void RemovePicture(Level level, string fileName, BusinessCore.EnumProductPicture pictureType, string details = null);
	}
}
