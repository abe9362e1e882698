namespace Quaretix.InShop.Designer.Modules.Exchange
{
    /// <summary>
    /// Which settings a catalogue import starts from: the last ones used or new ones.
    /// </summary>
    public enum ProfileSelectionEnum
    {
        LAST,
        CreateNew
    }
}
