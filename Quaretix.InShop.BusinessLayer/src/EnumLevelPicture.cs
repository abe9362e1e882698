namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// Picture types of a level (Level.GetPictureType).
	/// </summary>
	public enum EnumLevelPicture
	{
		Picture = 1,
		Thumbnail = 2,
		Banner = 3
	}
}
