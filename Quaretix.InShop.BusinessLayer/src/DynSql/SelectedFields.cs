/*
 * SelectedFields lists the extra constraint values a query selects. It raises Changed after each
 * insert or remove, and after a Clear that removed something. UseInCountQuery is carried into
 * copies along with the fields.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

using Quaretix.InShop.BusinessLayer.BusinessConfig;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The constraint values a query selects besides the items' columns; tells its owner (Changed) when
    /// fields are added or removed.
    /// </summary>
    public class SelectedFields : Collection<SelectedField>
    {
        public event Action Changed;

        /// <summary>
        /// The count query also gives the selected values.
        /// </summary>
        public bool UseInCountQuery { get; set; }

        /// <summary>
        /// Wraps the constraint in a new SelectedField and adds it through InsertItem, so Changed
        /// fires.
        /// </summary>
        public SelectedField Add(ConstraintDef constraint)
        {
            SelectedField field = new SelectedField(constraint);
            Add(field);
            return field;
        }

        public SelectedFields Copy()
        {
            SelectedFields copy = new SelectedFields();
            copy.UseInCountQuery = UseInCountQuery;
            // Each field is rebuilt from its constraint alone through Add(ConstraintDef). The copy
            // has no Changed subscribers.
            foreach (SelectedField field in this)
                copy.Add(field.ConstraintDef);
            return copy;
        }

        public string ToText()
        {
            StringBuilder sb = new StringBuilder();
            // Only the constraint names are written, each followed by a comma, for example "A,B,".
            foreach (SelectedField field in this)
                sb.Append(field.ConstraintDef.Name).Append(',');
            return sb.ToString();
        }

        protected override void InsertItem(int index, SelectedField item)
        {
            // Raised after the base call, once the item is already in place.
            base.InsertItem(index, item);
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged();
        }

        protected override void ClearItems()
        {
            // Clearing an empty list raises nothing.
            bool changed = Count > 0;
            base.ClearItems();
            if (changed)
                OnChanged();
        }

        private void OnChanged()
        {
            if (Changed != null)
                Changed();
        }
    }
}
