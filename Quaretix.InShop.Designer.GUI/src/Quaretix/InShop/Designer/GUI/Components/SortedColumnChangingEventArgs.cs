namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The grid is about to sort by another column. A handler sets SortDisabled (with the reason to
    /// show) to keep the current order.
    /// </summary>
    public class SortedColumnChangingEventArgs : SortedColumnChangedEventArgs
    {
        public SortedColumnChangingEventArgs(int columnIndex, string constraintName, SortDirection direction)
            : base(columnIndex, constraintName, direction)
        {
        }

        public bool SortDisabled { get; set; }

        public string SortDisabledReason { get; set; }
    }
}
