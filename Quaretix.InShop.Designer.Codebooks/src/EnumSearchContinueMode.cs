namespace Quaretix.InShop.Designer.Codebooks
{
    /// <summary>
    /// What the list's search does after the last row of a page: stop, go on on the next pages, or
    /// start again on the first page.
    /// </summary>
    public enum EnumSearchContinueMode
    {
        NOTCONTINUE,
        CONTINUEONNEXTPAGE,
        CONTINUEFROMSTART
    }
}
