namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Conditions set on a node of a DropDownTreeView (e.g. which records of a codebook it
    /// concerns); DisplayText describes them.
    /// </summary>
    public interface IConditions
    {
        string DisplayText { get; }
    }
}
