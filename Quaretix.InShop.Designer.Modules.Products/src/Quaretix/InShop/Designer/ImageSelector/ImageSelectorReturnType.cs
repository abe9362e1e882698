namespace Quaretix.InShop.Designer.ImageSelector
{
    /// <summary>
    /// What the image selector returned: a path of a local file or an address (URL).
    /// </summary>
    public enum ImageSelectorReturnType
    {
        Path,
        Url
    }
}
