namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Size of the thumbnails an ImageListBox draws (the item height follows it).
    /// </summary>
    public enum EnumThumbnailSize
    {
        medium = 96,
        ThumbnailSizePreview = 160,
    }
}
