using System;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// One column of a grid definition: the item property it shows (PropertyFullName, a dotted path),
    /// its header and its place in the grid.
    /// </summary>
    public class GridColumn
    {
        public GridColumn(string name, string propertyFullName, Type propertyType, string headerText)
        {
            Name = name;
            PropertyFullName = propertyFullName;
            PropertyType = propertyType;
            HeaderText = headerText;
            Visible = true;
        }

        public string Name { get; set; }

        /// <summary>Numbered text of the column's caption (0 = none).</summary>
        public int NameTextID { get; set; }

        public string PropertyFullName { get; set; }

        public Type PropertyType { get; set; }

        public string HeaderText { get; set; }

        /// <summary>Position in the definition, the same as the grid column's index.</summary>
        public int Index { get; set; }

        public int DisplayIndex { get; set; }

        /// <summary>Width in pixels; 0 leaves the grid's default.</summary>
        public int Width { get; set; }

        public bool Visible { get; set; }

        /// <summary>Filling the column over several selected rows is not allowed.</summary>
        public bool MassReplaceDisabled { get; set; }
    }
}
