using System;
using System.Windows.Forms;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// Grid column whose cells suggest objects while edited (DataGridViewSuggestCell); the objects
    /// come from ObjectListNeeded and are shown by their ShowProperty.
    /// </summary>
    public class DataGridViewSuggestColumn : DataGridViewColumn
    {
        public event EventHandler<SuggestListNeededEventArgs> ObjectListNeeded;

        public DataGridViewSuggestColumn() : base(new DataGridViewSuggestCell())
        {
        }

        public string ShowProperty { get; set; }

        internal EventHandler<SuggestListNeededEventArgs> ObjectListNeededHandler
        {
            get { return ObjectListNeeded; }
        }

        public override object Clone()
        {
            DataGridViewSuggestColumn column = (DataGridViewSuggestColumn)base.Clone();
            column.ShowProperty = ShowProperty;
            column.ObjectListNeeded = ObjectListNeeded;
            return column;
        }
    }
}
