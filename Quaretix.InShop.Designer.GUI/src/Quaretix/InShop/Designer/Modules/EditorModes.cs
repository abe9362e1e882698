namespace Quaretix.InShop.Designer.Modules
{
    /// <summary>
    /// Whether an editor creates a new item or edits an existing one; the modules use several
    /// names for each.
    /// </summary>
    public enum EditorModes
    {
        Insert,
        New = Insert,
        Add = Insert,
        ADD = Insert,
        Create = Insert,
        emAppend = Insert,
        ModeNew = Insert,
        Edit,
        EDIT = Edit,
        emEdit = Edit,
        ModeEdit = Edit,
        EditExisting = Edit
    }
}
