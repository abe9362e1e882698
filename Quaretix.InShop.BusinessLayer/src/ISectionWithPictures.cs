namespace Quaretix.InShop.BusinessLayer
{
	/// <summary>
	/// A settings section whose values name pictures; GlobalSettSection hands its picture calls to
	/// it.
	/// </summary>
	public interface ISectionWithPictures
	{
		PictureInfo[] GetPictureInfos();
		string GetPictureGuid(string Property);
		void SetPictureGuid(string Property, string guid);
		int GetPictureType(string Property);
		int GetPictureSubLevel(string Property);
		int GetPictureLevel(string Property);
	}
}
