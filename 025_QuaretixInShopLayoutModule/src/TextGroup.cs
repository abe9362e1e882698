namespace Quaretix.InShop.LayoutModule
{
    /// <summary>
    /// A group of user texts edited together (TagGroupFormHelper.ShowTextGroupForm hands it to the
    /// text form).
    /// </summary>
    public class TextGroup
    {
    }
}
