using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The grid's sort column changed: ColumnIndex (-1 = none), the property it sorts by
    /// (ConstraintName) and the direction.
    /// </summary>
    public class SortedColumnChangedEventArgs : EventArgs
    {
        public SortedColumnChangedEventArgs(int columnIndex, string constraintName, SortDirection direction)
        {
            ColumnIndex = columnIndex;
            ConstraintName = constraintName ?? string.Empty;
            Direction = direction;
        }

        public int ColumnIndex { get; private set; }

        public string ConstraintName { get; private set; }

        public SortDirection Direction { get; private set; }
    }
}
