namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// The pictures of a shop object.
    /// </summary>
    public class InShopPicture
    {
        /// <summary>
        /// Which picture: the thumbnail or the big picture (the image types of an ImageListBox).
        /// </summary>
        public enum PictureImageType : short
        {
            Thumbnail = 1,
            Picture = 2
        }
    }
}
