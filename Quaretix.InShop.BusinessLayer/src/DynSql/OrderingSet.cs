/*
 * OrderingSet keeps sort keys in order and raises Changed after every insert, replace or remove.
 * It also raises Changed after a Clear that removed keys, so the owning query can react to any
 * change.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Quaretix.InShop.BusinessLayer.DynSql
{
    /// <summary>
    /// The sort keys of a query, in order; tells its owner (Changed) when keys are added or removed.
    /// </summary>
    public class OrderingSet : Collection<Ordering>
    {
        public event Action Changed;

        /// <summary>
        /// The copy gets new Ordering objects that share the same constraints, and it has no
        /// Changed subscribers.
        /// </summary>
        public OrderingSet Copy()
        {
            OrderingSet copy = new OrderingSet();
            foreach (Ordering ordering in this)
                copy.Add(new Ordering(ordering.Constraint) { IsDesc = ordering.IsDesc });
            return copy;
        }

        public string ToText()
        {
            StringBuilder sb = new StringBuilder();
            // Every key is followed by a comma, so two keys give "A,B DESC," and an empty set
            // gives an empty string.
            foreach (Ordering ordering in this)
                sb.Append(ordering.ToText()).Append(',');
            return sb.ToString();
        }

        protected override void InsertItem(int index, Ordering item)
        {
            // Raised after the base call, so handlers see the new contents.
            base.InsertItem(index, item);
            OnChanged();
        }

        protected override void SetItem(int index, Ordering item)
        {
            base.SetItem(index, item);
            OnChanged();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            OnChanged();
        }

        protected override void ClearItems()
        {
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
