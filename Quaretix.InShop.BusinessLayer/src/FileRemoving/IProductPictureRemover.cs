namespace Quaretix.InShop.BusinessLayer.FileRemoving
{
	/// <summary>
	/// Removes a product picture file that was replaced.
	/// </summary>
	public interface IProductPictureRemover : IFileRemover
	{
		void RemovePicture(Product product, string fileName, BusinessCore.EnumProductPicture pictureType);
	}
}
