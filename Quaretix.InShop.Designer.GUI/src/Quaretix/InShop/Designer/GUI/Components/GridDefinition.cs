using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// The column structure of an AVDataGrid: which item properties it shows, with their headers,
    /// order and widths. Loaded is set once the columns have been built.
    /// </summary>
    public class GridDefinition
    {
        private readonly AVDataGrid grid;
        private readonly List<GridColumn> columns = new List<GridColumn>();

        public GridDefinition(AVDataGrid grid)
        {
            this.grid = grid;
        }

        public List<GridColumn> Columns
        {
            get { return columns; }
        }

        public bool Loaded { get; private set; }

        /// <summary>
        /// Builds the columns from the given property names and headers (headers pair up with the
        /// names by position; a missing header is the name). With no names, the simple public
        /// properties declared by the item type are used. Types of the properties are taken from
        /// itemType when it is known.
        /// </summary>
        public void Load(string[] propertyNames, string[] headers, Type itemType)
        {
            columns.Clear();
            if (propertyNames == null && itemType != null)
            {
                List<string> names = new List<string>();
                foreach (PropertyInfo pi in itemType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (pi.CanRead && pi.GetIndexParameters().Length == 0 && IsSimpleType(pi.PropertyType))
                        names.Add(pi.Name);
                propertyNames = names.ToArray();
            }
            if (propertyNames == null)
                return;
            for (int i = 0; i < propertyNames.Length; i++)
            {
                string name = propertyNames[i].Trim();
                string header = headers != null && i < headers.Length ? headers[i] : name;
                GridColumn column = new GridColumn(name, name, GetPropertyType(itemType, name), header);
                column.Index = i;
                column.DisplayIndex = i;
                columns.Add(column);
            }
            Loaded = true;
        }

        /// <summary>
        /// Keeps the grid's current column order, widths and visibility in the definition, so the
        /// layout the user made survives the next rebuild of the grid.
        /// </summary>
        public void SaveDefinition()
        {
            foreach (GridColumn column in columns)
            {
                if (column.Index < 0 || column.Index >= grid.Columns.Count)
                    continue;
                DataGridViewColumn dgColumn = grid.Columns[column.Index];
                column.DisplayIndex = dgColumn.DisplayIndex;
                column.Width = dgColumn.Width;
                column.Visible = dgColumn.Visible;
            }
        }

        private static Type GetPropertyType(Type itemType, string path)
        {
            Type type = itemType;
            foreach (string part in path.Split('.'))
            {
                if (type == null)
                    return null;
                PropertyInfo pi = type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                type = pi == null ? null : pi.PropertyType;
            }
            return type;
        }

        private static bool IsSimpleType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }
    }
}
